using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
	static Vector3[] Path(int n, float length) { return Enumerable.Range(0, n).Select(i => new Vector3(0, 0, i * length / (n - 1))).ToArray(); }

	[Fact]
	public void LandscapeBezierLandscapeAndRampBuildTheirMeshesAndColliders()
	{
		Engine.Reset();
		GameObject flat = new GameObject("flat");
		flat.AddComponent<Line>().points = Path(4, 60);
		flat.AddComponent<Landscape>();
		GameObject hill = new GameObject("hill");
		hill.AddComponent<Bezier>().points = new[] { new Vector3(0, 0, 0), new Vector3(0, 3, 10), new Vector3(0, 3, 20), new Vector3(0, 0, 30) };
		hill.AddComponent<BezierLandscape>();
		GameObject ramp = new GameObject("ramp");
		ramp.AddComponent<Bezier>().points = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 4), new Vector3(0, 2, 8), new Vector3(0, 3, 12) };
		ramp.AddComponent<Ramp>().pylonsMaterial = new Material();
		Engine.Step(0.02f);

		// Landscape: 4 verts and 18 indices a span on the ground, two wall meshes, one collider, ground layer.
		Mesh ground = flat.GetComponent<MeshFilter>().mesh;
		Assert.Equal(ground.vertices.Length / 4 - 1, ground.triangles.Length / 18);
		Assert.Equal(2, flat.transform.GetComponentsInChildren<MeshFilter>().Length - 1);
		Assert.NotNull(flat.GetComponent<MeshCollider>());
		Assert.Equal(10, flat.layer);

		// BezierLandscape: one collider mesh per segment, 4 verts a point and 18 indices a span.
		MeshCollider[] segments = hill.transform.GetComponentsInChildren<MeshCollider>();
		Assert.Single(segments);
		Mesh seg = segments[0].GetComponent<MeshFilter>().mesh;
		Assert.Equal((seg.vertices.Length / 4 - 1) * 18, seg.triangles.Length);
		Assert.Null(segments[0].GetComponent<MeshRenderer>());

		// Ramp: a box section of 4 verts a point and 24 indices a span, colliders, and pylons of 12 verts and 42 indices.
		Mesh body = ramp.GetComponent<MeshFilter>().mesh;
		Assert.Equal((body.vertices.Length / 4 - 1) * 24, body.triangles.Length);
		Assert.NotEmpty(ramp.transform.GetComponentsInChildren<MeshCollider>());
		Mesh pylons = ramp.transform.GetComponentsInChildren<MeshRenderer>().Single(r => r.material != null).GetComponent<MeshFilter>().mesh;
		Assert.Equal(pylons.vertices.Length / 12 * 42, pylons.triangles.Length);
		Assert.True(pylons.vertices.Length >= 24);
		// Each pylon triangle lies in a face of its prism: the level top or an upright side.
		for (int t = 0; t < pylons.triangles.Length; t += 3) {
			Vector3 a = pylons.vertices[pylons.triangles[t]];
			Vector3 n = Vector3.Cross(pylons.vertices[pylons.triangles[t + 1]] - a, pylons.vertices[pylons.triangles[t + 2]] - a).normalized;
			Assert.True(System.Math.Abs(n.y) < 0.001f || System.Math.Abs(n.y) > 0.999f);
		}

		Assert.Null(flat.GetComponent<Line>());
		Assert.Null(hill.GetComponent<Bezier>());
		Assert.Null(ramp.GetComponent<Bezier>());
	}

	[Fact]
	public void FillAndCleanSpreadThePointsEvenlyToTheLastOne()
	{
		Engine.Reset();
		GameObject go = new GameObject("path");
		Line line = go.AddComponent<Line>();
		Bezier bezier = go.AddComponent<Bezier>();
		line.points = new[] { new Vector3(1, 2, 0), new Vector3(5, 0, 1), new Vector3(0, 0, 2), new Vector3(0, 0, 9), new Vector3(0, 0, 10) };
		bezier.points = (Vector3[])line.points.Clone();
		line.Fill();
		bezier.Clean();
		float[] expected = { 0, 2.5f, 5, 7.5f, 10 };
		Assert.Equal(expected, line.points.Select(p => p.z).ToArray());
		Assert.Equal(expected, bezier.points.Select(p => p.z).ToArray());
		Assert.All(bezier.points, p => Assert.Equal(new Vector3(1, 2, 0).ToString(), new Vector3(p.x, p.y, 0).ToString()));
	}
}
