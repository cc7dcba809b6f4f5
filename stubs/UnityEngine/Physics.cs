// Stand-in for the Unity engine's physics and rendering parts: Rigidbody, colliders, joints, meshes,
// renderers and cameras. Not a physics engine: one plain step a frame (gravity, drag, velocity),
// colliders tested as world axis-aligned boxes, push-out from static and kinematic colliders, trigger
// and collision messages, raycasts, and visibility as "in front of the main camera".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Acceleration }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		Vector3 _velocity, _angularVelocity;
		internal bool sleeping;
		public Vector3 inertiaTensor = Vector3.one;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		/// <summary>The topmost body above this one (or itself): a body under another is carried by it.</summary>
		internal Rigidbody top {
			get {
				Rigidbody r = this;
				for (Transform t = transform.parent; t != null; t = t.parent) {
					Rigidbody b = t.GetComponent<Rigidbody>();
					if (b && !b.dying) r = b;
				}
				return r;
			}
		}

		public Vector3 velocity {
			// Unlike Unity, where each Rigidbody moves on its own, a body under another one reads
			// and writes the topmost body's velocity.
			get { Rigidbody t = top; return t == this ? _velocity : t.velocity; }
			set { Rigidbody t = top; if (t != this) { t.velocity = value; return; } _velocity = Freeze(value, 2); sleeping = false; }
		}

		public Vector3 angularVelocity {
			get { Rigidbody t = top; return t == this ? _angularVelocity : t.angularVelocity; }
			set { Rigidbody t = top; if (t != this) { t.angularVelocity = value; return; } _angularVelocity = Freeze(value, 16); sleeping = false; }
		}

		/// <summary>Zeroes the frozen axes of a move (shift 2) or a turn (shift 16).</summary>
		internal Vector3 Freeze(Vector3 v, int shift)
		{
			int c = (int)constraints / shift;
			return new Vector3((c & 1) != 0 ? 0 : v.x, (c & 2) != 0 ? 0 : v.y, (c & 4) != 0 ? 0 : v.z);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Rigidbody t = top;
			t._velocity = t.Freeze(t._velocity + force * Time.deltaTime, 2);
			t.sleeping = false;
		}

		/// <summary>
		/// The position is ignored, so unlike Unity an off-center force adds no torque.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Rigidbody t = top;
			t._angularVelocity = t.Freeze(t._angularVelocity + torque * Time.deltaTime, 16);
			t.sleeping = false;
		}

		public void Sleep() { Rigidbody t = top; t._velocity = t._angularVelocity = Vector3.zero; t.sleeping = true; }
		public void WakeUp() { top.sleeping = false; }
		public bool IsSleeping() { return top.sleeping; }

		/// <summary>Gravity, drag and angular drag, then a move by velocity and angular velocity.</summary>
		internal void Integrate(float dt)
		{
			// Gravity always applies; there is no useGravity switch as in Unity.
			_velocity = Freeze((_velocity + Physics.gravity * dt) * Mathf.Clamp(1 - drag * dt, 0, 1), 2);
			_angularVelocity = Freeze(_angularVelocity * Mathf.Clamp(1 - angularDrag * dt, 0, 1), 16);
			transform.position += _velocity * dt;
			float angle = _angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, _angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		/// <summary>The body this collider belongs to: the nearest one on its object or above.</summary>
		internal Rigidbody body {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody b = t.GetComponent<Rigidbody>();
					if (b && !b.dying) return b;
				}
				return null;
			}
		}

		internal virtual Bounds? Box() { return null; }

		/// <summary>The world box around a local box given by its center and half size.</summary>
		internal Bounds Around(Vector3 center, Vector3 half)
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
			return Bounds.Of(corners);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Bounds? Box()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds { min = transform.position - Vector3.one * r, max = transform.position + Vector3.one * r };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds? Box() { return Around(center, size / 2); }
	}

	public class MeshCollider : Collider
	{
		public bool smoothSphereCollisions;
		internal override Bounds? Box()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			if (!f || f.mesh.vertices.Length == 0) return null;
			Bounds b = f.mesh.bounds;
			return Around(b.center, (b.max - b.min) / 2);
		}
	}

	public struct JointSpring { public float spring, targetPosition; }

	public class HingeJoint : Component { public JointSpring spring; }

	public class PhysicMaterial : Object { public float staticFriction, dynamicFriction; }

	public struct ContactPoint { public Vector3 point, normal; }

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Vector3 impactForceSum;
	}

	public struct RaycastHit { public Collider collider; public Vector3 point; public float distance; }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float contactOffset = 0.01f;
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		internal static void Reset() { touching.Clear(); }

		static List<Collider> Colliders()
		{
			return Engine.Components(Engine.objects).OfType<Collider>().Where(c => !c.dying && !c.gameObject.dying).ToList();
		}

		/// <summary>One step: move the awake top bodies, then test every pair of colliders of different trees.</summary>
		internal static void Step()
		{
			List<Rigidbody> moved = Engine.Components(Engine.objects).OfType<Rigidbody>()
				.Where(b => !b.dying && b.top == b && !b.isKinematic && !b.sleeping).ToList();
			foreach (Rigidbody b in moved) b.Integrate(Time.deltaTime);
			List<Collider> list = Colliders();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < list.Count; i++) {
				for (int j = i + 1; j < list.Count; j++) {
					Collider a = list[i], b = list[j];
					if (a.dying || b.dying || a.gameObject.dying || b.gameObject.dying) continue;
					Rigidbody ra = a.body, rb = b.body;
					if (ra) ra = ra.top;
					if (rb) rb = rb.top;
					if (ra == rb) continue;
					Bounds? ba = a.Box(), bb = b.Box();
					// Colliders meet here when their world axis-aligned boxes overlap, not their
					// true shapes as in Unity; a sphere counts as its enclosing cube.
					if (ba == null || bb == null || !Overlap(ba.Value, bb.Value)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					bool was = touching.Contains(pair);
					// Only OnTriggerEnter is sent; unlike Unity there is no OnTriggerStay or
					// OnTriggerExit.
					if (a.isTrigger || b.isTrigger) {
						if (was) continue;
						if (a.isTrigger) Engine.Send(a.gameObject, "OnTriggerEnter", b);
						if (b.isTrigger) Engine.Send(b.gameObject, "OnTriggerEnter", a);
						continue;
					}
					Contact(a, b, ra, rb, ba.Value, bb.Value, was ? "OnCollisionStay" : "OnCollisionEnter");
				}
			}
			foreach (Tuple<Collider, Collider> pair in touching) {
				Collider a = pair.Item1, b = pair.Item2;
				if (now.Contains(pair) || a.isTrigger || b.isTrigger || !a || !b || a.dying || b.dying) continue;
				Notify(a, new Collision { gameObject = b.gameObject }, "OnCollisionExit");
				Notify(b, new Collision { gameObject = a.gameObject }, "OnCollisionExit");
			}
			touching = now;
			foreach (Rigidbody b in moved)
				if (!b.isKinematic && b.velocity.sqrMagnitude < 1e-4f && b.angularVelocity.sqrMagnitude < 1e-4f) b.sleeping = true;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x + contactOffset && b.min.x < a.max.x + contactOffset
				&& a.min.y < b.max.y + contactOffset && b.min.y < a.max.y + contactOffset
				&& a.min.z < b.max.z + contactOffset && b.min.z < a.max.z + contactOffset;
		}

		static void Contact(Collider a, Collider b, Rigidbody ra, Rigidbody rb, Bounds A, Bounds B, string message)
		{
			Vector3 lo = new Vector3(Math.Max(A.min.x, B.min.x), Math.Max(A.min.y, B.min.y), Math.Max(A.min.z, B.min.z));
			Vector3 hi = new Vector3(Math.Min(A.max.x, B.max.x), Math.Min(A.max.y, B.max.y), Math.Min(A.max.z, B.max.z));
			// How far a must move up (or down) each axis to come free; the least of them gives the normal toward a.
			Vector3 up = B.max - A.min, down = A.max - B.min;
			Vector3 depth = new Vector3(Math.Min(up.x, down.x), Math.Min(up.y, down.y), Math.Min(up.z, down.z));
			Vector3 n = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(up.x <= down.x ? 1 : -1, 0, 0)
				: depth.y <= depth.z ? new Vector3(0, up.y <= down.y ? 1 : -1, 0)
				: new Vector3(0, 0, up.z <= down.z ? 1 : -1);
			float d = Math.Max(0, Math.Min(depth.x, Math.Min(depth.y, depth.z)));
			Vector3 point = (lo + hi) / 2;
			Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rb ? rb.velocity : Vector3.zero;
			if (message == "OnCollisionEnter") { if (ra) ra.WakeUp(); if (rb) rb.WakeUp(); }
			Push(ra, rb, n, d);
			Push(rb, ra, -n, d);
			Notify(a, new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point, normal = n } }, impactForceSum = va - vb }, message);
			Notify(b, new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = point, normal = -n } }, impactForceSum = vb - va }, message);
		}

		/// <summary>A dynamic body against a static or kinematic collider moves out and loses its velocity into it.</summary>
		static void Push(Rigidbody r, Rigidbody other, Vector3 n, float depth)
		{
			// Two dynamic bodies are never pushed apart and pass through each other, unlike Unity.
			if (!r || r.isKinematic || (other && !other.isKinematic)) return;
			r.transform.position += r.Freeze(n * depth, 2);
			Vector3 v = r.velocity;
			float into = Vector3.Dot(v, n);
			if (into < 0) r.velocity = v - n * into;
		}

		static void Notify(Collider c, Collision collision, string message)
		{
			Engine.Send(c.gameObject, message, collision);
			Rigidbody body = c.body;
			if (body && body.gameObject != c.gameObject) Engine.Send(body.gameObject, message, collision);
		}

		/// <summary>The nearest collider whose box the ray enters within distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders()) {
				Bounds? box = c.Box();
				if (box == null) continue;
				// Because near starts at 0, a ray starting inside a box hits it at distance 0,
				// whereas Unity does not report colliders the ray starts inside.
				float near = 0, far = distance;
				Vector3 min = box.Value.min, max = box.Value.max;
				for (int k = 0; k < 3 && near <= far; k++) {
					float o = k == 0 ? ray.origin.x : k == 1 ? ray.origin.y : ray.origin.z;
					float d = k == 0 ? ray.direction.x : k == 1 ? ray.direction.y : ray.direction.z;
					float lo = k == 0 ? min.x : k == 1 ? min.y : min.z, hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
					if (Math.Abs(d) < 1e-7f) { if (o < lo || o > hi) near = far + 1; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near > far || (found && near >= hit.distance)) continue;
				hit = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
				found = true;
			}
			return found;
		}
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		public Vector2[] uv;
		public int[] triangles = new int[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return _vertices; } set { _vertices = value; RecalculateBounds(); } }
		public void Clear() { _vertices = new Vector3[0]; uv = null; triangles = new int[0]; bounds = new Bounds(); }
		public void RecalculateBounds() { bounds = _vertices.Length == 0 ? new Bounds() : Bounds.Of(_vertices); }
		/// <summary>
		/// Empty here; Unity computes normals from the triangles.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;
		/// <summary>Made on first use.</summary>
		public Mesh mesh { get { if (_mesh == null) _mesh = new Mesh { name = gameObject.name }; return _mesh; } }
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
		internal bool visible;

		/// <summary>Sends OnBecameVisible / OnBecameInvisible as an object enters or leaves the main camera's view.</summary>
		internal static void CheckVisibility()
		{
			Camera cam = Camera.mainCamera;
			foreach (Renderer r in Engine.Components(Engine.objects).OfType<Renderer>().ToList()) {
				bool v = false;
				if (cam && cam.gameObject.active) {
					float depth = Vector3.Dot(r.transform.position - cam.transform.position, cam.transform.forward);
					// Only depth along the camera's forward axis counts, not its field of view as
					// in Unity's frustum test.
					v = depth > 0 && depth <= cam.farClipPlane;
				}
				if (v == r.visible || r.dying) continue;
				r.visible = v;
				Engine.Send(r.gameObject, v ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		/// <summary>The scene's main camera, marked by the host.</summary>
		public static Camera mainCamera;
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, farClipPlane = 1000;

		/// <summary>
		/// Orthographic: along the camera's forward axis from the matching point of its view;
		/// perspective: from its position through that point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float x = position.x / Screen.width * 2 - 1, y = position.y / Screen.height * 2 - 1;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize), t.forward);
			float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Ray(t.position, t.forward + t.right * (x * h * aspect) + t.up * (y * h));
		}
	}
}
