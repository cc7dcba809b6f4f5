/*
 * Builds a static landscape from the sibling Line component's points, smoothed by four
 * corner-cutting passes of Line.GetSpline. createMesh writes the ground onto this object and two
 * wall strips onto child objects, listing every mesh in destroy so OnDisable can free them. Start
 * then removes the Line component and adds a MeshCollider covering the ground mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class Landscape : MonoBehaviour {

	public Material material;
	public Material verticalMaterial;

	Line line;
	public float pathWidth = 10;
	public float H = 0.5f;
	List<Mesh> destroy = new List<Mesh>();

	// Use this for initialization
	protected void Start () {
		line = GetComponent<Line>();

		createMesh();

		Destroy(line);
		// Added after createMesh so the root MeshFilter already holds the ground mesh when the
		// collider is attached; the walls on child objects get no collider.
		gameObject.AddComponent<MeshCollider>();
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

	void createMesh() {
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();

		// Each pass keeps the endpoints and replaces any interior point whose corner is under 160
		// degrees, or whose back leg is longer than 8, with two points 30% of the way toward its
		// neighbours, so the point count grows.
		Vector3[] points = line.GetSpline(4);

		// Per point: 0 outer right, 1 and 2 the path edges pathWidth apart, 3 outer left; the
		// triangle loops rely on columns being four indices apart.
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

			// The last point looks one unit forward so LookRotation never gets a zero direction.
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

			uvs[vi + 0] = new Vector2(v, 0.1f - ypos * 0.05f);
			uvs[vi + 1] = new Vector2(v, 0.2f);
			uvs[vi + 2] = new Vector2(v, 0.6f);
			uvs[vi + 3] = new Vector2(v, 0.8f + ypos * 0.035f);


			// Verts
			int wallI = i * 2;
			wallVerts[wallI] = o2;
			// This wall is always 25 units wide, whatever pathWidth or H are.
			wallVerts[wallI+1] = o2 - Vector3.right * 25;

			// UVs
			wallUvs[wallI] = uvs[vi + 3];
			wallUvs[wallI + 1] = new Vector2(v, 0.4f);

			int wallI2 = i * 2;
			wallVerts2[wallI2] = o;
			wallVerts2[wallI2+1] = o + new Vector3(4, -10, 0);

			wallUvs2[wallI2] = new Vector2(v, 1);
			wallUvs2[wallI2 + 1] = new Vector2(v, 0);

			// v advances 0.1 per unit of path length, so UV x tiles along the path.
			v += (next -point).magnitude * 0.1f;
		}
		Destroy(temp);

		// Make triangles now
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

			// Reversed winding relative to wallTris, so this strip faces the opposite side.
			wallTris2[ti++] = vi + 0;
			wallTris2[ti++] = vi + 2;
			wallTris2[ti++] = vi + 1;
			wallTris2[ti++] = vi + 1;
			wallTris2[ti++] = vi + 2;
			wallTris2[ti++] = vi + 3;
		}

		// MeshFilter.mesh gives an instance that must be destroyed explicitly, hence the entry in
		// destroy.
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

		createMesh(wallVerts, wallUvs, wallTris, material);
		createMesh(wallVerts2, wallUvs2, wallTris2, verticalMaterial);
	}

	/// <summary>
	/// Every wall child always gets a MeshRenderer, even if mat is null, and no collider.
	/// </summary>
	void createMesh(Vector3[] verts, Vector2[] uvs, int[] tris, Material mat) {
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

		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		mr.material = mat;
	}
}
