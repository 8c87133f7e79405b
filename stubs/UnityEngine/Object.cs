// UnityEngine stand-in: Unity エンジンの代役。シーンのオブジェクトとコンポーネントを、スクリプトが呼ぶメンバーだけ実装する。
// シーンは生きている GameObject のリスト。回転は垂直軸（y）まわりだけを扱う。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = ((GameObject)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// 階層ごと複製してシーンに入れ、階層の中を指す参照は複製の方へ向け直す。
		public static T Instantiate<T>(T original) where T : Object
		{
			var copies = new Dictionary<Object, Object>();
			Copy(original as GameObject ?? (original as Component).gameObject, null, copies);
			foreach(Object copy in copies.Values){
				for(Type type = copy.GetType(); type != typeof(Object); type = type.BaseType){
					foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						Object value = field.GetValue(copy) as Object;
						if(value != null && copies.ContainsKey(value)) field.SetValue(copy, copies[value]);
					}
				}
			}
			return (T)copies[original];
		}

		static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			// The copy starts active even when the source is inactive, unlike Unity, where a clone
			// keeps the original's active state.
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.components.Clear();
			copies[source] = go;
			foreach(Component c in source.components){
				Component copy = (Component)c.MemberwiseClone();
				go.components.Add(copy);
				copies[c] = copy;
			}
			go.transform.children = new List<Transform>();
			go.transform.parent = parent;
			if(parent != null) parent.children.Add(go.transform);
			foreach(Transform child in source.transform) Copy(child.gameObject, go.transform, copies);
		}

		public static void Destroy(Object obj)
		{
			// Unlike Unity, which accepts any Object and destroys it only after the current Update
			// loop, this removes a GameObject at once and throws on a component.
			GameObject go = (GameObject)obj;
			GameObject.scene.Remove(go);
			foreach(Transform child in go.transform) Destroy(child.gameObject);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.Live().SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			if(c is RectTransform) components[0] = c;
			else components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// コンポーネントの同名メソッド（private も）を呼ぶ。Start、Update、OnTriggerEnter などはこれで呼ばれる。
		public void SendMessage(string methodName, object value = null)
		{
			foreach(Component c in components.ToArray()){
				MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A message that no component answers is skipped silently, unlike Unity, which by
				// default logs an error.
				if(method != null) method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
			}
		}

		internal static IEnumerable<GameObject> Live()
		{
			return scene.Where(g => g.activeInHierarchy);
		}

		public static GameObject Find(string name)
		{
			return Live().FirstOrDefault(g => g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Live().FirstOrDefault(g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Live().Where(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			foreach(Transform child in transform){
				if(found == null) found = child.GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour {}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;
		internal List<Transform> children = new List<Transform>();

		public Quaternion rotation { get { return new Quaternion { eulerAngles = localEulerAngles }; } set { localEulerAngles = value.eulerAngles; } }
		public Quaternion localRotation { get { return rotation; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			// Only the y angle is applied; Unity's Rotate also turns about x and z.
			localEulerAngles.y = (localEulerAngles.y + yAngle) % 360;
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if(this.parent != null) this.parent.children.Remove(this);
			this.parent = parent;
			parent.children.Add(this);
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}

	public class RectTransform : Transform {}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component {}

	public class Collision
	{
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}
}
