// エンジン役: Unity がこのゲームのためにすること（シーンのオブジェクトを作り、キーを押し、衝突を届ける）だけをする。
// 使い方: dotnet run --project example -- STAGE [X,Y ...]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Engine
{
	/// <summary>
	/// Statue kinds in facing order. Build turns each statue 90° times its index here, so Left
	/// faces 0°, Down 90°, Right 180° and Up 270°. A kind that is not in the list gets index -1,
	/// which is clamped to 0°.
	/// </summary>
	static MapGenerator.Block[] facings = { MapGenerator.Block.Left, MapGenerator.Block.Down, MapGenerator.Block.Right, MapGenerator.Block.Up };
	/// <summary>
	/// Holds the objects made by Make during the current Build. Only these get Start, so prefabs
	/// and objects that survive from an earlier scene are not started again.
	/// </summary>
	static List<GameObject> built;

	static T Make<T>(string name, string tag = "Untagged") where T : Component, new()
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		built.Add(go);
		return go.AddComponent<T>();
	}

	// プレハブはシーンに出ない（非アクティブ）。複製がシーンに出る。
	static GameObject Prefab(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.SetActive(false);
		return go;
	}

	// Application.loadedLevelName のシーンのオブジェクトを作り、その Start を呼ぶ。
	public static void Build()
	{
		built = new List<GameObject>();
		switch(Application.loadedLevelName){
		case "TitleScene":
			Make<Title>("Title");
			break;
		case "StageScene":
			Make<StageIdSetter>("StageIdSetter", "StageIdSetter");
			GameObject node = Prefab("StageNode");
			node.AddComponent<RectTransform>();
			node.AddComponent<StageSelectNode>();
			GameObject label = new GameObject("Text");
			label.AddComponent<Text>();
			// The label is a child of the node, so every copy of the node carries its own Text.
			// Main reads that Text with GetComponentInChildren.
			label.transform.SetParent(node.transform, false);
			StageContent content = Make<StageContent>("StageContent");
			// The field is private, so it is set through reflection. If the field is renamed,
			// GetField returns null and SetValue throws a NullReferenceException.
			typeof(StageContent).GetField("prefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(content, node.transform);
			break;
		case "MainScene":
			Make<MainScene>("MainScene", "MainScene");
			Make<Collider>("Weapon", "Weapon");
			// Fly finds copies of this prefab by the Bullet tag. It reads their Rigidbody velocity
			// and hands their Collider to the statue they hit.
			GameObject bullet = Prefab("Bullet", "Bullet");
			bullet.AddComponent<Rigidbody>();
			bullet.AddComponent<Collider>();
			GameObject explosion = Prefab("Explosion"); // 爆発の絵の代わりの空のオブジェクト
			MapGeneratorObject map = Make<MapGeneratorObject>("MapGenerator");
			map.blockObject = new GameObject[Enum.GetValues(typeof(MapGenerator.Block)).Length];
			foreach(MapGenerator.Block kind in Enum.GetValues(typeof(MapGenerator.Block))){
				if(kind == MapGenerator.Block.Empty || kind == MapGenerator.Block.Prohibited) continue;
				GameObject statue = Prefab(kind.ToString(), "Statue");
				statue.AddComponent<Rigidbody>();
				StatueShooter shooter = statue.AddComponent<StatueShooter>();
				shooter.statueState = kind;
				shooter.shooter = statue.transform;
				shooter.bullet = bullet;
				shooter.explotion = explosion;
				statue.transform.Rotate(0, 90 * Math.Max(0, Array.IndexOf(facings, kind)), 0);
				map.blockObject[(int)kind] = statue;
			}
			break;
		case "ResultScene":
			Make<Text>("TitleText");
			Make<Text>("ScoreText");
			Make<Text>("MissText");
			Make<Result>("Result");
			break;
		}
		// Start is sent only after every object of the scene exists, so any Start can look up the
		// others whatever order they were created in.
		foreach(GameObject go in built) go.SendMessage("Start");
	}

	// キーかボタンを 1 フレームだけ押して、シーンの Update を呼ぶ。
	public static void Frame(string press)
	{
		Input.pressed = press;
		// The list of active objects is taken before any Update runs. An object created during
		// this frame therefore waits for the next frame, while an object removed by a level change
		// still gets its Update in this one.
		foreach(GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) go.SendMessage("Update");
		Input.pressed = null;
	}

	// 物理の代わり: 飛んでいる弾ごとに一度、弾道の先で弾が落ちるところにいちばん近い像の OnTriggerEnter を呼ぶ。
	public static void Fly()
	{
		var flown = new HashSet<GameObject>();
		GameObject bullet;
		// The tagged list is queried again after every bullet, so a bullet created by a hit is
		// flown as well. The set makes sure each bullet flies only once.
		while((bullet = GameObject.FindGameObjectsWithTag("Bullet").FirstOrDefault(b => !flown.Contains(b))) != null){
			flown.Add(bullet);
			Vector3 from = bullet.transform.position, v = bullet.GetComponent<Rigidbody>().velocity;
			float speed = MathF.Sqrt(v.x * v.x + v.z * v.z);
			// Flight distance on flat ground is horizontal speed times the time up and down,
			// 2·vy/g. For v = (0, 4.905, 5), speed is 5, the flight lasts 1 s and landing is 5.
			float landing = speed * 2 * v.y / -Physics.gravity.y;
			GameObject hit = null;
			float nearest = float.MaxValue;
			foreach(GameObject statue in GameObject.FindGameObjectsWithTag("Statue")){
				float dx = statue.transform.position.x - from.x, dz = statue.transform.position.z - from.z;
				// This is how far the statue lies along the horizontal path. If the bullet has no
				// horizontal speed, the result is NaN and no statue matches.
				float along = (dx * v.x + dz * v.z) / speed;
				// A statue counts when it lies ahead of the bullet and its sideways offset (cross
				// product / speed) is under a thousandth of its distance along the path. Among
				// these, the statue whose distance is nearest the landing point wins. Example: a
				// statue at (0, 0, 10), a bullet from the origin and v.z = 5 give along 10 and
				// cross 0.
				if(along > 0 && Math.Abs(dx * v.z - dz * v.x) < 0.001f * along * speed && Math.Abs(along - landing) < nearest){
					nearest = Math.Abs(along - landing);
					hit = statue;
				}
			}
			if(hit == null) continue;
			Console.WriteLine("hit " + Describe(hit));
			hit.SendMessage("OnTriggerEnter", bullet.GetComponent<Collider>());
		}
	}

	// プレイヤーの武器が (x, y) の像に当たる。像がなければ false。
	public static bool Turn(int x, int y)
	{
		GameObject statue = StatueAt(x, y);
		if(statue == null) return false;
		statue.SendMessage("OnTriggerEnter", GameObject.FindGameObjectWithTag("Weapon").GetComponent<Collider>());
		return true;
	}

	// ステージ選択の stage 番目のノードを押す。なければ false。
	public static bool Choose(int stage)
	{
		Transform[] nodes = Nodes();
		if(stage < 1 || stage > nodes.Length) return false;
		nodes[stage - 1].GetComponent<StageSelectNode>().SetStageData();
		return true;
	}

	public static Transform[] Nodes()
	{
		return GameObject.Find("StageContent").transform.Cast<Transform>().ToArray();
	}

	public static (int, int) Cell(GameObject statue)
	{
		float size = GameObject.Find("MapGenerator").GetComponent<MapGeneratorObject>().mapPointSize;
		// World x and z are divided by the cell size and rounded. With size 2, position (6, 0, 4)
		// is cell (3, 2). Math.Round rounds a midpoint to the even neighbour.
		return ((int)Math.Round(statue.transform.position.x / size), (int)Math.Round(statue.transform.position.z / size));
	}

	public static GameObject StatueAt(int x, int y)
	{
		return GameObject.FindGameObjectsWithTag("Statue").FirstOrDefault(s => Cell(s) == (x, y));
	}

	public static string Describe(GameObject statue)
	{
		return Cell(statue) + " " + statue.GetComponent<StatueShooter>().statueState;
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		if(args.Length == 0){
			Console.WriteLine("usage: dotnet run --project example -- STAGE [X,Y ...]");
			return;
		}
		Application.LoadLevel("TitleScene");
		// Runs four passes. Each case ends with the input meant to load the next level, and the
		// next pass builds whatever level is loaded by then.
		for(int scene = 0; scene < 4; scene++){
			Console.WriteLine("== " + Application.loadedLevelName);
			Engine.Build();
			switch(Application.loadedLevelName){
			case "TitleScene":
				Engine.Frame("Z");
				break;
			case "StageScene":
				Transform[] nodes = Engine.Nodes();
				for(int i = 0; i < nodes.Length; i++) Console.WriteLine((i + 1) + ": " + nodes[i].GetComponentInChildren<Text>().text);
				int stage;
				if(!int.TryParse(args[0], out stage) || !Engine.Choose(stage)){
					Console.WriteLine("no stage " + args[0]);
					return;
				}
				break;
			case "MainScene":
				foreach(GameObject statue in GameObject.FindGameObjectsWithTag("Statue")) Console.WriteLine("statue " + Engine.Describe(statue));
				foreach(string cell in args.Skip(1)){
					string[] xy = cell.Split(',');
					int x = 0, y = 0;
					// Because of short-circuiting, Turn runs only when both numbers parse.
					// Describe then shows the statue's new state.
					if(xy.Length == 2 && int.TryParse(xy[0], out x) && int.TryParse(xy[1], out y) && Engine.Turn(x, y)) Console.WriteLine("turned " + Engine.Describe(Engine.StatueAt(x, y)));
					else Console.WriteLine("no statue at " + cell);
				}
				// Fire2 is pressed for one frame first so that bullets exist, and then Fly
				// delivers their hits.
				Engine.Frame("Fire2");
				Engine.Fly();
				break;
			case "ResultScene":
				foreach(string name in new[] { "TitleText", "ScoreText", "MissText" }) Console.WriteLine(GameObject.Find(name).GetComponent<Text>().text);
				Engine.Frame("Z");
				break;
			}
		}
		Console.WriteLine("== " + Application.loadedLevelName);
	}
}
