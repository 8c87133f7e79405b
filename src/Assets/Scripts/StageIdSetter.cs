using UnityEngine;

public class StageIdSetter : MonoBehaviour
{
	public string file;
	public bool clearFlag = true;

	// Use this for initialization
	void Start ()
	{
		// Kept across scene loads so file and clearFlag carry over into the following scenes.
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
