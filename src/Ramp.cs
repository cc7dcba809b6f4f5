/*
 * Builds the ramp's geometry at startup from a Bezier component on the same object: a rendered
 * tube along the sampled spline, collider pieces, and optional pylons. Each tube is a ring of four
 * vertices per spline point, width across and height thick, joined to the next ring by four side
 * faces. Start runs the builders while the Bezier still exists and then destroys it, so none of
 * them can run later. Every mesh created is recorded in destroy and released in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ramp : MonoBehaviour {
	public Material material;
	public Material pylonsMaterial;
	
	private Bezier bezier;
	public float width = 5f;
	public float height = 0.5f;
	
	/// <summary>
	/// Meshes obtained through MeshFilter.mesh are not released with their object, so each is kept
	/// here for OnDisable.
	/// </summary>
	private List<Mesh> destroy = new List<Mesh>();
	
	protected void Start () {		
		bezier = GetComponent<Bezier>();
		
		createMesh();
		createColliders();
		if (pylonsMaterial) {
			createPylons();
		}
		
		// createMesh, createColliders and createPylons all read bezier, so they must all run
		// before it is removed here.
		Destroy(bezier);
		
		// Layer 10 matches the layer given to each collider child in createColliders.
		gameObject.layer = 10;
		// A Rigidbody means the ramp may move, so it is not marked static in that case.
		if (!rigidbody) gameObject.isStatic = true;
	}
	
	void Update () {
	
	}
	
	void OnDisable() {
		foreach(Mesh m in destroy) {
			Destroy(m);
		}
	}
	
	/// <summary>
	/// For each point from GetPylonsPoints(4), builds two vertical triangular prisms, one just
	/// outside each ramp edge, from 1 above the point down to 30 below, all in one child mesh with
	/// pylonsMaterial.
	/// </summary>
	void createPylons() {
		Vector3[] pylons = bezier.GetPylonsPoints(4);
		// Twelve vertices per point: three at the top and three at the bottom for each of the two
		// prisms.
		Vector3[] verts = new Vector3[pylons.Length*12];
		Vector2[] uvs = new Vector2[verts.Length];
		// 42 indices per point: each prism has a top cap and three side quads, 7 triangles or 21
		// indices, and there are two prisms.
		int[] tris = new int[pylons.Length*(24+18)];
		for (int i = 0;i < pylons.Length;i++) {
			int indexVert = i*12;
			
			Vector3 pos = pylons[i];
			verts[indexVert++] = pos+new Vector3(width*0.5f,1,-0.3f);
			verts[indexVert++] = pos+new Vector3(width*0.5f,1,0.3f);
			verts[indexVert++] = pos+new Vector3(width*0.5f+0.3f,1,0);
			verts[indexVert++] = pos+new Vector3(width*0.5f,-30,-0.3f);
			verts[indexVert++] = pos+new Vector3(width*0.5f,-30,0.3f);
			verts[indexVert++] = pos+new Vector3(width*0.5f+0.3f,-30,0);
			
			// The left prism lists its base points in swapped z order, mirroring the right one, so
			// the shared index pattern gives both prisms the same facing.
			verts[indexVert++] = pos+new Vector3(-width*0.5f,1,0.3f);
			verts[indexVert++] = pos+new Vector3(-width*0.5f,1,-0.3f);
			verts[indexVert++] = pos+new Vector3(-width*0.5f-0.3f,1,0);
			verts[indexVert++] = pos+new Vector3(-width*0.5f,-30,0.3f);
			verts[indexVert++] = pos+new Vector3(-width*0.5f,-30,-0.3f);
			verts[indexVert++] = pos+new Vector3(-width*0.5f-0.3f,-30,0);
			
			
			// Back to this point's first vertex, so each UV lines up with the vertex just written.
			indexVert = i*12;
			
			// U goes from 0 at the top to 10 at the bottom, ten texture lengths over the 31-unit
			// height; V runs 0, 0.5, 1 around the triangle.
			uvs[indexVert++] = new Vector2(0,0);
			uvs[indexVert++] = new Vector2(0,0.5f);
			uvs[indexVert++] = new Vector2(0,1);
			uvs[indexVert++] = new Vector2(10,0);
			uvs[indexVert++] = new Vector2(10,0.5f);
			uvs[indexVert++] = new Vector2(10,1);
			
			uvs[indexVert++] = new Vector2(0,0);
			uvs[indexVert++] = new Vector2(0,0.5f);
			uvs[indexVert++] = new Vector2(0,1);
			uvs[indexVert++] = new Vector2(10,0);
			uvs[indexVert++] = new Vector2(10,0.5f);
			uvs[indexVert++] = new Vector2(10,1);
		}
		for (int i = 0;i < pylons.Length;i++) {
			int indexVert = i*12;
			// The block for point i starts at i*42; for example, i=2 writes tris[84..125] over
			// vertices 24..35.
			int indexTris = i*(24+18);
			
			// Top cap first, then the sides on edges 0-1, 1-2 and 2-0 as two triangles each; there
			// is no bottom cap.
			tris[indexTris++] = indexVert;
			tris[indexTris++] = indexVert+1;
			tris[indexTris++] = indexVert+2;
			tris[indexTris++] = indexVert;
			tris[indexTris++] = indexVert+3;
			tris[indexTris++] = indexVert+1;
			tris[indexTris++] = indexVert+1;
			tris[indexTris++] = indexVert+3;
			tris[indexTris++] = indexVert+4;
			tris[indexTris++] = indexVert+1;
			tris[indexTris++] = indexVert+4;
			tris[indexTris++] = indexVert+2;
			tris[indexTris++] = indexVert+2;
			tris[indexTris++] = indexVert+4;
			tris[indexTris++] = indexVert+5;
			tris[indexTris++] = indexVert+2;
			tris[indexTris++] = indexVert+5;
			tris[indexTris++] = indexVert;
			tris[indexTris++] = indexVert;
			tris[indexTris++] = indexVert+5;
			tris[indexTris++] = indexVert+3;
			
			// The same pattern, shifted by 6, for the mirrored prism.
			tris[indexTris++] = indexVert+6;
			tris[indexTris++] = indexVert+1+6;
			tris[indexTris++] = indexVert+2+6;
			tris[indexTris++] = indexVert+6;
			tris[indexTris++] = indexVert+3+6;
			tris[indexTris++] = indexVert+1+6;
			tris[indexTris++] = indexVert+1+6;
			tris[indexTris++] = indexVert+3+6;
			tris[indexTris++] = indexVert+4+6;
			tris[indexTris++] = indexVert+1+6;
			tris[indexTris++] = indexVert+4+6;
			tris[indexTris++] = indexVert+2+6;
			tris[indexTris++] = indexVert+2+6;
			tris[indexTris++] = indexVert+4+6;
			tris[indexTris++] = indexVert+5+6;
			tris[indexTris++] = indexVert+2+6;
			tris[indexTris++] = indexVert+5+6;
			tris[indexTris++] = indexVert+6;
			tris[indexTris++] = indexVert+6;
			tris[indexTris++] = indexVert+5+6;
			tris[indexTris++] = indexVert+3+6;
		}
		
		// The pylons go into their own child object rather than into the ramp's own MeshFilter.
		createMesh(verts,uvs,tris,pylonsMaterial);
	}
	
	/// <summary>
	/// Builds the visible ramp on this object from GetSpline(1): one four-vertex ring per sample,
	/// consecutive rings stitched into a tube, then a MeshRenderer with material. An empty spline
	/// makes the triangle array size negative and throws.
	/// </summary>
	void createMesh() {
		var filter = gameObject.AddComponent<MeshFilter>();

		var points = bezier.GetSpline(1);
		
		// Four vertices per point and 24 indices per gap; for example, 10 points give 40 vertices
		// and 9*24 = 216 indices.
		var verts = new Vector3[points.Length*4];
		var uvs = new Vector2[verts.Length];
		var tris = new int[(points.Length-1)*(6*4)];

		float offset = 0;
		
		for (int i = 0;i < points.Length;i++) {
			Vector3 point, nextPoint;
			// The last point has no successor, so world forward is used for its direction; its
			// perp is zeroed below and its UV step comes after the last use.
			if (i<points.Length-1) {
				point = points[i];
				nextPoint = points[i+1];
			} else {
				point = points[i];
				nextPoint = points[i] + Vector3.forward;
			}
			
			// Width always lies along world right, and perp is the thickness direction, at right
			// angles to both the segment and world right; for travel along +z it is world up.
			Vector3 perp = Vector3.Cross(point-nextPoint,-Vector3.right).normalized;
			// The first and last rings get zero perp, so each collapses to a flat line and the
			// tube pinches shut at both ends with no end caps.
			if (i==0 || i==points.Length-1) perp = Vector3.zero;
			
			int index = i*4;
			
			// Ring order is 0 top-right, 1 top-left, 2 bottom-left, 3 bottom-right, where top is
			// +perp and right is +world right.
			verts[index] = point + Vector3.right*width*0.5f + perp * height*0.5f;
			verts[index+1] = point - Vector3.right*width*0.5f + perp * height*0.5f;
			verts[index+2] = point - Vector3.right*width*0.5f - perp * height*0.5f;
			verts[index+3] = point + Vector3.right*width*0.5f - perp * height*0.5f;
			
			// V flips at each corner, so each of the four faces spans V from 0 to 1 across it.
			uvs[index] = new Vector2(offset,0);
			uvs[index+1] = new Vector2(offset,1);
			uvs[index+2] = new Vector2(offset,0);
			uvs[index+3] = new Vector2(offset,1);
			
			// U grows by one per 10 world units along the spline; for example, a 5-unit segment
			// adds 0.5.
			offset += (nextPoint-point).magnitude*0.1f;
		}
		
		// Each gap joins ring i (indexVert..+3) to ring i+1 (+4..+7) with its top, left, bottom
		// and right faces, two triangles each.
		for (int i = 0;i < points.Length-1;i++) {
			int index = i*(6*4);
			int indexVert = i*4;
			
			tris[index++] = indexVert;
			tris[index++] = indexVert+5;
			tris[index++] = indexVert+4;
			tris[index++] = indexVert;
			tris[index++] = indexVert+1;
			tris[index++] = indexVert+5;
			
			tris[index++] = indexVert+1;
			tris[index++] = indexVert+2;
			tris[index++] = indexVert+5;
			tris[index++] = indexVert+2;
			tris[index++] = indexVert+6;
			tris[index++] = indexVert+5;
			
			tris[index++] = indexVert+2;
			tris[index++] = indexVert+3;
			tris[index++] = indexVert+6;
			tris[index++] = indexVert+3;
			tris[index++] = indexVert+7;
			tris[index++] = indexVert+6;
			
			tris[index++] = indexVert+3;
			tris[index++] = indexVert+4;
			tris[index++] = indexVert+7;
			tris[index++] = indexVert+3;
			tris[index++] = indexVert;
			tris[index++] = indexVert+4;
		}

		// Reading filter.mesh gives this new filter its own mesh instance, which is then tracked
		// for release.
		var mesh = filter.mesh;
		destroy.Add(mesh);
		
		mesh.Clear();
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = tris;

		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
				
		var ren = gameObject.AddComponent<MeshRenderer>();
		ren.material = material;
	}
	
	/// <summary>
	/// Repeats the tube construction for each point array that EachSegment(4, ...) passes in,
	/// without UVs or a renderer, giving each one a static child with a MeshCollider on layer 10.
	/// </summary>
	void createColliders() {
		bezier.EachSegment(4, (Vector3[] points) => {
			var verts = new Vector3[points.Length*4];
			var tris = new int[(points.Length-1)*(6*4)];
			
			for (int i = 0;i < points.Length;i++) {
				Vector3 point, nextPoint;
				if (i<points.Length-1) {
					point = points[i];
					nextPoint = points[i+1];
				} else {
					point = points[i];
					nextPoint = points[i] + Vector3.forward;
				}
				
				Vector3 perp = Vector3.Cross(point-nextPoint,-Vector3.right).normalized;
				// The zeroing applies to each piece's own ends, so every collider section pinches
				// flat where it meets the next.
				if (i==0 || i==points.Length-1) perp = Vector3.zero;
				
				int index = i*4;
				
				verts[index] = point + Vector3.right*width*0.5f + perp * height*0.5f;
				verts[index+1] = point - Vector3.right*width*0.5f + perp * height*0.5f;
				verts[index+2] = point - Vector3.right*width*0.5f - perp * height*0.5f;
				verts[index+3] = point + Vector3.right*width*0.5f - perp * height*0.5f;
			}
			
			for (int i = 0;i < points.Length-1;i++) {
				int index = i*(6*4);
				int indexVert = i*4;
				
				tris[index++] = indexVert;
				tris[index++] = indexVert+5;
				tris[index++] = indexVert+4;
				tris[index++] = indexVert;
				tris[index++] = indexVert+1;
				tris[index++] = indexVert+5;
				
				tris[index++] = indexVert+1;
				tris[index++] = indexVert+2;
				tris[index++] = indexVert+5;
				tris[index++] = indexVert+2;
				tris[index++] = indexVert+6;
				tris[index++] = indexVert+5;
				
				tris[index++] = indexVert+2;
				tris[index++] = indexVert+3;
				tris[index++] = indexVert+6;
				tris[index++] = indexVert+3;
				tris[index++] = indexVert+7;
				tris[index++] = indexVert+6;
				
				tris[index++] = indexVert+3;
				tris[index++] = indexVert+4;
				tris[index++] = indexVert+7;
				tris[index++] = indexVert+3;
				tris[index++] = indexVert;
				tris[index++] = indexVert+4;
			}
			
			var go = createMesh(verts,null,tris,null);
	
			// Added after the child's mesh is filled, so the MeshCollider picks up that mesh from
			// the MeshFilter.
			go.AddComponent<MeshCollider>();
			go.isStatic = true;
			go.layer = 10;
		});
	}
	
	/// <summary>
	/// Creates a child named Mesh with an identity local transform, so its vertices land where they
	/// would in this object's own mesh. It fills that mesh, tracks it for OnDisable, adds a
	/// renderer only when mat is set, and returns the child for callers to extend.
	/// </summary>
	GameObject createMesh(Vector3[] verts, Vector2[] uvs, int[] tris, Material mat) {
		var go = new GameObject("Mesh");
		
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		
		var filter = go.AddComponent<MeshFilter>();
		var mesh = filter.mesh;
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = tris;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		destroy.Add(mesh);
		
		if (mat) {
			var ren = go.AddComponent<MeshRenderer>();
			ren.material = mat;
		}
		
		return go;
	}
}
