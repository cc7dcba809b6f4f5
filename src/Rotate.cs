using UnityEngine;

public class Rotate : MonoBehaviour {

	void Start () {
		useGUILayout = false;
	}
	
	void Update() {
		// Scaling by deltaTime keeps the spin rate independent of frame rate.
		transform.RotateAroundLocal(Vector3.right,Time.deltaTime*360);
	}

}
