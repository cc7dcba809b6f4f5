/*
 * Turns its collider into a one-shot trigger that calls StartDistance on any shared Controller.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour {

	void Start () {
		collider.isTrigger = true;
		useGUILayout = false;
	}

	void OnTriggerEnter(Collider collider) {
		if (Controller.sharedController) Controller.sharedController.StartDistance();
		Destroy(GetComponent<Collider>());
	}
}
