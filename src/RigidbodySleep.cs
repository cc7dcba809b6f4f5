/*
 * Puts this object's Rigidbody to sleep at start and clears its static flag.
 */
using UnityEngine;

public class RigidbodySleep : MonoBehaviour {

	void Start () {
		rigidbody.Sleep();
		useGUILayout = false;
		gameObject.isStatic = false;
	}
	
}
