/*
 * Checks the scene props and a bike fork against the stubbed physics, on a Landscape built from a
 * Line running along z at height 0, with every step lasting 0.02 s. The first test sets the props
 * up together and steps them through four phases, checking each one as the camera and bodies
 * change; the second lets a fork settle on the ground and reads its contact.
 */
using UnityEngine;
using Xunit;

public class PhysicsTests
{
	static GameObject Ground()
	{
		GameObject ground = new GameObject("ground");
		// A straight ground line at y 0 from z -50 to z 50.
		ground.AddComponent<Line>().points = new[] { new Vector3(0, 0, -50), new Vector3(0, 0, 50) };
		ground.AddComponent<Landscape>();
		return ground;
	}

	static void Steps(int n) { for (int i = 0; i < n; i++) Engine.Step(0.02f); }

	[Fact]
	public void ScenePropsSwitchDropAndSway()
	{
		Engine.Reset();
		Ground();
		Camera cam = new GameObject("camera").AddComponent<Camera>();
		Camera.mainCamera = cam;

		// RigidbodySwitcher: frozen until a body enters its trigger, frozen again once its body sleeps.
		GameObject rock = new GameObject("rock");
		rock.transform.position = new Vector3(0, 3, 20);
		Rigidbody rockBody = rock.AddComponent<Rigidbody>();
		rock.AddComponent<BoxCollider>();
		GameObject sw = new GameObject("switch");
		sw.transform.parent = rock.transform;
		sw.transform.position = new Vector3(0, 10, 20);
		// The trigger hangs under the rock at y 10, so the ball falling from y 12 reaches it after
		// a short drop.
		sw.AddComponent<BoxCollider>().isTrigger = true;
		sw.AddComponent<RigidbodySwitcher>();
		GameObject ball = new GameObject("ball");
		ball.transform.position = new Vector3(0, 12, 20);
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();

		// RigidbodyVisible: in view now, behind the camera once it turns away.
		GameObject loose = new GameObject("loose");
		loose.transform.position = new Vector3(5, 0.5f, 10);
		loose.AddComponent<Rigidbody>();
		loose.AddComponent<MeshRenderer>();
		loose.AddComponent<RigidbodyVisible>();

		// Moving: still while out of view, swaying along its axis once seen.
		GameObject moving = new GameObject("moving");
		moving.transform.position = new Vector3(0, 2, -10);
		moving.AddComponent<MeshRenderer>();
		moving.AddComponent<Moving>();

		// RigidbodySleep floats until something wakes it; Rotate spins; FollowProjector keeps pointing down.
		GameObject asleep = new GameObject("asleep");
		asleep.transform.position = new Vector3(-5, 5, 10);
		asleep.AddComponent<Rigidbody>();
		asleep.AddComponent<RigidbodySleep>();
		Rotate spinner = new GameObject("spinner").AddComponent<Rotate>();
		FollowProjector shadow = new GameObject("shadow").AddComponent<FollowProjector>();
		shadow.transform.parent = spinner.transform;

		// Ten steps are 0.2 s.
		Steps(10);
		Assert.Equal(5f, asleep.transform.position.y);
		// About 72 degrees in 0.2 s is a spin of roughly 360 degrees a second.
		Assert.InRange(Vector3.Angle(Vector3.up, spinner.transform.up), 71, 73);
		Assert.Equal(Vector3.down.ToString(), shadow.transform.forward.ToString());
		// Moving sits at z -10, behind a camera at the origin looking along +z, so it is out of
		// view and stays still.
		Assert.Equal(new Vector3(0, 2, -10).ToString(), moving.transform.position.ToString());
		Assert.True(rockBody.isKinematic);
		// The rock stays kinematic and in place until the ball reaches the trigger.
		Assert.Equal(3f, rock.transform.position.y);

		Steps(30);
		Assert.False(rockBody.isKinematic);
		Assert.True(rock.transform.position.y < 3);

		// Turning the camera around puts loose behind it, so RigidbodyVisible drops its Rigidbody,
		// and brings moving into view, so it starts to sway along x.
		cam.transform.rotation = Quaternion.LookRotation(Vector3.back);
		Steps(10);
		Assert.NotEqual(0f, moving.transform.position.x);
		Assert.Equal(-10f, moving.transform.position.z);
		Assert.Null(loose.GetComponent<Rigidbody>());

		Steps(60);
		Assert.True(rock.transform.position.y < 1);
		Assert.True(rockBody.isKinematic);
		// Once the rock lands and sleeps it is frozen again and the switch object is destroyed.
		Assert.True(sw == null);
	}

	[Fact]
	public void ForkRestingOnLandscapeHasContactAndTangentAlongTheGround()
	{
		Engine.Reset();
		Ground();
		GameObject forkObject = new GameObject("fork");
		forkObject.transform.position = new Vector3(0, 1, 0);
		forkObject.AddComponent<Rigidbody>();
		Fork fork = forkObject.AddComponent<Fork>();
		GameObject tire = new GameObject("tire");
		tire.transform.parent = forkObject.transform;
		tire.transform.localPosition = Vector3.zero;
		tire.AddComponent<SphereCollider>().radius = 0.35f;
		fork.tire = tire.transform;

		// Fifty steps are 1 s, long enough for the fork to fall and settle.
		Steps(50);
		Assert.True(fork.contact);
		Assert.Equal(new Vector3(0, 0, -1).ToString(), fork.tangent.ToString());
		// A tire of radius 0.35 resting on y 0 keeps its center between 0.3 and 0.4.
		Assert.InRange(tire.transform.position.y, 0.3f, 0.4f);
	}
}
