/*
 * Marks its position in the editor with a small yellow cube.
 */
using UnityEngine;

public class LandPoint : MonoBehaviour {

	protected void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(transform.position, Vector3.one * 0.1f);
	}
}
