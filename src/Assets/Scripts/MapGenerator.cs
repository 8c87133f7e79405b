/*
 * Builds stage grids of Block values and returns them as a list of rows, either at random from
 * piece counts and a seed or from a text map file. GenerateRandomMap lays out a flat list and
 * mixes it with a seeded generator. It then places Start and Goal at their flat indices and cuts
 * the list into rows. ReadMapFile turns each line of a file into one row, with one Block per
 * character. Both results index as map[row][column], and the row matches the Y coordinate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
/** マップを自動生成するクラス。 */
public class MapGenerator
{
	/** マップのブロック状態。マップファイルに記述するものと同じ。*/
	public enum Block{
		/// <summary>
		/// The order of these values matters: MapGeneratorObject casts a Block to int to pick its
		/// prefab from blockObject, so Start is index 0 and JumpRight is index 13.
		/// </summary>
		Start,
		Goal,
		Empty,
		Prohibited,
		Movable,
		JumpMovable,
		Up,
		Down,
		Left,
		Right,
		JumpUp,
		JumpDown,
		JumpLeft,
		JumpRight
	};

	/// <summary>
	/// 指定されたパラメータから、ランダムなマップを作る
	/// </summary>
	public static List<List<Block>> GenerateRandomMap(int width, int height,
		int startX, int startY, int goalX, int goalY,
		int prohibitedNum, int fixedNum, int fixedJumpNum,
		int movableNum, int movableJumpNum, int seed)
	{
		// ステージサイズを求める
		int _all = width * height;
		
		//とりあえず1次元配列に入れる
		List<Block> resultList1dim = new List<Block>(_all);
		
		//ステージクリエーター
		System.Random r = new System.Random(seed);
		
		//禁止を入れる
		for(int i = 0; i < prohibitedNum; i++) resultList1dim.Add(Block.Prohibited);
		
		//固定を入れる
		for(int i = 0; i < fixedNum; i++){
			// Each fixed piece gets one of four directions with equal chance; r.Next(4) returns 0
			// to 3, so the default branch is not reached.
			int d = r.Next(4);
			switch(d){
				case 0: resultList1dim.Add(Block.Up);break;
				case 1: resultList1dim.Add(Block.Down);break;
				case 2: resultList1dim.Add(Block.Left);break;
				case 3: resultList1dim.Add(Block.Right);break;
				default: resultList1dim.Add(Block.Up);break;
			}
		}
		
		//固定ジャンプを入れる
		for(int i = 0; i < fixedJumpNum; i++){
			int d = r.Next(4);
			switch(d){
				case 0: resultList1dim.Add(Block.JumpUp);break;
				case 1: resultList1dim.Add(Block.JumpDown);break;
				case 2: resultList1dim.Add(Block.JumpLeft);break;
				case 3: resultList1dim.Add(Block.JumpRight);break;
				default: resultList1dim.Add(Block.JumpUp);break;
			}
		}
		
		//可動を入れる
		for(int i = 0; i < movableNum; i++) resultList1dim.Add(Block.Movable);
		
		//可動ジャンプを入れる
		for(int i = 0; i < movableJumpNum; i++) resultList1dim.Add(Block.JumpMovable);
		
		// SGを入れる前に、残りを空きで埋める
		int _empty = _all - (prohibitedNum + fixedNum + fixedJumpNum + movableNum + movableJumpNum + 2); // +2はSGの分
		// Empty cells fill the rest minus two places kept for Start and Goal. For a 5x5 grid with
		// 3 prohibited and 4 fixed pieces, 25 - (7 + 2) = 16 empties are added, which leaves 23
		// entries.
		for(int i = 0; i < _empty; i++) resultList1dim.Add(Block.Empty);
		
		//素材をシャッフル
		for(int i = resultList1dim.Count; i > 1; i--){
			// Mixing uses the generator seeded above, so the same seed and counts give the same
			// layout.
			int _next = r.Next(i);
			Block _tmp = resultList1dim[_next];
			resultList1dim[_next] = resultList1dim[--i];
			resultList1dim[i] = _tmp;
		}
		
		//指定のところにSとGを入れる
		int _start = width * startY + startX;
		int _goal = width * goalY + goalX;
		// The index is width * y + x, so y selects the row. Inserting the lower index first keeps
		// the later insert from being shifted. With width 5, Start (1,0) is 1 and Goal (3,2) is
		// 13: Start goes in at 1, then Goal at 13, and each ends at its own index.
		if(_goal < _start) resultList1dim.Insert(_goal, Block.Goal);
		resultList1dim.Insert(_start, Block.Start);
		if(_goal > _start) resultList1dim.Insert(_goal, Block.Goal);
		
		// 2次元配列にする
		List<List<Block>> resultList2dim = new List<List<Block>>(_all);
		int index1 = 0;
		for(int h = 0; h < height; h++){
			List<Block> gyo = new List<Block>(width);
			for(int w = 0; w < width; w++){
				gyo.Insert(w, resultList1dim[index1]);
				index1++;
			}
			resultList2dim.Insert(h, gyo);
		}
		
		return resultList2dim;
	}
	/**
	 * 指定されたファイルパスからマップ情報を読み込み、2次元リストにして返す。
	 */
	public static List<List<Block>> ReadMapFile(string filePath)
	{
		List<List<Block>> map = new List<List<Block>>();
		//マップ読み込み
		FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
		StreamReader reader = new StreamReader(file);
		if(reader != null){
			while(reader.EndOfStream == false){
				List<Block> mapLine = new List<Block>();
				string line = reader.ReadLine();
				// Each character becomes one cell, so a row takes the length of its line and rows
				// can differ. A character not listed in the switch stays Empty.
				foreach(char c in line){
					Block b = Block.Empty;
					switch(c){
					case 'S':
						b = Block.Start;
						break;
					case 'G':
						b = Block.Goal;
						break;
					case '-':
						b = Block.Empty;
						break;
					case 'x':
						b = Block.Prohibited;
						break;
					case 'm':
						b = Block.Movable;
						break;
					case 'M':
						b = Block.JumpMovable;
						break;
					case 'u':
						b = Block.Up;
						break;
					case 'd':
						b = Block.Down;
						break;
					case 'l':
						b = Block.Left;
						break;
					case 'r':
						b = Block.Right;
						break;
					case 'U':
						b = Block.JumpUp;
						break;
					case 'D':
						b = Block.JumpDown;
						break;
					case 'L':
						b = Block.JumpLeft;
						break;
					case 'R':
						b = Block.JumpRight;
						break;
					}
					mapLine.Add(b);
				}
				map.Add(mapLine);
			}
			reader.Close();
		}
		return map;
	}
}
