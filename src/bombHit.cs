using UnityEngine;

public class bombHit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {

		// The sound plays on every entry. Enemy-tagged objects need an EnemySoldierScript.
		GetComponent<AudioSource>().Play();

		if(other.gameObject.tag == "enemy")
		{
		    other.gameObject.GetComponent<EnemySoldierScript>().setDamage(1000, other.transform.position);
		}
	}
}
