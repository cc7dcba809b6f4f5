/*
 * Each LateUpdate eases the main camera toward point and its aim toward look, both damped over
 * smoothTime; set those fields to steer it.
 */
using UnityEngine;

public class Operator : MonoBehaviour {
	public Transform target;
	public Vector3 look;
	public Vector3 point;

	public float smoothTime;

	private Transform cameraTransform;
	private Vector3 pointSpeed;
	private Vector3 currentLook;
	private Vector3 lookSpeed;

	void Start() {
		useGUILayout = false;
		cameraTransform = Camera.mainCamera.transform;
	}
	
	void LateUpdate () {
		cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, point, ref pointSpeed, smoothTime);
		
		// The look point is smoothed on its own, so the aim can lag behind the position.
		currentLook = Vector3.SmoothDamp(currentLook,look,ref lookSpeed,smoothTime);
		cameraTransform.rotation = Quaternion.LookRotation(currentLook-cameraTransform.position);
	}
	
}
