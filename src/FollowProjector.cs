/*
 * Every frame resets this object's world rotation to point straight down, with its up toward world
 * forward.
 */
using UnityEngine;

public class FollowProjector : MonoBehaviour {
	public Transform target;
	
	private Transform myTransform;
	private Quaternion rot = Quaternion.LookRotation(Vector3.down,Vector3.forward);
	
	void Start () {
		myTransform = transform;
	}
		
	void Update () {
		myTransform.rotation = rot;
	}
}
