/*
 * Tracks whether a wheel touches something and, from the first contact point, the tangent that
 * Bike pushes along. Each frame it spins the tire mesh from throttle or actual speed and emits
 * dust at the contact point.
 */
using UnityEngine;

public class Fork : MonoBehaviour {
	
	SphereCollider tireCollider;
	public Transform tire;
	public ParticleEmitter dust;
	
	Transform dustTransform;
	public bool contact;
	Vector3 contactPoint;
	public Vector3 tangent;
	
	Transform myTransform;
	Rigidbody myRigidbody;
	
	/// <summary>
	/// π·r·scale, which is half the tire circumference.
	/// </summary>
	float wheelS;
	
	public float throttle;
	public bool breaking;
	
	public AudioClip[] audioHits;

	public void AddGlueForce() {
		myRigidbody.AddForceAtPosition(myTransform.forward*-2,tire.position, ForceMode.Acceleration);
	}

	protected void Start() {
		myTransform = transform;
		myRigidbody = rigidbody;
		
		tireCollider = tire.GetComponent(typeof(SphereCollider)) as SphereCollider;
		wheelS = Mathf.PI * tireCollider.radius * tire.lossyScale.x;
		
		if (dust) {
			dustTransform = dust.transform;
		}
	}
	
	/// <summary>
	/// Emission is cleared every frame and switched back on only when a branch below needs it.
	/// </summary>
	void Update() {
		if (dust) {
			dust.emit = false;
		}

		if (breaking) {
			Vector3 v = myRigidbody.velocity;
			float  s = v.sqrMagnitude;
			// Brake dust appears only above a speed of about 3.2, where the squared speed exceeds
			// 10.
			if (s > 10 && contact && dust) {
				dustTransform.position = contactPoint;
				dust.emit = true;
				dust.localVelocity = Vector3.zero;
			}
		}
		else {
			float d = 0;
			if (throttle>0) {
				d = throttle;
			}
			else {
				d = myRigidbody.velocity.magnitude;
			}
			// Throttle 44 with radius 0.5 at deltaTime 0.02 gives 3·44·0.02·57.3/1.571 ≈ 96
			// degrees.
			float a = 3*d*Time.deltaTime* Mathf.Rad2Deg / wheelS;
			tire.Rotate(new Vector3(a, 0, 0));
			if (contact && dust && throttle > 0.01) {
				dustTransform.position = contactPoint;
				Vector3 relPos = tire.position - contactPoint;
				// Dust points along the tangent, with its up direction away from the tire centre.
				dustTransform.rotation = Quaternion.LookRotation(tangent,relPos);
				dust.emit = true;
				dust.localVelocity = new Vector3(0,5,d*0.1f);
			}
		}
	}
	
	public void applyRotation(float speed) {
		float a = 3*speed*Time.deltaTime* Mathf.Rad2Deg / wheelS;
		tire.Rotate(new Vector3(a, 0, 0));
		if (contact && dust && throttle > 0.01) {
			dustTransform.position = contactPoint;
			Vector3 relPos = tire.position - contactPoint;
			dustTransform.rotation = Quaternion.LookRotation(tangent,relPos);
			dust.emit = true;
			dust.localVelocity = new Vector3(0,5,speed*0.1f);
		}
		else if (dust) {
			dust.emit = false;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		contact = true;
		
		ContactPoint contactPoint = collision.contacts[0];
		this.contactPoint = contactPoint.point;
		// The tangent lies in the contact plane, perpendicular to the axle; only the first contact
		// is used.
		tangent = Vector3.Cross (contactPoint.normal, myTransform.right);

		if (collision.gameObject.layer == 10 && audioHits!=null && audioHits.Length>0) {
			int n = Random.Range(0,audioHits.Length);
			AudioSource.PlayClipAtPoint(audioHits[n],myTransform.position);
		}
	}
	
	void OnCollisionStay(Collision collision) {
		contact = true;
		
		ContactPoint contactPoint = collision.contacts[0];
		this.contactPoint = contactPoint.point;
		tangent = Vector3.Cross (contactPoint.normal, myTransform.right);
	}
	
	void OnCollisionExit(Collision collision) {
		// Any exit clears contact, and OnCollisionStay sets it again while another collider still
		// touches.
		contact = false;
		if (dust) {
			dust.emit = false;
		}
	}
}
