using UnityEngine;

public class QuadBillboard : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 targetPosition = Camera.main.transform.position;
		targetPosition.y = transform.position.y; //We want a landscape mode quad only
		transform.LookAt(2.0f * transform.position - targetPosition); //make sure forward is oriented correctly!
	}
}
