/*
 * Gives every body part a Bone with randomly picked hit and pain clips. Each physics step it bends
 * both legs from turn, and each frame it turns the head toward lookPoint.
 */
using UnityEngine;

public class Rider : MonoBehaviour {

	public HingeJoint rightLeg;
	public HingeJoint leftLeg;
	
	public Rigidbody root;

	public Transform head;
	public Transform lookPoint;
	
	public float turn;
	
	public static float minAngle = -50;
	public static float maxAngle = 30;
	
	public AudioClip[] painClips;
	public AudioClip[] hitClips;

	protected void Start() {
		
		Rigidbody[] list = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in list) {
			Bone b = r.gameObject.AddComponent<Bone>();
			// hitClips and painClips must be non-empty.
			b.audioHit = hitClips[Random.Range(0,hitClips.Length)];
			b.audioPain = painClips[Random.Range(0,painClips.Length)];
		}
	}

	protected void FixedUpdate() {
		if (rightLeg != null && leftLeg!=null) {
			// Turn -1 gives 30 degrees, 0 gives -10 and 1 gives -50; Lerp clamps values beyond
			// that range.
			float angle = Mathf.Lerp(maxAngle,minAngle,((turn+1)/2));
			JointSpring sp = rightLeg.spring;
			sp.targetPosition = angle;
			sp.spring = 30;
			rightLeg.spring = sp;
			leftLeg.spring = sp;
		}
	}
	
	protected void Update() {

		Vector3 fwd = lookPoint.position - head.position;
		// The up vector is world +x.
		head.rotation = Quaternion.LookRotation(fwd,-Vector3.left);
	}
}
