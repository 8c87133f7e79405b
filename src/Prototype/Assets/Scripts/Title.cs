using UnityEngine;

public class Title : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Z loads StageScene.
		if(Input.GetKeyDown(KeyCode.Z)) Application.LoadLevel("StageScene");
	}
}
