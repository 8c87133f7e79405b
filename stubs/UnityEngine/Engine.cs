// UnityEngine stand-in: Unity エンジンの代役。数学の型、入力、アプリケーション、UI のうち、スクリプトが呼ぶメンバーだけを持つ。
using System;
using System.IO;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a + -b).magnitude;
		}
	}

	// 垂直軸まわりの回転だけを持つ。
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float rad = rotation.eulerAngles.y * MathF.PI / 180;
			return new Vector3(point.x * MathF.Cos(rad) + point.z * MathF.Sin(rad), point.y, point.z * MathF.Cos(rad) - point.x * MathF.Sin(rad));
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public enum KeyCode { Z }

	public static class Input
	{
		// このフレームに押されているキーかボタンの名前。エンジン役が 1 フレームだけ入れる。
		public static string pressed;
		// 前のフレームから押したままのキーの名前。
		public static string held;

		public static bool GetKey(KeyCode key)
		{
			return pressed == key.ToString() || held == key.ToString();
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed == key.ToString();
		}

		public static bool GetButtonDown(string buttonName)
		{
			return pressed == buttonName;
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int)MathF.Round(f);
		}
	}

	public static class Application
	{
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string loadedLevelName;

		// DontDestroyOnLoad されたもの以外をシーンから除き、レベル名を記録する。
		public static void LoadLevel(string name)
		{
			// Unlike Unity, this creates no object of the new level; the example's Engine.Build
			// makes those after this call.
			loadedLevelName = name;
			GameObject.scene.RemoveAll(g => !g.kept);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class SerializeField : Attribute {}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
		public Color color;
	}
}
