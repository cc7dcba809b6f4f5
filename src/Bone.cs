/*
 * Gives each ragdoll body part sounds and forwards its layer 10 collisions upward as RiderHit,
 * which Controller handles by crashing the rider.
 */
using UnityEngine;

public class Bone : MonoBehaviour {
	/// <summary>
	/// Static, so the 20-frame gap between pain clips is shared by all bones.
	/// </summary>
	static int painStartFrame = 0;
	public AudioClip audioPain;
	public AudioClip audioHit;
	
	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.layer == 10) {
			this.gameObject.SendMessageUpwards("RiderHit",collision,SendMessageOptions.DontRequireReceiver);

			if (audioPain) {
				Vector3 v = collision.impactForceSum;
				// A pain clip needs an impact magnitude above 8; the hit clip needs above 3.
				if (v.sqrMagnitude > 64 && Time.frameCount - painStartFrame > 20) {
					painStartFrame = Time.frameCount;
					AudioSource.PlayClipAtPoint(audioPain,transform.position);
				}
				
			}
			if (audioHit) {
				if (collision.impactForceSum.sqrMagnitude > 9) {
					AudioSource.PlayClipAtPoint(audioHit,transform.position);
				}
			}
		}
	}
}
