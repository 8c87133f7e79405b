/*
 * Builds the playing field when the scene starts. It reads the map file named by the StageIdSetter
 * object from the stagedata folder and places one block prefab for each cell that is neither
 * Prohibited nor Empty. Each placed object gets its grid column and row through
 * StatueShooter.SetMapVect, which firing later uses to find targets. The class also carries its
 * own random generator and map file reader, which work the same as those in MapGenerator, plus an
 * XML class for generator settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGeneratorObject : MonoBehaviour
{
	/// <summary>
	/// Maps a settings root element whose child elements hold the grid size, the Start and Goal
	/// cells and the piece counts that GenerateRandomMap takes.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute("settings")]
	public class InputSettings {
		[System.Xml.Serialization.XmlElement("width")]
		public int width {get; set;}
		[System.Xml.Serialization.XmlElement("height")]
		public int height {get; set;}
		[System.Xml.Serialization.XmlElement("startX")]
		public int startX {get; set;}
		[System.Xml.Serialization.XmlElement("startY")]
		public int startY {get; set;}
		[System.Xml.Serialization.XmlElement("goalX")]
		public int goalX {get; set;}
		[System.Xml.Serialization.XmlElement("goalY")]
		public int goalY {get; set;}
		[System.Xml.Serialization.XmlElement("prohibitedNum")]
		public int prohibitedNum {get; set;}
		[System.Xml.Serialization.XmlElement("fixedNum")]
		public int fixedNum {get; set;}
		[System.Xml.Serialization.XmlElement("fixedJumpNum")]
		public int fixedJumpNum {get; set;}
		[System.Xml.Serialization.XmlElement("movableNum")]
		public int movableNum {get; set;}
		[System.Xml.Serialization.XmlElement("movableJumpNum")]
		public int movableJumpNum {get; set;}
	}
	/// <summary>
	/// Prefabs indexed by the int value of MapGenerator.Block. Every prefab that gets placed needs
	/// a StatueShooter component, since Start calls it on each instance.
	/// </summary>
	public GameObject[] blockObject;
	/// <summary>
	/// Cells are spaced by this number times the prefab's local scale on each axis.
	/// </summary>
	public int mapPointSize = 30;
	public List<List<MapGenerator.Block>> generatedList;
	public MapGenerator.Block state;
	
	public List<List<MapGenerator.Block>> GenerateRandomMap(int width, int height,
	                                         int startX, int startY, int goalX, int goalY,
	                                         int prohibitedNum, int fixedNum, int fixedJumpNum,
	                                         int movableNum, int movableJumpNum, int seed)
	{
		// ステージサイズを求める
		int _all = width * height;
		
		//とりあえず1次元配列に入れる
		List<MapGenerator.Block> resultList1dim = new List<MapGenerator.Block>(_all);
		
		//ステージクリエーター
		System.Random r = new System.Random(seed);
		
		//禁止を入れる
		for(int i = 0; i < prohibitedNum; i++) resultList1dim.Add(MapGenerator.Block.Prohibited);
		
		//固定を入れる
		for(int i = 0; i < fixedNum; i++){
			int d = r.Next(4);
			switch(d){
				case 0: resultList1dim.Add(MapGenerator.Block.Up);break;
				case 1: resultList1dim.Add(MapGenerator.Block.Down);break;
				case 2: resultList1dim.Add(MapGenerator.Block.Left);break;
				case 3: resultList1dim.Add(MapGenerator.Block.Right);break;
				default: resultList1dim.Add(MapGenerator.Block.Up);break;
			}
		}
		
		//固定ジャンプを入れる
		for(int i = 0; i < fixedJumpNum; i++){
			int d = r.Next(4);
			switch(d){
				case 0: resultList1dim.Add(MapGenerator.Block.JumpUp);break;
				case 1: resultList1dim.Add(MapGenerator.Block.JumpDown);break;
				case 2: resultList1dim.Add(MapGenerator.Block.JumpLeft);break;
				case 3: resultList1dim.Add(MapGenerator.Block.JumpRight);break;
				default: resultList1dim.Add(MapGenerator.Block.JumpUp);break;
			}
		}
		
		//可動を入れる
		for(int i = 0; i < movableNum; i++) resultList1dim.Add(MapGenerator.Block.Movable);
		
		//可動ジャンプを入れる
		for(int i = 0; i < movableJumpNum; i++) resultList1dim.Add(MapGenerator.Block.JumpMovable);
		
		// SGを入れる前に、残りを空きで埋める
		int _empty = _all - (prohibitedNum + fixedNum + fixedJumpNum + movableNum + movableJumpNum + 2); // +2はSGの分
		// Two places are left for Start and Goal, so once they are inserted the list holds width *
		// height entries when the counts fit, as the row cutting below needs.
		for(int i = 0; i < _empty; i++) resultList1dim.Add(MapGenerator.Block.Empty);
		
		//素材をシャッフル
		for(int i = resultList1dim.Count; i > 1; i--){
			int _next = r.Next(i);
			MapGenerator.Block _tmp = resultList1dim[_next];
			resultList1dim[_next] = resultList1dim[--i];
			resultList1dim[i] = _tmp;
		}
		
		//指定のところにSとGを入れる
		int _start = width * startY + startX;
		int _goal = width * goalY + goalX;
		// Goal goes in first only when it lies before Start, so neither insert shifts the other
		// away from its own index width * y + x.
		if(_goal < _start) resultList1dim.Insert(_goal, MapGenerator.Block.Goal);
		resultList1dim.Insert(_start, MapGenerator.Block.Start);
		if(_goal > _start) resultList1dim.Insert(_goal, MapGenerator.Block.Goal);
		
		// 2次元配列にする
		List<List<MapGenerator.Block>> resultList2dim = new List<List<MapGenerator.Block>>(_all);
		int index1 = 0;
		// Row h takes flat entries h * width through h * width + width - 1; for width 4, row 2 is
		// entries 8 to 11.
		for(int h = 0; h < height; h++){
			List<MapGenerator.Block> gyo = new List<MapGenerator.Block>(width);
			for(int w = 0; w < width; w++){
				gyo.Insert(w, resultList1dim[index1]);
				index1++;
			}
			resultList2dim.Insert(h, gyo);
		}
		
		return resultList2dim;
	}
	
	
	public List<List<MapGenerator.Block>> ReadMapFile(string filePath)
	{
		List<List<MapGenerator.Block>> map = new List<List<MapGenerator.Block>>();
		//マップ読み込み
		System.IO.FileStream file = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		System.IO.StreamReader reader = new System.IO.StreamReader(file);
		if(reader != null){
			while(reader.EndOfStream == false){
				List<MapGenerator.Block> mapLine = new List<MapGenerator.Block>();
				string line = reader.ReadLine();
				// Unknown characters stay Empty, and lines may differ in length, so rows can be
				// ragged.
				foreach(char c in line){
					MapGenerator.Block b = MapGenerator.Block.Empty;
					switch(c){
					case 'S':
						b = MapGenerator.Block.Start;
						break;
					case 'G':
						b = MapGenerator.Block.Goal;
						break;
					case '-':
						b = MapGenerator.Block.Empty;
						break;
					case 'x':
						b = MapGenerator.Block.Prohibited;
						break;
					case 'm':
						b = MapGenerator.Block.Movable;
						break;
					case 'M':
						b = MapGenerator.Block.JumpMovable;
						break;
					case 'u':
						b = MapGenerator.Block.Up;
						break;
					case 'd':
						b = MapGenerator.Block.Down;
						break;
					case 'l':
						b = MapGenerator.Block.Left;
						break;
					case 'r':
						b = MapGenerator.Block.Right;
						break;
					case 'U':
						b = MapGenerator.Block.JumpUp;
						break;
					case 'D':
						b = MapGenerator.Block.JumpDown;
						break;
					case 'L':
						b = MapGenerator.Block.JumpLeft;
						break;
					case 'R':
						b = MapGenerator.Block.JumpRight;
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
	// Use this for initialization
	void Start ()
	{
		string _nowDir = Application.dataPath;
		// The file name comes from the StageIdSetter object that StageSelectNode fills in, so a
		// StageIdSetter-tagged object must exist in this scene.
		generatedList = ReadMapFile(_nowDir + "/stagedata/" + GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().file);

		for(int h=0; h < generatedList.Count; h++){
			List<MapGenerator.Block> row = generatedList[h];
			for(int w=0; w < row.Count; w++){
				// Prohibited and Empty cells get no object, which leaves gaps in the grid that
				// SetTarget never finds.
				if((row[w] != MapGenerator.Block.Prohibited) && (row[w] != MapGenerator.Block.Empty)){
					// Column w runs along world X and row h along world Z, so row 0 sits at this
					// object's Z. With scale 1 and mapPointSize 30, cell (2,3) lands at +60 on X
					// and +90 on Z.
					Vector3 pos = new Vector3(transform.position.x + w * blockObject[(int)row[w]].transform.localScale.x * mapPointSize,
								transform.position.y,
								transform.position.z + h * blockObject[(int)row[w]].transform.localScale.z * mapPointSize);
				GameObject _go = (GameObject)Instantiate(blockObject[(int)row[w]] ,pos, blockObject[(int)row[w]].transform.rotation);
				_go.GetComponent<StatueShooter>().SetMapVect(new Vector2(w,h));
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
