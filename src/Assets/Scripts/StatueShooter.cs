/*
 * Drives one statue on the grid. A Start statue fires when Fire2 is pressed, a Weapon hit turns a
 * statue a quarter turn, and a Bullet hit makes an ordinary statue fire onward and explode. To
 * fire, it looks up every Statue-tagged object and picks the nearest one in line with its facing,
 * using the grid position set through SetMapVect. It then launches a bullet on an arc sized to
 * reach that target; with no target the bullet falls short and the game is over. A Goal statue hit
 * by a bullet reports the clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatueShooter : MonoBehaviour
{
	public float speed = 10f;
	public float missDistance = 10f;
	public GameObject bullet;
	public Transform shooter;
	public MapGenerator.Block statueState;
	/// <summary>
	/// Grid cell (column, row) set when the map is built; SetTarget compares these values, not
	/// world positions, to find statues in line.
	/// </summary>
	private Vector2 mapVect;
	public bool isExistTarget = false;
	private Transform targetTransform;

	public GameObject explotion;

	// Use this for initialization
	void Start ()
	{
	}

	public void SetMapVect(Vector2 vect){
		this.mapVect = vect;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetButtonDown("Fire2") && statueState == MapGenerator.Block.Start){
			ShotBullet();

			Destroy(this.gameObject);
			Instantiate(explotion, transform.position, Quaternion.identity);
		}
	}

	void OnTriggerEnter(Collider coll){
		if(coll.tag == "Weapon"){
			if(statueState != MapGenerator.Block.Goal){
				// Start statues turn too, which changes the facing that SetTarget reads from the
				// rotation. The state cycles Left, Down, Right, Up and back to Left.
				transform.Rotate(0, 90, 0);
			}

			if(statueState == MapGenerator.Block.Left){
				statueState = MapGenerator.Block.Down;
			}else if(statueState == MapGenerator.Block.Right){
				statueState = MapGenerator.Block.Up;
			}else if(statueState == MapGenerator.Block.Down){
				statueState = MapGenerator.Block.Right;
			}else if(statueState == MapGenerator.Block.Up){
				statueState = MapGenerator.Block.Left;
			}
			return;
		}
		
		if(coll.tag == "Bullet"){
			if(statueState == MapGenerator.Block.Goal){
				GetComponent<Rigidbody>().velocity = new Vector3(0, 3, 0);
				GameObject.FindGameObjectWithTag("MainScene").GetComponent<MainScene>().SetGameClear();
			}
		}
		// Start and Goal never pass a bullet on, so the chain ends here.
		if(statueState == MapGenerator.Block.Start || statueState == MapGenerator.Block.Goal){
			return;
		}

		// バレットとの相互作用
		if(coll.tag == "Bullet" && isExistTarget == false){
			ShotBullet();
			
			Destroy(this.gameObject);
			Destroy(coll.gameObject);
			Instantiate(explotion, transform.position, explotion.transform.localRotation);
		}
	}

	void ShotBullet()
	{
			Vector3 pos = shooter.position;
			GameObject _go = (GameObject)Instantiate(bullet, pos, transform.rotation);
			SetTarget();
			SetVelocity(_go.GetComponent<Rigidbody>());
	}

	void SetTarget()
	{
		GameObject[] statues = GameObject.FindGameObjectsWithTag("Statue");
		List<StatueShooter> statueShooterList = new List<StatueShooter>();

		foreach(var _go in statues){
			statueShooterList.Add(_go.GetComponent<StatueShooter>());
		}
		
		List<StatueShooter> firstShotTargetList = new List<StatueShooter>();

		// 最初の方向を求める
		int firstStatueState = 4;
		float ang = transform.localEulerAngles.y;
		// Start statues carry no direction in their state, so the facing comes from the Y
		// rotation: 0° gives 0 (same as Left), 90° gives 1 (Down), 180° gives 2 (Right) and 270°
		// gives 3 (Up). Other statues keep 4, which matches no angle branch.
		if(statueState == MapGenerator.Block.Start)	firstStatueState = Mathf.RoundToInt(ang / 90) % 4;
		if(statueState == MapGenerator.Block.Left || firstStatueState == 0){
			foreach(var _statShooter in statueShooterList){
				if((_statShooter.mapVect.y == mapVect.y) && (_statShooter.mapVect.x < mapVect.x)){
					if(_statShooter != this){
						firstShotTargetList.Add(_statShooter);
					}
				}
			}
		}else if(statueState == MapGenerator.Block.Right || firstStatueState == 2){
			foreach(var _statShooter in statueShooterList){
				if((_statShooter.mapVect.y == mapVect.y) && (_statShooter.mapVect.x > mapVect.x)){
					if(_statShooter != this){
						firstShotTargetList.Add(_statShooter);
					}
				}
			}
		}else if(statueState == MapGenerator.Block.Up || firstStatueState == 3){
			foreach(var _statShooter in statueShooterList){
				if((_statShooter.mapVect.x == mapVect.x) && (_statShooter.mapVect.y < mapVect.y)){
					if(_statShooter != this){
						firstShotTargetList.Add(_statShooter);
					}
				}
			}
		}else if(statueState == MapGenerator.Block.Down || firstStatueState == 1){
			foreach(var _statShooter in statueShooterList){
				if((_statShooter.mapVect.x == mapVect.x) && (_statShooter.mapVect.y > mapVect.y)){
					if(_statShooter != this){
						firstShotTargetList.Add(_statShooter);
					}
				}
			}
		}
		
		// 最初のターゲットに一番近いもの
		if(firstShotTargetList.Count != 0){
			// Among the statues in line, the nearest by world distance wins; the first candidate
			// is taken while targetTransform is still null.
			float minDistance = 1000;
			foreach(var _statShooter in firstShotTargetList){
				float distance = Vector3.Distance(_statShooter.transform.position, transform.position);
				if(targetTransform == null){
					minDistance = distance;
					targetTransform = _statShooter.transform;
					isExistTarget = true;
				}else if(distance < minDistance)
				{
					minDistance = distance;
					targetTransform = _statShooter.transform;
					isExistTarget = true;
				}
			}
		}
	}
	
	void SetVelocity(Rigidbody vel)
	{
		if(isExistTarget){
			Vector3 _velZ = -transform.right * speed;
			float _distance = Vector3.Distance(transform.position, targetTransform.position);
			// The upward part makes the bullet come back to launch height after covering the
			// distance. Flight time is d / v, so the vertical speed is g * d / (2v). With gravity
			// -9.81, speed 10 and d = 30, that is 9.81 * 30 / 20 ≈ 14.7.
			_velZ += new Vector3(0, -Physics.gravity.y * _distance / (2 * _velZ.magnitude), 0);
			vel.velocity = _velZ;
		}else{
			// With no target, the shot goes at half speed on an arc sized for missDistance, and
			// the game is declared over.
			Vector3 _velZ = -transform.right * speed/2;
			float _distance = missDistance;
			_velZ += new Vector3(0, -Physics.gravity.y * _distance / (2 * _velZ.magnitude), 0);
			vel.velocity = _velZ;

			GameObject.FindGameObjectWithTag("MainScene").GetComponent<MainScene>().SetGameOver();
		}
	}
}
