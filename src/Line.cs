using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds hand-placed path points and produces a smoothed copy of them; the points array itself is
/// never changed by smoothing.
/// </summary>
public class Line : MonoBehaviour {

	public Vector3[] points = new Vector3[0];

	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	}

	protected void OnDrawGizmos() {
		if(points == null || points.Length == 0) return;

		Gizmos.color = Color.red;
		// Red guide runs along the world Z axis at x = 0, 10 units past each end of the path.
		Gizmos.DrawLine(new Vector3(0, 0, points[0].z - 10), new Vector3(0, 0, points[points.Length-1].z + 10));

		Gizmos.color = Color.yellow;
		Vector3[] p = GetSpline(1);
		for(int i = 1; i < p.Length; i++) {
			Gizmos.DrawLine(p[i-1], p[i]);
		}
	}

	public void Fill() {
		// Divides by the gap count, so the last point keeps its old Z: 5 points from z 0 to 10 end
		// at z 10.
		float dz = (points[points.Length-1].z - points[0].z) / (points.Length-1);
		for(int i = 1; i < points.Length; i++) {
			points[i] = points[i-1] + new Vector3(0, 0, dz);
		}
	}

	Vector3[] spline(Vector3[] points) {
		List<Vector3> output = new List<Vector3>();
		output.Add(points[0]);

		// Needs at least one point; with one or two points it returns the ends unchanged.
		for(int i = 1; i < points.Length-1; i++) {
			Vector3 point = points[i];
			Vector3 back = points[i-1];
			Vector3 forward = points[i+1];

			// Corners sharper than 160 degrees or with a back span longer than 8 are cut into two
			// points 30% of the way toward each neighbour.
			if(Vector3.Angle(back - point, forward - point) < 160 || (back - point).magnitude > 8) {
				output.Add(point + ((back - point) * 0.3f));
				output.Add(point + ((forward - point) * 0.3f));
			} else {
				output.Add(points[i]);
			}
		}

		output.Add(points[points.Length - 1]);
		
		return output.ToArray();
	}

	public Vector3[] GetSpline(int step) {
		Vector3[] output = points;

		// Step 0 returns the original array itself, not a copy.
		for(int i = 0; i < step; i++) {
			output = spline(output);
		}

		return output;
	}
}
