/*
 * Builds scene contents in code when the engine loads a level, after the old scene's root objects
 * are gone. Make creates a named object, optionally under a parent, at a world position; Box and
 * Body put a sized box collider, or a rigidbody with a sphere collider, on such an object. Menu
 * wires one menu object to blank textures and clips. Level creates the camera, a HUD placed far
 * below the track with its own orthographic camera, the bike and rider under one root, a straight
 * track with its gates and board, and one instance of each prop.
 */
using UnityEngine;

/// <summary>
/// What the scene files would hold, built in code: the menu (scene 0) and the one level layout
/// (scenes 1 to 61), with the least that each script's lookups need. Art is blank placeholders.
/// </summary>
public static class Scenes
{
	static GameObject Make(string name, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the position, and the parent setter keeps the world position,
		// so every position passed in is a world position: Hips at (0, 1.25, -0.2) is there in the
		// world, not offset by Rider or Bike.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	static AudioClip[] Clips(string name) { return new[] { new AudioClip { name = name } }; }

	static BoxCollider Box(string name, GameObject parent, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = Make(name, parent, position);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Rigidbody Body(string name, GameObject parent, Vector3 position, float radius)
	{
		Rigidbody body = Make(name, parent, position).AddComponent<Rigidbody>();
		body.gameObject.AddComponent<SphereCollider>().radius = radius;
		return body;
	}

	public static void Menu()
	{
		MenuController menu = new GameObject("Menu").AddComponent<MenuController>();
		menu.textureLogo = new Texture { name = "logo" };
		menu.textureLock = new Texture { name = "lock" };
		menu.audioTap = new AudioClip { name = "tap" };
		menu.music = new AudioClip { name = "menu music" };
	}

	public static void Level()
	{
		Camera cam = Make("Main Camera", null, new Vector3(12, 6, -5)).AddComponent<Camera>();
		cam.farClipPlane = 300;
		cam.gameObject.AddComponent<Operator>();
		Camera.mainCamera = cam;

		// HUD, far below the track: an orthographic camera looking at its controls.
		GameObject hud = Make("HUD", null, new Vector3(0, -1000, 0));
		GuiIndicators ind = hud.AddComponent<GuiIndicators>();
		// The GUI camera sits 10 units in front of the HUD with no rotation, looking along +z at
		// controls on z = 0; Program's touch command turns control positions into pixels through
		// this camera's position, rotation and orthographic size.
		ind.guiCamera = Make("GUI Camera", hud, new Vector3(0, -1000, -10)).AddComponent<Camera>();
		ind.guiCamera.orthographic = true;
		ind.arrow = Make("Arrow", hud, new Vector3(0, -1003, 0)).transform;
		ind.point = Make("Point", hud, new Vector3(0, -996, 0)).transform;
		ind.timeText = Make("Time", hud, new Vector3(0, -995.5f, 0)).AddComponent<TextMesh>();
		GameObject left = Make("Left", hud, new Vector3(-6, -1000, 0)), right = Make("Right", hud, new Vector3(6, -1000, 0));
		ind.left = left.transform;
		ind.right = right.transform;
		// Each lean box is a child of its side marker at that marker's own position, so marker and
		// 2 by 2 collider coincide.
		ind.tiltLeftCollider = Box("Lean left", left, new Vector3(-6, -1000, 0), new Vector3(2, 2, 1), false);
		ind.tiltRightCollider = Box("Lean right", right, new Vector3(6, -1000, 0), new Vector3(2, 2, 1), false);
		// Break and Accel take the lower corners, 5 to each side and 3.5 below the centre; the
		// smaller Pause box sits upper right.
		ind.breakCollider = Box("Break", hud, new Vector3(-5, -1003.5f, 0), new Vector3(2, 2, 1), false);
		ind.accelCollider = Box("Accel", hud, new Vector3(5, -1003.5f, 0), new Vector3(2, 2, 1), false);
		ind.pauseCollider = Box("Pause", hud, new Vector3(6.5f, -996, 0), new Vector3(1.5f, 1.5f, 1), false);

		// All bike and rider objects are built under this root, which stays at the origin and
		// carries the Controller.
		Controller controller = new GameObject("Rider and bike").AddComponent<Controller>();
		controller.audioFail = Clips("fail");
		controller.audioFinish = new AudioClip { name = "finish" };
		controller.indicators = ind;
		GameObject root = controller.gameObject;

		// The bike, kept to its y-z plane; the forks point up so their glue force pulls down.
		GameObject bikeObject = Make("Bike", root, new Vector3(0, 0.65f, 0));
		Rigidbody bikeBody = bikeObject.AddComponent<Rigidbody>();
		// The bike moves only in y and z and turns only about x.
		bikeBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		bikeObject.AddComponent<AudioSource>();
		Bike bike = bikeObject.AddComponent<Bike>();
		bike.gas = Make("Gas", bikeObject, new Vector3(0, 0.9f, -0.8f)).AddComponent<ParticleEmitter>();
		bike.tireMaterial = new PhysicMaterial { name = "tire" };
		bike.audioHits = Clips("bike hit");
		Fork[] forks = new Fork[2];
		for (int i = 0; i < 2; i++) {
			GameObject fork = Make(i == 0 ? "Rear fork" : "Front fork", bikeObject, new Vector3(0, 0.45f, i == 0 ? -0.7f : 0.7f));
			// LookRotation(up, back) points the fork's local z axis world up and its local y axis
			// world back, leaving local x as world x: traced, r = Cross(back, up) = (1, 0, 0) and
			// u = Cross(up, r) = (0, 0, -1).
			fork.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.back);
			fork.AddComponent<Rigidbody>();
			forks[i] = fork.AddComponent<Fork>();
			forks[i].dust = Make("Dust", fork, fork.transform.position).AddComponent<ParticleEmitter>();
			// The tire centre is 0.35 up with radius 0.35, so its sphere just touches the track at
			// y = 0; its z copies the fork's, 0.7 behind or ahead.
			forks[i].tire = Make("Tire", fork, new Vector3(0, 0.35f, fork.transform.position.z)).transform;
			forks[i].tire.gameObject.AddComponent<SphereCollider>().radius = 0.35f;
		}
		bike.rearFork = forks[0];
		bike.frontFork = forks[1];
		Make("Shadow", bikeObject, new Vector3(0, 2, 0)).AddComponent<FollowProjector>().target = bikeObject.transform;

		// The rider: bone bodies with sphere colliders, the head among them; the legs carry the hinges.
		GameObject riderObject = Make("Rider", bikeObject, new Vector3(0, 1.1f, 0));
		Rider rider = riderObject.AddComponent<Rider>();
		rider.painClips = Clips("pain");
		rider.hitClips = Clips("hit");
		// Hips is the rider's root body; Head is a full body too, so it keeps its Rigidbody and
		// collider though only its transform is stored.
		rider.root = Body("Hips", riderObject, new Vector3(0, 1.25f, -0.2f), 0.2f);
		rider.head = Body("Head", riderObject, new Vector3(0, 1.95f, 0), 0.2f).transform;
		rider.leftLeg = Body("Left leg", riderObject, new Vector3(-0.25f, 0.95f, 0), 0.15f).gameObject.AddComponent<HingeJoint>();
		rider.rightLeg = Body("Right leg", riderObject, new Vector3(0.25f, 0.95f, 0), 0.15f).gameObject.AddComponent<HingeJoint>();
		rider.lookPoint = Make("Look", riderObject, new Vector3(0, 1.95f, 3)).transform;

		// A flat track along z, the start, checkpoint and finish across it, the board past the finish.
		GameObject ground = new GameObject("Ground");
		// Six points 60 apart run the track flat at y = 0 from z = -30 to 270, so start (5),
		// checkpoint (100), finish (200) and board (215) all lie within it.
		ground.AddComponent<Line>().points = new[] { new Vector3(0, 0, -30), new Vector3(0, 0, 30), new Vector3(0, 0, 90), new Vector3(0, 0, 150), new Vector3(0, 0, 210), new Vector3(0, 0, 270) };
		ground.AddComponent<Landscape>();
		// Each gate is a trigger box 10 wide, 2 tall and 0.5 deep, centred at y = 1, so it spans
		// from the ground to 2.
		Box("Start", null, new Vector3(0, 1, 5), new Vector3(10, 2, 0.5f), true).gameObject.AddComponent<StartPoint>();
		Box("Checkpoint", null, new Vector3(0, 1, 100), new Vector3(10, 2, 0.5f), true).gameObject.AddComponent<Checkpoint>();
		Box("Finish", null, new Vector3(0, 1, 200), new Vector3(10, 2, 0.5f), true).gameObject.AddComponent<FinishPoint>();
		GameObject boardObject = Make("Board", null, new Vector3(0, 3, 215));
		boardObject.AddComponent<MeshRenderer>();
		Board board = boardObject.AddComponent<Board>();
		board.speedText = Make("Speed", boardObject, new Vector3(-2, 3, 215)).AddComponent<TextMesh>();
		board.timeText = Make("Time", boardObject, new Vector3(0, 3, 215)).AddComponent<TextMesh>();
		board.pointsText = Make("Points", boardObject, new Vector3(2, 3, 215)).AddComponent<TextMesh>();
		GameObject title = Make("Level title", null, new Vector3(0, 3, 20));
		title.AddComponent<TextMesh>();
		title.AddComponent<LevelTitle>();

		// One of each prop, beside the track.
		GameObject ramp = Make("Ramp", null, new Vector3(25, 0, 30));
		// Ramp points climb 1 in y for every 4 in z, up to 3 at z 12.
		ramp.AddComponent<Bezier>().points = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 4), new Vector3(0, 2, 8), new Vector3(0, 3, 12) };
		Ramp r = ramp.AddComponent<Ramp>();
		r.material = new Material { name = "ramp" };
		r.pylonsMaterial = new Material { name = "pylons" };
		GameObject hill = Make("Hill", null, new Vector3(-40, 0, 0));
		// Hill points rise to 4, hold it for 20, then fall back to 0 at 60.
		hill.AddComponent<Bezier>().points = new[] { new Vector3(0, 0, 0), new Vector3(0, 2, 10), new Vector3(0, 4, 20), new Vector3(0, 4, 30), new Vector3(0, 4, 40), new Vector3(0, 2, 50), new Vector3(0, 0, 60) };
		hill.AddComponent<BezierLandscape>();
		GameObject moving = Make("Moving", null, new Vector3(20, 2, 60));
		moving.AddComponent<MeshRenderer>();
		moving.AddComponent<Moving>();
		Make("Windmill", null, new Vector3(-20, 2, 40)).AddComponent<Rotate>();
		Body("Sleeping rock", null, new Vector3(20, 4, 80), 0.5f).gameObject.AddComponent<RigidbodySleep>();
		GameObject rock = Make("Falling rock", null, new Vector3(3, 6, 150));
		rock.AddComponent<Rigidbody>();
		rock.AddComponent<BoxCollider>();
		// The switch is a child of the falling rock but placed by world position at z 140: a
		// 10-wide trigger across the track, 10 units before the rock at z 150.
		Box("Rock switch", rock, new Vector3(0, 1.5f, 140), new Vector3(10, 2, 1), true).gameObject.AddComponent<RigidbodySwitcher>();
		Rigidbody loose = Body("Loose rock", null, new Vector3(-10, 0.5f, 30), 0.5f);
		loose.gameObject.AddComponent<MeshRenderer>();
		loose.gameObject.AddComponent<RigidbodyVisible>();
		Make("Land point", null, new Vector3(0, 0, 60)).AddComponent<LandPoint>();
	}
}
