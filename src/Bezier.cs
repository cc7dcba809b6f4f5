/*
 * Evaluates a chain of cubic Bezier segments stored as one flat control-point array, where segment
 * i uses points 3i to 3i+3, so neighbouring segments share an end point. GetPylonsPoints,
 * EachSegment and GetSpline each sample every segment in steps of 0.05 in t and keep only some of
 * the samples, chosen by accumulated distance or bending. OnDrawGizmos draws the curve in the
 * editor, and Clean rewrites the control points as an even run along z.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bezier : MonoBehaviour {
	public delegate void SegmentHandler(Vector3[] points);
	
	#region Variables and Properties
	
	public Vector3[] points;
	
	#endregion	
	
	#region MonoBehaviour
	// Use this for initialization
	protected void Start () {
	}
	
	// Update is called once per frame
	protected void Update () {
	}

	#endregion
	
	/// <summary>
	/// Cubic Bernstein form: t=0 returns points[3*segment] and t=1 returns points[3*segment+3]; a
	/// segment past the end of the array throws.
	/// </summary>
	public Vector3 Evaluate(int segment, float t){
		var p = segment*3;
		var tp = 1-t;
		return 
			tp*tp*tp*points[p+0] + 
				3*t*tp*tp*points[p+1] + 
				3*t*t*tp*points[p+2] + 
				t*t*t*points[p+3];
	}
	
	public Vector3[] GetPylonsPoints(float minSegment){
		var points = new List<Vector3>();
		// The segment count follows from the array length: with 7 points, i=0 (0<4) and i=1 (3<4)
		// run, and i=2 (6<4) stops, giving 2 segments.
		for (int i = 0; i*3 < this.points.Length-3; i++) {

			var t = 0.05f;
			points.Add(Evaluate(i, 0)); // starting point
			float planeSegment = 0;
			while (t < 0.95f) {
				var b = Evaluate(i, t);
				var c = Evaluate(i, t+0.05f);

				// Only forward z travel is summed, so x/y movement is ignored and a backward z
				// step lowers the total; a sample is kept once the sum passes minSegment.
				planeSegment += c.z - b.z;
				if (planeSegment > minSegment) {
					points.Add(c);
					planeSegment = 0;
				}				
				t += 0.05f;
			}
			// The joint between two segments is added twice, as this finish point and as the next
			// segment's starting point.
			points.Add(Evaluate(i, 1)); // finish point
		}
		return points.ToArray();
	}
	
	public void EachSegment (float minSegment, SegmentHandler handler)
	{
		var points = new List<Vector3>();
		for (int i = 0; i*3 < this.points.Length-3; i++) {

			var t = 0.05f;
			points.Add(Evaluate(i, 0)); // starting point
			float angle = 0;
			float planeSegment = 0;
			while (t < 0.95f) {
				var a = Evaluate(i, t-0.05f);
				var b = Evaluate(i, t);
				var c = Evaluate(i, t+0.05f);
				
				planeSegment += (c-b).magnitude;
				// 180 minus the angle at b is the bend at b: 0 on a straight run, growing as the
				// curve turns.
				angle += 180-Vector3.Angle(a-b, c-b);
				// A sample is kept when the summed bend passes 5 degrees and the summed length
				// passes minSegment, or when the bend alone passes 10 degrees.
				if (angle > 5 && planeSegment > minSegment || angle > 10) {
					points.Add(c);
					angle = 0;
					planeSegment = 0;
				}
				t += 0.05f;
			}
			points.Add(Evaluate(i, 1)); // finish point
			// The handler gets one array per segment; clearing afterwards keeps segments from
			// carrying points into each other.
			handler.Invoke(points.ToArray());
			points.Clear();
		}

	}
	
	/// <summary>
	/// Uses the same selection as EachSegment, but joins all segments into one array.
	/// </summary>
	public Vector3[] GetSpline(float minSegment){
		var points = new List<Vector3>();
		for (int i = 0; i*3 < this.points.Length-3; i++) {
			
			var t = 0.05f;
			points.Add(Evaluate(i, 0)); // starting point
			float angle = 0;
			float planeSegment = 0;
			while (t < 0.95f) {
				var a = Evaluate(i, t-0.05f);
				var b = Evaluate(i, t);
				var c = Evaluate(i, t+0.05f);
				
				planeSegment += (c-b).magnitude;
				angle += 180-Vector3.Angle(a-b, c-b);
				if (angle > 5 && planeSegment > minSegment || angle > 10) {
					points.Add(c);
					angle = 0;
					planeSegment = 0;
				}				
				t += 0.05f;
			}
			points.Add(Evaluate(i, 1)); // finish point
		}

		return points.ToArray();
	}
	
	public void OnDrawGizmos() {
		Gizmos.color = Color.red;
		// The red line is a z-axis reference at x=y=0, reaching 10 units past the first and last
		// control points.
		Gizmos.DrawLine(new Vector3(0, 0, points[0].z-10), new Vector3(0, 0, points[points.Length-1].z+10));

		
		Gizmos.color = Color.yellow;
		for (int j = 0; j*3 < this.points.Length-3; j++) {
			float t = 0;
			for (float i = 0.05f; i < 1; i += 0.05f) {
				Gizmos.DrawLine(Evaluate(j, t), Evaluate(j, i));
				t += 0.05f;
			}
		}
	}
	
	public void Clean(){
		// Example: first z 0, last z 30 and 4 points give a step of 10 and z values 0, 10, 20, 30;
		// every point takes x and y from points[0].
		var step = (points[points.Length-1].z-points[0].z)/(points.Length-1);
		for (int i = 1; i < points.Length; i++) {
			points[i] = points[i-1]+new Vector3(0, 0, step);
		}
	}
}
