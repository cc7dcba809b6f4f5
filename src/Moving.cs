/*
 * Swings the object back and forth along axis about its start position on a sine wave, running
 * Update only while a camera can see it.
 */
using UnityEngine;

public class Moving : MonoBehaviour {
	private Transform myTransform;
	private Vector3 startPos;
	public Vector3 axis = new Vector3(1,0,0);
	public float amplitude = 2;
	public float period = 4;

	void Start() {
		myTransform = transform;
		startPos = myTransform.position;
		enabled = false;
		useGUILayout = false;
	}

	void Update() {
		float v = Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI * 2 / period) * amplitude;
		myTransform.position = startPos + axis * v;
	}
	
	void OnBecameVisible() {
		print("ON VISIBLE");
		enabled = true;
	}
	
	void OnBecameInvisible() {
		enabled = false;
	}
}
