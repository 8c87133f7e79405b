/*
 * Holds the XML shapes of the stage list and loads or saves them with XmlSerializer. A stage root
 * holds any number of script entries, which name a map file, and random entries, which carry
 * generator settings. Stage keeps the loaded StageList in list, and SaveStageList writes that list
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace StageSelect{
	public class ScriptStage{
		/// <summary>
		/// id is read from an attribute; the other values come from child elements.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("id")]
		public string id {get; set;}
		[System.Xml.Serialization.XmlElement("level")]
		public int level {get; set;}
		[System.Xml.Serialization.XmlElement("name")]
		public string name {get; set;}
		[System.Xml.Serialization.XmlElement("file")]
		public string file {get; set;}
		[System.Xml.Serialization.XmlElement("score")]
		public int score {get; set;}
	}

	public class RandomStage {
		[System.Xml.Serialization.XmlAttribute("id")]
		public string id {get; set;}
		[System.Xml.Serialization.XmlElement("level")]
		public int level {get; set;}
		[System.Xml.Serialization.XmlElement("name")]
		public string name {get; set;}
		[System.Xml.Serialization.XmlElement("file")]
		public string file {get; set;}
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
		[System.Xml.Serialization.XmlElement("score")]
		public int score {get; set;}
	}
  
	[System.Xml.Serialization.XmlRootAttribute("stage")]
	public class StageList {
		/// <summary>
		/// XmlElement on a list reads repeated script elements straight under the root, with no
		/// wrapping element.
		/// </summary>
		[System.Xml.Serialization.XmlElement("script")]
		public List<ScriptStage> script{get; set;}
		[System.Xml.Serialization.XmlElement("random")]
		public List<RandomStage> random{get; set;}
	}
	public class Stage {
		public StageList list;

		public void LoadStageList(string filePath){
			using(var stream = new FileStream(filePath, FileMode.Open)){
				var serializer = new XmlSerializer(typeof(StageList));
				var settings = new XmlReaderSettings();
				// A null resolver keeps the reader from fetching any external resource the
				// document refers to.
				settings.XmlResolver = null;
				using(var reader = XmlReader.Create(stream, settings)){
					// list is replaced on each load; a missing file or malformed XML throws out of
					// this method.
					list = serializer.Deserialize(reader) as StageList;
				}
			}
		}
		public void SaveStageList(string filePath){
			// FileMode.Create overwrites any existing file.
			using(var stream = new FileStream(filePath, FileMode.Create)){
				var writer = new StreamWriter(stream, Encoding.UTF8);
				var namespaces = new XmlSerializerNamespaces();
                		// An empty prefix and namespace keep the serializer from adding its
                		// default xmlns attributes to the root.
                		namespaces.Add(string.Empty, string.Empty);
				var serializer = new XmlSerializer(typeof(StageList));
				serializer.Serialize(writer, list, namespaces);
			}
		}
	}
}
