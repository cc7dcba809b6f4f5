/*
 * Drives the bike's main rigidbody each physics step from the throttle and turn values that
 * Controller sets. It relies on the contact flag and ground tangent that each Fork keeps from its
 * collisions. Positive throttle pushes along the rear wheel's tangent, while negative throttle
 * brakes and raises the shared tire friction. Turn becomes pitch torque, which is stronger on the
 * ground. Update passes throttle to the rear fork and turns it into exhaust emission and engine
 * pitch.
 */
using UnityEngine;

public class Bike : MonoBehaviour {

	/// <summary>
	/// Top of the throttle scale. Controller sends ±44, and emission and pitch are interpolated
	/// against this maximum.
	/// </summary>
	public const float throttleMax = 50f;
	private const float enginePitchMin = 0.15f;
	private const float enginePitchMax = 1.5f;

	public Fork frontFork;
	public Fork rearFork;

	public PhysicMaterial tireMaterial;

	private Transform myTransform;
	private Rigidbody myRigidbody;

	public ParticleEmitter gas;

	public float throttle;
	public float stop;

	public AudioClip[] audioHits;

	protected void Start () {
		myTransform = transform;

		myRigidbody = rigidbody;

		audioSource = audio;

		print (rigidbody.inertiaTensor);
		// Fixed inertia and mass replace the values Unity derives from the colliders, so lean
		// response does not depend on the model's shape.
		rigidbody.inertiaTensor = new Vector3(2,2,2);
		rigidbody.drag = 0;
		rigidbody.mass = 3;
		rigidbody.angularDrag = 5;

		rearFork.rigidbody.drag = 0;
		frontFork.rigidbody.drag = 0;
	}
	
	public float speed {
		get { return myRigidbody.velocity.magnitude; }
	}
	
	public float turn;
	private AudioSource audioSource;
	
	private float enginePitch;
	private float enginePitchSpeed;
	
	private float engineRandomK = 1;

	protected void Update() {
		// Lerp clamps its fraction, so braking gives the minimum of 10 and throttle 44 gives 45.2,
		// truncated to 45.
		gas.minEmission  = (int) Mathf.Lerp(10,throttleMax,throttle/throttleMax);
		gas.maxEmission = gas.minEmission;

		rearFork.throttle = throttle;

		updateEngineSound();
	}
	
	protected void FixedUpdate() {

		Vector3 v = myRigidbody.velocity;
		
		// The material is shared by the tires, so friction stays zero except on braking steps,
		// which raise it to 1 below.
		tireMaterial.staticFriction = 0;
		tireMaterial.dynamicFriction = 0;
		rearFork.breaking = false;
		frontFork.breaking = false;

		if (throttle >= 0) {
			// move forward
			if (rearFork.contact) {
				// Pushes at the midpoint between the bike centre and the rear tire, against
				// Fork.tangent.
				Vector3 pos2 = (this.transform.position + rearFork.tire.position) / 2;
				myRigidbody.AddForceAtPosition(-rearFork.tangent*throttle,pos2,ForceMode.Acceleration);
			}
		}
		else {
			// break
			if (rearFork.contact) {
				// Each grounded wheel adds a deceleration of twice the velocity, so with both
				// wheels down it totals 4v.
				myRigidbody.AddForce(-v*2,ForceMode.Acceleration);
			}
			if (frontFork.contact) {
				myRigidbody.AddForce(-v*2,ForceMode.Acceleration);
			}

			rearFork.breaking = true;
			frontFork.breaking = true;

			tireMaterial.staticFriction = 1;
			tireMaterial.dynamicFriction = 1;
		}

		if (rearFork.contact || frontFork.contact) {
			// Torque about the world x axis: 40 per unit of turn on the ground, 15 in the air.
			myRigidbody.AddTorque(new Vector3(-turn*40, 0,0),ForceMode.Acceleration);
			// glue to ground
			if (rearFork.contact) {
				rearFork.AddGlueForce();
			}
			if (frontFork.contact) {
				frontFork.AddGlueForce();
			}
		}
		else {
			myRigidbody.AddTorque(new Vector3(-turn*15, 0,0),ForceMode.Acceleration);
		}
		// glue down
		if (!rearFork.contact && !frontFork.contact) {
			// Applied only in the air, as a constant push along the bike's local -z.
			myRigidbody.AddRelativeForce(new Vector3(0,0,-2),ForceMode.Acceleration);
		}

		// drag
		if (rearFork.contact || frontFork.contact) {
			// Velocity-proportional drag: 1x with any wheel down, 0.3x in the air.
			myRigidbody.AddForce(-myRigidbody.velocity*1,ForceMode.Acceleration);
		}
		else {
			myRigidbody.AddForce(-myRigidbody.velocity*0.3f,ForceMode.Acceleration);
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		// Plays hit sounds only for layer 10 colliders and impacts with magnitude above 1.
		if (collision.gameObject.layer == 10 && audioHits!=null && audioHits.Length>0) {
			if (collision.impactForceSum.sqrMagnitude > 1) {
				int n = Random.Range(0,audioHits.Length);
				AudioSource.PlayClipAtPoint(audioHits[n],myTransform.position);
			}
		}
	}
	
	void updateEngineSound() {
		if (App.Effects) {
			if (Time.frameCount%15==0) {
				engineRandomK = Random.Range(0.6f,1.3f);
			}
			// Throttle 44 gives 0.15 + 0.88·1.35 ≈ 1.34, then scaled by the random factor that is
			// redrawn every 15 frames.
			float target = Mathf.Lerp(enginePitchMin,enginePitchMax,throttle/throttleMax)*engineRandomK;
			if (rearFork.contact) {
				// With the rear wheel down, pitch is scaled from 0.6 at rest up to 0.9 at speed
				// 50.
				float k = Mathf.Lerp(0.6f,0.9f,(rigidbody.velocity.magnitude/throttleMax));
				target *= k;
			}
			// Smoothed over about 0.2 s, then clamped to the pitch range.
			enginePitch = Mathf.SmoothDamp(enginePitch,target,ref enginePitchSpeed,0.2f);
			audioSource.pitch = Mathf.Max(enginePitchMin,Mathf.Min(enginePitchMax,enginePitch));
			
		}
		else {
			audioSource.volume = 0;
		}
	}
}
