/*
 * Keeps the parent's Rigidbody kinematic until something enters this trigger, then hands the body
 * to physics and removes this object once the body sleeps, or after five seconds.
 */
using UnityEngine;

public class RigidbodySwitcher : MonoBehaviour {
	private Rigidbody body;
	
	void Start () {
		body = transform.parent.rigidbody;
		body.isKinematic = true;
		useGUILayout = false;
		gameObject.isStatic = false;
	}
	
	void OnTriggerEnter(Collider collider) {
		body.isKinematic = false;
		body.WakeUp();
		InvokeRepeating("checkSleeping",1,1);
		Invoke("sleep",5);
	}

	void checkSleeping() {
		if (body.IsSleeping()) {
			body.isKinematic = true;
			Destroy(gameObject);
		}
	}

	void sleep() {
		body.isKinematic = true;
		Destroy(gameObject);
	}
}
