/*
 * Builds a static landscape around a path sampled from the sibling Bezier component. Start builds
 * the rendered ground and two wall strips, then one collider mesh per segment, and only then
 * removes the Bezier component. Each sampled point becomes a column of four vertices across the
 * path, and consecutive columns are stitched into quads, so the ground, wall and collider builders
 * share one index layout. Every generated Mesh goes into the destroy list so OnDisable can free
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierLandscape : MonoBehaviour {

	public Material material, verticalMaterial;
	Bezier bezier;
	public float pathWidth = 10;
	public float H = 0.5f;
	public float W = 25;
	/// <summary>
	/// Meshes taken from MeshFilter.mesh are instances that are not freed with their GameObjects,
	/// so OnDisable destroys every one listed here.
	/// </summary>
	List<Mesh> destroy = new List<Mesh>();

	// Use this for initialization
	protected void Start () {
		bezier = GetComponent<Bezier>();

		createMesh();

		createColliders();

		// Destroy is deferred to the end of the frame, so later code in this method could still
		// read bezier.
		Destroy(bezier);

		gameObject.layer = 10;
		gameObject.isStatic = true;
	}

	// Update is called once per frame
	void Update () {

	}

	void OnDisable() {
		foreach(Mesh m in destroy) {
			Destroy(m);
		}
	}

	void createColliders() {
		// Each callback receives one segment's sampled points and gets its own child GameObject
		// with a MeshCollider; no material is passed, so the helper adds no renderer and the
		// collider stays invisible.
		bezier.EachSegment(5, delegate (Vector3[] points) {

			// Same column layout as the rendered mesh: 0 outer right, 1 right path edge, 2 left
			// path edge, 3 outer left; no UVs are built here.
			Vector3[] verts = new Vector3[points.Length * 4];
			// 18 indices per gap between points, three quads of two triangles each, so a segment
			// with one point yields no triangles.
			int[] tris = new int[(points.Length-1) * 6 * 3];

			for(int i = 0; i < points.Length; i++) {
				Vector3 point = points[i];

				int vi = i * 4;
				verts[vi+1] = point + Vector3.right  * pathWidth * 0.5f;
				verts[vi+2] = point - Vector3.right * pathWidth * 0.5f;

				// Wall offsets grow with height: for a point at y 4 and pathWidth 10, vertex 1
				// sits 5 right, the outer right vertex 7 further at y 2.4, and the outer left
				// vertex 12 beyond the left edge.
				float ypos = Mathf.Abs(point.y);

				// Make walls
				Vector3 o = verts[vi+1] + Vector3.right * (5 + ypos * 0.5f);
				if(o.y > 0) o.y *= 0.6f;
				else o.y *= 0.5f;

				verts[vi + 0] = o;

				Vector3 o2 = verts[vi+2] - Vector3.right * (10 + ypos * 0.5f);
				o2.y *= H;
				verts[vi+3] = o2;
			}

			for(int i = 0; i < points.Length-1; i++) {

				int ti = i * 6 * 3;
				int vi = i * 4;

				// Ground
				tris[ti++] = vi+0;
				tris[ti++] = vi+1;
				tris[ti++] = vi+4;
				tris[ti++] = vi+1;
				tris[ti++] = vi+5;
				tris[ti++] = vi+4;

				tris[ti++] = vi+1;
				tris[ti++] = vi+2;
				tris[ti++] = vi+5;
				tris[ti++] = vi+2;
				tris[ti++] = vi+6;
				tris[ti++] = vi+5;

				tris[ti++] = vi+2;
				tris[ti++] = vi+3;
				tris[ti++] = vi+6;
				tris[ti++] = vi+3;
				tris[ti++] = vi+7;
				tris[ti++] = vi+6;
			}

			GameObject go = createMesh(verts, null, tris, null);

			MeshCollider mc = go.AddComponent<MeshCollider>();
			mc.smoothSphereCollisions = true;

			go.layer = 10;
			go.isStatic = true;
		});
	}

	void createMesh() {
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();

		Vector3[] points = bezier.GetSpline(5);

		// With n points the ground has 4n vertices and (n-1)*18 indices; each wall strip has two
		// vertices per point and six indices per gap.
		Vector3[] verts = new Vector3[points.Length * 4];
		Vector2[] uvs = new Vector2[verts.Length];
		int[] tris = new int[(points.Length-1) * 6 * 3];

		Vector3[] wallVerts = new Vector3[points.Length * 2];
		Vector2[] wallUvs = new Vector2[wallVerts.Length];
		int[] wallTris = new int[(points.Length-1) * 6];

		Vector3[] wallVerts2 = new Vector3[points.Length * 2];
		Vector2[] wallUvs2 = new Vector2[wallVerts2.Length];
		int[] wallTris2 = new int[(points.Length-1) * 6];

		GameObject temp = new GameObject("Temp");
		Transform tempx = temp.transform;

		float v = 0;

		for(int i = 0; i < points.Length; i++) {
			Vector3 point = points[i];
			Vector3 next;

			// The last point has no successor, so one unit forward is used, which keeps the
			// LookRotation direction non-zero.
			if(i < points.Length-1) {
				next = points[i+1];
			} else {
				next = points[i] + Vector3.forward;
			}

			tempx.position = point;
			tempx.rotation = Quaternion.LookRotation(next - point, Vector3.up);

			int vi = i * 4;
			verts[vi+1] = tempx.position + Vector3.right  * pathWidth * 0.5f;
			verts[vi+2] = tempx.position - Vector3.right * pathWidth * 0.5f;

			float ypos = Mathf.Abs(tempx.position.y);

			// Make walls
			Vector3 o = verts[vi+1] + Vector3.right * (5 + ypos * 0.5f);
			if(o.y > 0) o.y *= 0.6f;
			else o.y *= 0.5f;

			verts[vi + 0] = o;

			Vector3 o2 = verts[vi+2] - Vector3.right * (10 + ypos * 0.5f);
			o2.y *= H;
			verts[vi+3] = o2;

			// UV y bands run across the path, and the outer bands shift with height: at y 4,
			// vertex 0 gets -0.1 and vertex 3 gets 0.94.
			uvs[vi + 0] = new Vector2(v, 0.1f - ypos * 0.05f);
			uvs[vi + 1] = new Vector2(v, 0.2f);
			uvs[vi + 2] = new Vector2(v, 0.6f);
			uvs[vi + 3] = new Vector2(v, 0.8f + ypos * 0.035f);

			// Verts
			int wallI = i * 2;
			// This wall starts at the outer left vertex and extends W further left, sharing that
			// vertex's UV on its inner edge.
			wallVerts[wallI] = o2;
			wallVerts[wallI+1] = o2 - Vector3.right * W;

			// UVs
			wallUvs[wallI] = uvs[vi + 3];
			wallUvs[wallI + 1] = new Vector2(v, 0.4f);

			int wallI2 = i * 2;
			// The second strip drops 10 below the outer right vertex and shifts 4 right, with UV y
			// running from 1 at the top to 0.
			wallVerts2[wallI2] = o;
			wallVerts2[wallI2+1] = o + new Vector3(4, -10, 0);

			wallUvs2[wallI2] = new Vector2(v, 1);
			wallUvs2[wallI2 + 1] = new Vector2(v, 0);

			// Points 3 units apart advance v by 0.3, so UV x tiles with path length.
			v += (next -point).magnitude * 0.1f;
		}
		Destroy(temp);

		// Make triangles now
		for(int i = 0; i < points.Length-1; i++) {

			// Column i is four indices from column i+1, so quad k joins vertices vi+k, vi+k+1 with
			// vi+k+4, vi+k+5; for i 0 the first quad uses 0, 1, 4, 5.
			int ti = i * 6 * 3;
			int vi = i * 4;

			// Ground
			tris[ti++] = vi+0;
			tris[ti++] = vi+1;
			tris[ti++] = vi+4;
			tris[ti++] = vi+1;
			tris[ti++] = vi+5;
			tris[ti++] = vi+4;

			tris[ti++] = vi+1;
			tris[ti++] = vi+2;
			tris[ti++] = vi+5;
			tris[ti++] = vi+2;
			tris[ti++] = vi+6;
			tris[ti++] = vi+5;

			tris[ti++] = vi+2;
			tris[ti++] = vi+3;
			tris[ti++] = vi+6;
			tris[ti++] = vi+3;
			tris[ti++] = vi+7;
			tris[ti++] = vi+6;
		}

		for(int i = 0; i < points.Length-1; i++) {
			int ti = i * 6;
			int vi = i * 2;

			wallTris[ti++] = vi + 0;
			wallTris[ti++] = vi + 1;
			wallTris[ti++] = vi + 2;
			wallTris[ti++] = vi + 1;
			wallTris[ti++] = vi + 3;
			wallTris[ti++] = vi + 2;
		}

		for(int i = 0; i < points.Length-1; i++) {
			int ti = i * 6;
			int vi = i * 2;

			// Winding is reversed relative to wallTris, so this strip's triangles face the
			// opposite side.
			wallTris2[ti++] = vi + 0;
			wallTris2[ti++] = vi + 2;
			wallTris2[ti++] = vi + 1;
			wallTris2[ti++] = vi + 1;
			wallTris2[ti++] = vi + 2;
			wallTris2[ti++] = vi + 3;
		}

		Mesh m = mf.mesh;
		destroy.Add(m);

		m.Clear();
		m.vertices = verts;
		m.uv = uvs;
		m.triangles = tris;
		m.RecalculateBounds();
		m.RecalculateNormals();

		MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
		mr.material = material;

		// The outer wall reuses the ground material.
		createMesh(wallVerts, wallUvs, wallTris, material);
		createMesh(wallVerts2, wallUvs2, wallTris2, verticalMaterial);
	}

	/// <summary>
	/// Creates a child at the parent's origin holding one mesh; a null material leaves it without a
	/// renderer, which the collider builder relies on, and the GameObject is returned so callers
	/// can add components.
	/// </summary>
	GameObject createMesh(Vector3[] verts, Vector2[] uvs, int[] tris, Material mat) {
		GameObject go = new GameObject("Mesh");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;

		MeshFilter mf = go.AddComponent<MeshFilter>();
		Mesh m = mf.mesh;
		m.vertices = verts;
		m.uv = uvs;
		m.triangles = tris;
		m.RecalculateNormals();
		m.RecalculateBounds();
		destroy.Add(m);

		if(mat) {
			MeshRenderer mr = go.AddComponent<MeshRenderer>();
			mr.material = mat;
		}

		go.isStatic = true;

		return go;
	}
}
