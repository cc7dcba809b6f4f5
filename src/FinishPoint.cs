/*
 * A finish trigger: it tells the shared Controller the distance is done, then removes its own
 * collider so it fires only once.
 */
using UnityEngine;

public class FinishPoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
		useGUILayout = false;
		collider.isTrigger = true;
	}
	
	void OnTriggerEnter(Collider collider){		
		if (Controller.sharedController) Controller.sharedController.FinishDistance();
		Destroy(GetComponent<Collider>());
	}
}
