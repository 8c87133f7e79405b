/*
 * Shows the result screen. The title is red for a clear or blue for game over, chosen from
 * StageIdSetter.clearFlag, and score and miss lines follow; Z returns to the title scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
	bool isCleared;
	int score;
	int miss;
	public Text titleText;
	public Text scoreText;
	public Text missText;

	// Use this for initialization
	void Start ()
	{
		titleText = GameObject.Find("TitleText").GetComponent<Text>();
		scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
		missText = GameObject.Find("MissText").GetComponent<Text>();
		
		Debug.Log(GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().clearFlag);
		if(GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().clearFlag){
			titleText.color = Color.red;
			titleText.text = "ステージクリアうほ！";
		}else{
			titleText.color = Color.blue;
			titleText.text = "ゲームオーバーうほ……";
		}
		
		scoreText.text = "スコア: " + score + " うほ";
		missText.text = "ミス回数: " + miss + " 人";
		
		// The flag goes back to true after it is read, so the next result shows game over only if
		// the flag is set false again during play.
		GameObject.FindGameObjectWithTag("StageIdSetter").GetComponent<StageIdSetter>().clearFlag = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Z)) Application.LoadLevel("TitleScene");
	}
}
