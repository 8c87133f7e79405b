using UnityEngine;
using UnityEngine.UI;

public class StageSelectNode : MonoBehaviour
{
	public string file;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetStageData()
	{
		// The file must be set on the persistent StageIdSetter before MainScene loads, since
		// MapGeneratorObject reads it in Start.
		GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().file = file;
		Application.LoadLevel("MainScene");
	}
}
