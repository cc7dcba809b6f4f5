using UnityEngine;

public class Rotate : MonoBehaviour {

	void Start () {
		useGUILayout = false;
	}
	
	void Update() {
		// Scaling by deltaTime keeps the spin rate independent of frame rate: one turn a second,
		// in the radians that RotateAroundLocal takes.
		transform.RotateAroundLocal(Vector3.right,Time.deltaTime*360*Mathf.Deg2Rad);
	}

}
