/*
 * Removes the Rigidbody and this script once no camera sees the object.
 */
using UnityEngine;

public class RigidbodyVisible : MonoBehaviour {

	void Start () {
		useGUILayout = false;
		gameObject.isStatic = false;
	}
	
	void OnBecameVisible() {
		
	}
	
	void OnBecameInvisible() {
		Destroy(rigidbody);
		Destroy(this);
	}
	
}
