/*
 * A touch HUD. Other code writes speed, time and progress; Update turns them into the speedometer
 * arrow, the progress marker and the timer text. Update also raycasts each touch from guiCamera
 * and records which collider it hits, and the *Pressed properties read that record.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiIndicators : MonoBehaviour
{
	/// <summary>
	/// maxSpeed maps to a half turn of the arrow; speed 55 gives 90 degrees.
	/// </summary>
	const float maxSpeed = 110;
	const float minPoint = -1.89f;
	const float maxPoint = 1.89f;
	
	public float speed;
	public float time;
	private float currentSpeed;
	public float progress;
	
	public Transform arrow;
	public Transform point;
	public TextMesh timeText;
	
	public Camera guiCamera;
	
	public Collider breakCollider;
	public Collider accelCollider;
	public Collider pauseCollider;
	
	public Collider tiltLeftCollider;
	public Collider tiltRightCollider;

	public Transform left;
	public Transform right;
	
	List<Collider> pressedColliders = new List<Collider>();
	
	protected void Start()
	{
		print(Screen.width * 1f / Screen.height);
		print(1.3333334f);
		// On 4:3 screens the left and right groups shrink to 60% and move 0.2 inward; on 3:2
		// screens they shrink to 80%.
		if (Mathf.Approximately(Screen.width * 1f / Screen.height, 1.3333334f)) {
			Vector3 scale = Vector3.one * .6f;
			left.position += new Vector3(.2f, 0, 0);
			left.localScale = scale;
			
			right.position -= new Vector3(.2f, 0, 0);
			right.localScale = scale;
			
			timeText.transform.position += new Vector3(.12f, 0, 0);
		}
		if (Mathf.Approximately(Screen.width * 1f / Screen.height, 1.5f)) {
			Vector3 scale = Vector3.one * .8f;
			left.position += new Vector3(.2f, 0, 0);
			left.localScale = scale;
			
			right.position -= new Vector3(.2f, 0, 0);
			right.localScale = scale;
			
			timeText.transform.position += new Vector3(.12f, 0, 0);
		}
		// In tilt mode the on-screen tilt buttons are switched off, so they cannot be touched.
		if(App.Tilt){
			tiltLeftCollider.gameObject.SetActiveRecursively(false);
			tiltRightCollider.gameObject.SetActiveRecursively(false);
		}
	}
	
	void Update()
	{
		// Exponential smoothing: at 60 fps each frame closes about 1/6 of the gap to the target
		// speed.
		currentSpeed = Mathf.Lerp(currentSpeed, speed, Time.deltaTime * 10);
		
		arrow.localEulerAngles = new Vector3(0, 0, currentSpeed * 180 / maxSpeed);
		Vector3 localPosition = point.localPosition;
		// progress 0 puts the marker at x=1.89 and progress 1 at x=-1.89.
		localPosition.x = Mathf.Lerp(maxPoint, minPoint, progress);
		point.localPosition = localPosition;
		// For example, 1234.56 is shown as "1,234.6s".
		timeText.text = string.Format("{0:#,##0.0}s", time);
		
		// The list is rebuilt every frame, so it holds only touches from this frame, with at most
		// one collider per touch (the nearest hit within 20 units).
		pressedColliders.Clear();
		foreach (Touch touch in Input.touches) {
			Ray ray = guiCamera.ScreenPointToRay(touch.position);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 20)) {
				pressedColliders.Add(hit.collider);
			}
		}
	}
	
	/// <summary>
	/// True while any current touch's ray hits the brake collider; the other properties follow the
	/// same rule for their colliders.
	/// </summary>
	public bool breakPressed
	{ get { return pressedColliders.Contains(breakCollider); } }
	
	public bool accelPressed
	{ get { return pressedColliders.Contains(accelCollider); } }
	
	public bool pausePressed
	{ get { return pressedColliders.Contains(pauseCollider); } }
	
	public bool tiltRightPressed
	{ get { return pressedColliders.Contains(tiltRightCollider); } }
	
	public bool tiltLeftPressed
	{ get { return  pressedColliders.Contains(tiltLeftCollider); } }
}
