/*
 * Runs one attempt at a level. Start gathers the bike, rider, camera operator, start and finish
 * points and board, then restores any saved checkpoint. Update merges tilt, on-screen buttons,
 * keyboard and joystick into turn and throttle, feeds these to bike and rider, aims the camera and
 * updates the HUD. Finishing or crashing adds a FinishController or FailController to this object
 * and destroys this component, so its Update stops.
 */
using UnityEngine;
using System.Collections;

public class Controller : MonoBehaviour {

	/// <summary>
	/// Searches the scene on every access, and returns null once this component is destroyed.
	/// </summary>
	public static Controller sharedController {
		get {
			return FindObjectOfType(typeof(Controller)) as Controller;
		}
	}
	
	public Bike bike;
	public Rider rider;
	public Operator oper;
	public GuiIndicators indicators;
	
	Transform bikeTransform;
	Transform headTransform;
	
	Transform startPoint;
	Transform finishPoint;
	
	float distance;
	public float distanceTime;
	bool onDistance;
	
	Board board;
	
	public AudioClip[] audioFail;
	public AudioClip audioFinish;

	protected void Start () {
		RenderSettings.ambientLight = new Color(1,1,1);
		
		rider = GetComponentInChildren(typeof(Rider)) as Rider;
		bike = GetComponentInChildren(typeof(Bike)) as Bike;
		oper = Camera.mainCamera.GetComponent(typeof(Operator)) as Operator;
		oper.smoothTime = 0;
		
		bikeTransform = bike.transform;
		
		StartPoint sp = FindObjectOfType(typeof(StartPoint)) as StartPoint;
		startPoint = sp.transform;
		
		FinishPoint fp = FindObjectOfType(typeof(FinishPoint)) as FinishPoint;
		finishPoint = fp.transform;
		
		// Straight-line distance between the start and finish markers, used as the basis for
		// progress and average speed.
		distance = (finishPoint.position - startPoint.position).magnitude;
		
		board = FindObjectOfType(typeof(Board)) as Board;
		
		App.sharedApp.PlayMusic(null);
		
		System.GC.Collect();
		
		applyCheckpoint();
	}
	
