using UnityEngine;

public class MainScene : MonoBehaviour
{
	public void SetGameClear()
	{
		Application.LoadLevel("ResultScene");
	}

	public void SetGameOver()
	{
		// Throws if no live object is tagged StageIdSetter.
		GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().clearFlag = false;
		Application.LoadLevel("ResultScene");
	}
}
