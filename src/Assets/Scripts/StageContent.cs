/*
 * Fills this UI object with one button per script entry in stagedata/stageselect.xml under the
 * data folder. Each button gets the entry's file name for StageSelectNode and the entry's name as
 * its label; random entries get no button.
 */
using UnityEngine;
using UnityEngine.UI;
using StageSelect;

public class StageContent : MonoBehaviour
{
	[SerializeField]
	private RectTransform prefab;

	// Use this for initialization
	void Start ()
	{
		Stage stageTmp = new Stage();
		string _nowDir = Application.dataPath;
		string loadFileDir = _nowDir + "/stagedata/stageselect.xml";
		stageTmp.LoadStageList(loadFileDir);

		foreach(ScriptStage _script in stageTmp.list.script){
			var stage = Instantiate<RectTransform>(prefab);
			stage.SetParent(this.transform, false);
			stage.GetComponent<StageSelectNode>().file = _script.file;

			Text title = stage.GetComponentInChildren<Text>();
			title.text = _script.name;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