	void applyCheckpoint() {
		// timeScale is global and survives scene loads, so it is reset before any slow start
		// begins.
		Time.timeScale = 1;
		Checkpoint.Info info = App.sharedApp.checkpoint;
		
		if (info!=null && info.level==Application.loadedLevel) {
			
			bike.transform.position = info.position;
			bike.transform.rotation = info.rotation;
			bike.rigidbody.velocity = info.velocity;
			bike.rigidbody.angularVelocity = info.angularVelocity;
			
			Rigidbody []list = GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in list) {
				// Every child body gets the bike's velocity, so rider and forks keep moving with
				// it.
				r.velocity = info.velocity;
			}
			
			distanceTime = info.time;
			StartDistance();
			
			StartCoroutine(startSoftly());
		}
		// Cleared in both cases, so a later reload starts from the beginning unless another
		// checkpoint is crossed.
		App.sharedApp.checkpoint = null;
	}
	
	/// <summary>
	/// Because deltaTime is itself scaled, timeScale grows at 3·s² per real second. Going from 0.1
	/// to 1 takes about 3 real seconds.
	/// </summary>
	IEnumerator startSoftly() {
		Time.timeScale = 0.1f;
		while (Time.timeScale < 1) {
			Time.timeScale += 3*Time.deltaTime*Time.timeScale;
			yield return new WaitForEndOfFrame();
		}
		Time.timeScale = 1;
	}

	void Update() {
		if (rider && bike) {
			float turn = 0;
			if (App.Tilt) {
				Vector3 a = Input.acceleration;
				if (Screen.orientation == ScreenOrientation.LandscapeRight) {
					a.y = -a.y;
				}
				// An a.y of 0.1 gives 0.4; anything from 0.25 up saturates at 1.
				turn = Mathf.Min(1,Mathf.Max(-1,a.y*4));
			}
			else if (indicators.tiltLeftPressed) {
				turn = 1;
			}
			else if (indicators.tiltRightPressed) {
				turn = -1;
			}
			float throttle = 0;
			if (indicators.accelPressed) {
				throttle = 44;
			}
			else if (indicators.breakPressed) {
				throttle = -44;
			}
			// Arrow keys add to the existing value, so turn can reach ±2.
			if (Input.GetKey(KeyCode.LeftArrow)) {
				turn += 1;
			}
			if (Input.GetKey(KeyCode.RightArrow)) {
				turn -= 1;
			}
			if (Input.GetKey(KeyCode.UpArrow)) {
				throttle = 44;
			}
			else if (Input.GetKey(KeyCode.DownArrow)) {
				throttle = -44;
			}

			// Later sources win: joystick over arrow keys, and arrow keys over the on-screen
			// buttons.
			if (Input.GetKey("joystick button 0")) {
				throttle = -44;
			}
			else if (Input.GetKey("joystick button 3")) {
				throttle = 44;
			}

			rider.turn = turn;
			bike.turn = turn;
			bike.throttle = throttle;
			
			oper.look = bikeTransform.position + new Vector3(0,0,5);
			oper.point = bikeTransform.position + new Vector3(8,4,-2)*1.5f;
			
			if (onDistance) {
				distanceTime += Time.deltaTime;
			}

			float speed = bike.speed*110/60;
			
			float bike2finish = (finishPoint.position - bikeTransform.position).magnitude;
			
			float speedcalc = 0;
			if (distanceTime > 0) {
				// Average speed over the part of the distance already covered. With distance 300
				// and 120 left after 30 s, this gives 180·110/1800 = 11.
				speedcalc = (distance - bike2finish) * 110 / (60 * distanceTime);
			}

			// Fraction still remaining: 1 at the start, 0 at the finish.
			indicators.progress = bike2finish / distance;
			indicators.speed = speed;
			indicators.time = distanceTime;
			
			board.speed = speedcalc;
			board.time = distanceTime;
			
			if (indicators.pausePressed) {
				DestroyRider();
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				DestroyRider();
			}
		}
	}
	
	public void StartDistance() {
		onDistance = true;
	}
	
	/// <summary>
	/// The score is reported before onDistance is cleared; afterwards only the bike stays, driven
	/// by the FinishController.
	/// </summary>
	public void FinishDistance() {
		App.currentPack.PassCurrentLevel();
		print ("Finish");
		App.PlayClipAtPoint(audioFinish,rider.head.transform.position);
		App.sharedApp.ReportScore(distanceTime);
		onDistance = false;
		this.gameObject.AddComponent<FinishController>();
		rider.turn = 0;
		bike.turn = 0;
		bike.throttle = 0;
		Destroy(indicators.gameObject);
		Destroy(rider);
		Destroy(this);
	}
	
	protected void RiderHit(Collision collision) {
		DestroyRider();
	}
	
	/// <summary>
	/// The rider check makes repeat calls in the same frame do nothing, because rider is nulled
	/// below. audioFail must not be empty.
	/// </summary>
	public void DestroyRider() {
		if (rider) {
			rider.transform.parent = null;
			rider.turn = 0;
			bike.turn = 0;
			
			int n = Random.Range(0,audioFail.Length);
			AudioSource.PlayClipAtPoint(audioFail[n],bikeTransform.position);
			
			// Destroying the hinges lets the limbs go loose, and clearing constraints frees the
			// bike bodies.
			HingeJoint[] list = rider.GetComponentsInChildren<HingeJoint>();
			foreach (HingeJoint hj in list) {
				Destroy(hj);
			}
			
			Rigidbody[] list2 = bike.GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in list2) {
				r.constraints = 0;
			}
			bike.throttle = 0f;
			
			FailController f = this.gameObject.AddComponent<FailController>();
			f.target = rider.head.transform;
	
			Destroy(rider);
			Destroy(indicators.gameObject);
			
			rider = null;
			bike = null;
			
			Destroy(this);
		}
	}
	
	void loadLevel() {
		App.currentPack.ReloadLevel();
	}
}
