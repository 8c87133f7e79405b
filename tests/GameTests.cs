/*
 * Plays the game through the example engine. Each test opens a scene by loading the level and
 * building it. It then presses keys, turns statues or flies bullets. Finally it checks the loaded
 * level, the texts, the statue states or the clear flag. All tests share one static scene list, so
 * the constructor empties that list before every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Block = MapGenerator.Block;
using Object = UnityEngine.Object;

// シーンはひとつなので、テストは順に走らせる。
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	public GameTests()
	{
		// Only active objects are found and destroyed, so inactive prefabs stay in the list,
		// hidden from every lookup. Held is cleared because one test leaves Z held.
		foreach(GameObject go in Object.FindObjectsOfType<GameObject>()) Object.Destroy(go);
		Input.held = null;
	}

	static void Open(string level)
	{
		Application.LoadLevel(level);
		Engine.Build();
	}

	/// <summary>
	/// Choose loads the main level on its own, and the second Build creates that scene. The
	/// StageIdSetter survives the level change.
	/// </summary>
	static void OpenStage(int stage)
	{
		Open("StageScene");
		Engine.Choose(stage);
		Engine.Build();
	}

	[Fact]
	public void TitleOpensStageSelectOnZ()
	{
		Open("TitleScene");
		Engine.Frame(null);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Engine.Frame("Z");
		Assert.Equal("StageScene", Application.loadedLevelName);
	}

	[Fact]
	public void StageSelectListsTheStagesAndHandsOnTheChosenFile()
	{
		Open("StageScene");
		Assert.Equal(new[] { "ステージ1", "ステージ2" }, Engine.Nodes().Select(n => n.GetComponentInChildren<Text>().text));
		Assert.True(Engine.Choose(2));
		Assert.Equal("MainScene", Application.loadedLevelName);
		Assert.Equal("stage2.txt", GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().file);
	}

	[Fact]
	public void MainScenePlacesAStatueOnEachCellThatHoldsOne()
	{
		OpenStage(1);
		Assert.Equal(new[] { "(0, 0) Up", "(1, 0) Down", "(3, 0) Start", "(1, 2) Right", "(3, 2) Goal" }, GameObject.FindGameObjectsWithTag("Statue").Select(Engine.Describe));
	}

	[Theory]
	[InlineData("1", "ステージクリアうほ！")]
	[InlineData("2", "ゲームオーバーうほ……")]
	[InlineData("2 0,0", "ステージクリアうほ！")]
	public void PlayingAStageEndsInItsResult(string args, string result)
	{
		// "2 0,0" turns the statue on cell (0, 0) once, which turns the lost stage 2 into a clear.
		// Console output is redirected here and is not restored afterwards.
		var output = new StringWriter();
		Console.SetOut(output);
		Program.Main(args.Split(' '));
		Assert.Contains(result, output.ToString());
	}

	[Fact]
	public void StartStatueShootsTheQuadrantItsAngleIsNearest()
	{
		OpenStage(1);
		// An angle just under 360° must count as facing 0°, not 270°, so the Start statue's shot
		// still clears stage 1.
		Engine.StatueAt(3, 0).transform.localEulerAngles.y = 359.99f;
		Engine.Frame("Fire2");
		Engine.Fly();
		Assert.True(GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().clearFlag);
	}

	[Fact]
	public void WeaponTurnsAStatueAQuarterAndLeavesTheGoal()
	{
		OpenStage(2);
		// Four quarter turns pass through all four directions back to the start, and Rotate's
		// modulo brings the angle back to exactly 0.
		foreach(Block state in new[] { Block.Down, Block.Right, Block.Up, Block.Left }){
			Engine.Turn(0, 0);
			Assert.Equal("(0, 0) " + state, Engine.Describe(Engine.StatueAt(0, 0)));
		}
		Assert.Equal(0, Engine.StatueAt(0, 0).transform.localEulerAngles.y);
		// When hit, the Goal statue keeps both its state and its angle.
		Engine.Turn(3, 2);
		Assert.Equal("(3, 2) Goal", Engine.Describe(Engine.StatueAt(3, 2)));
		Assert.Equal(0, Engine.StatueAt(3, 2).transform.localEulerAngles.y);
	}

	[Theory]
	[InlineData(true, "ステージクリアうほ！")]
	[InlineData(false, "ゲームオーバーうほ……")]
	public void ResultSaysClearOrGameOverThenZOpensTheTitle(bool clearFlag, string title)
	{
		Open("StageScene");
		StageIdSetter setter = GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>();
		setter.clearFlag = clearFlag;
		Open("ResultScene");
		Text text = GameObject.Find("TitleText").GetComponent<Text>();
		Assert.Equal(title, text.text);
		Assert.Equal(clearFlag ? Color.red : Color.blue, text.color);
		// Opening the result sets the flag back to true, even after a game over.
		Assert.True(setter.clearFlag);
		// A key still held from before does not count as a press, so the result screen stays until
		// Z is pressed again.
		Input.held = "Z";
		Engine.Frame(null);
		Assert.Equal("ResultScene", Application.loadedLevelName);
		Engine.Frame("Z");
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Engine.Build();
		Engine.Frame(null);
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}

	[Fact]
	public void PrototypeStatueGivesWayToABulletFlyingForward()
	{
		GameObject prefab = new GameObject("Bullet");
		prefab.tag = "Bullet";
		// The prefab is inactive, so it is never itself found as a bullet.
		prefab.SetActive(false);
		prefab.AddComponent<Rigidbody>();
		GameObject statue = new GameObject("Statue");
		statue.AddComponent<Statue>().bullet = prefab;
		GameObject weapon = new GameObject("Weapon");
		weapon.tag = "Weapon";
		// A weapon hit leaves the prototype statue standing and fires nothing.
		statue.SendMessage("OnCollisionEnter", new Collision { collider = weapon.AddComponent<Collider>() });
		Assert.NotNull(GameObject.Find("Statue"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));

		GameObject flying = (GameObject)Object.Instantiate(prefab, new Vector3(), Quaternion.identity);
		// The bullet moves at speed 5 from (3, 0, 4). The statue must give way, remove this bullet
		// and send a new one straight forward at the same speed.
		flying.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 4);
		statue.SendMessage("OnCollisionEnter", new Collision { collider = flying.AddComponent<Collider>() });
		Assert.Null(GameObject.Find("Statue"));
		GameObject bullet = Assert.Single(GameObject.FindGameObjectsWithTag("Bullet"));
		Assert.NotSame(flying, bullet);
		Assert.Equal(Vector3.forward * 5, bullet.GetComponent<Rigidbody>().velocity);
	}
}
