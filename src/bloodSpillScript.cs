/*
 * Grows a blood decal at a given position: Start hides it at scale zero, and spillBlood moves it
 * to the grandparent, places it at the given transform, lays it flat, then scales it to a random
 * 0.4–0.8 per axis over 3–6 seconds.
 */
using UnityEngine;

public class bloodSpillScript : MonoBehaviour {

    public GameObject bloodSpill;

	// Use this for initialization
	void Start () {
        bloodSpill.transform.localScale = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void spillBlood(Transform ObjectTrans)
    {
        bloodSpill.transform.parent = transform.parent.parent;
        bloodSpill.transform.position = ObjectTrans.position;
        bloodSpill.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        bloodSpill.GetComponent<tk2dSprite>().scale = new Vector3(0.02f, 0.02f, 0.02f);
        Vector3 scaleVec = new Vector3(UnityEngine.Random.Range(0.4f, 0.8f), UnityEngine.Random.Range(0.4f, 0.8f), UnityEngine.Random.Range(0.4f, 0.8f));
        LeanTween.scale(bloodSpill, scaleVec, UnityEngine.Random.Range(3f, 6f));
    }
}
