/*
 * When a Bullet collides with this statue, it spawns a new bullet heading along world +Z at the
 * incoming bullet's speed, then destroys itself and the incoming bullet.
 */
using UnityEngine;

public class Statue : MonoBehaviour
{
	public GameObject bullet;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnCollisionEnter(Collision collision){
		if(collision.collider.tag == "Bullet"){
			GameObject _go = (GameObject)Instantiate(bullet, transform.position, Quaternion.identity);
			_go.GetComponent<Rigidbody>().velocity = Vector3.forward * collision.transform.GetComponent<Rigidbody>().velocity.magnitude;

			Destroy(this.gameObject);
			Destroy(collision.gameObject);
		}
	}
}
