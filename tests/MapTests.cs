/*
 * Checks the map helpers without any scene. It covers reading a map file into rows of blocks,
 * generating a random map with the requested counts, and saving a stage list and loading it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StageSelect;
using Xunit;
using Block = MapGenerator.Block;

public class MapTests
{
	[Fact]
	public void ReadMapFileGivesEachCharactersBlockOneListALine()
	{
		string path = Path.GetTempFileName();
		// The first line has one character per block, in the enum's order. The trailing newline
		// adds no row.
		File.WriteAllText(path, "SG-xmMudlrUDLR\nGS\n");
		var map = MapGenerator.ReadMapFile(path);
		Assert.Equal(Enum.GetValues<Block>(), map[0]);
		Assert.Equal(new[] { Block.Goal, Block.Start }, map[1]);
		Assert.Equal(2, map.Count);
	}

	[Theory]
	[InlineData(0, 0, 3, 2)]
	[InlineData(3, 2, 0, 0)] // ゴールがスタートより前
	public void GenerateRandomMapPlacesWhatIsAsked(int startX, int startY, int goalX, int goalY)
	{
		var map = MapGenerator.GenerateRandomMap(4, 3, startX, startY, goalX, goalY, 2, 3, 1, 1, 1, 42);
		Assert.Equal(3, map.Count);
		Assert.All(map, row => Assert.Equal(4, row.Count));
		Assert.Equal(Block.Start, map[startY][startX]);
		Assert.Equal(Block.Goal, map[goalY][goalX]);
		var cells = map.SelectMany(row => row).ToList();
		// The asserted counts cover all 12 cells: start, goal, 2 empty, 2 prohibited, 1 movable
		// and 1 jump-movable, plus 3 from Up to Right and 1 from JumpUp on.
		Assert.Equal(new[] { 1, 1, 2, 2, 1, 1 }, new[] { Block.Start, Block.Goal, Block.Empty, Block.Prohibited, Block.Movable, Block.JumpMovable }.Select(b => cells.Count(c => c == b)));
		Assert.Equal(3, cells.Count(c => c >= Block.Up && c <= Block.Right));
		Assert.Equal(1, cells.Count(c => c >= Block.JumpUp));
		// The same arguments must give the same map.
		Assert.Equal(map, MapGenerator.GenerateRandomMap(4, 3, startX, startY, goalX, goalY, 2, 3, 1, 1, 1, 42));
	}

	[Fact]
	public void SavedStageListLoadsBack()
	{
		string path = Path.GetTempFileName();
		var saved = new Stage { list = new StageList {
			script = new List<ScriptStage> { new ScriptStage { id = "1", level = 2, name = "ステージ1", file = "stage1.txt", score = 3 } },
			random = new List<RandomStage> { new RandomStage { id = "r", name = "ランダム", width = 4, height = 3, goalX = 3, movableNum = 1, score = 5 } } } };
		saved.SaveStageList(path);
		var loaded = new Stage();
		loaded.LoadStageList(path);
		// Strict equivalence also fails if the loaded list has members the saved one lacks.
		Assert.Equivalent(saved.list, loaded.list, true);
	}
}
