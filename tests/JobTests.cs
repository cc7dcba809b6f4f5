/*
 * Drives the whole game through Host as a player would: Host.Start boots to the main menu (or
 * restores the save string it returned earlier), Host.Ride starts a ride, Host.Run plays scripted
 * inputs such as click, press, hold, touch, tilt and wait and returns their log, and Host.Screen
 * renders the current menu as text. The tests cover menus, options, riding, finishing, crashing,
 * checkpoints and how pack levels map to scene indices.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void StartShowsTheMainMenuAndEscapeQuits()
	{
		Host.Start();
		Assert.Equal("<logo> [Play] [Scores] [Options]", Host.Screen());
		Assert.True(Screen.autorotateToLandscapeLeft && !Screen.autorotateToPortrait);
		App app = App.sharedApp;
		Host.Run("click Play", "click Pack 1", "click 1");
		// Loading a level keeps the same App instance.
		Assert.Same(app, App.sharedApp);
		// Two Escapes from a level reach the main menu (scene 0) without quitting; only a third,
		// on the main menu, quits.
		Host.Run("press Escape", "press Escape");
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(Application.quitting);
		Host.Run("press Escape");
		Assert.True(Application.quitting);
	}

	[Fact]
	public void LevelChoicePagesBackAndLoad()
	{
		Host.Start();
		Host.Run("click Play", "click Pack 2");
		Assert.StartsWith("[1] [2]", Host.Screen());
		Assert.EndsWith("[15] [>] [Back]", Host.Screen());
		Host.Run("click >");
		Assert.StartsWith("[<] [16]", Host.Screen());
		Host.Run("click >");
		// Pack 2 ends at label 31, on a third page with only a back arrow.
		Assert.Equal("[<] [30] [31] [Back]", Host.Screen());
		Host.Run("click <", "press Escape");
		Assert.Equal("<logo> [Pack 1] [Pack 2]", Host.Screen());
		Host.Run("click Pack 1", "click Back");
		Assert.Equal("<logo> [Play] [Scores] [Options]", Host.Screen());
		// An unknown label is reported in the run log as no button rather than failing the run.
		Assert.Contains("no button: 99", Host.Run("click Play", "click Pack 1", "click 99"));
		Host.Run("click 16");
		// Label 16 of Pack 1 is level 15 of pack0, which lands on scene 16.
		Assert.Equal(16, Application.loadedLevel);
		Assert.Equal("Level 16", Host.Find<LevelTitle>().GetComponent<TextMesh>().text);
	}

	[Fact]
	public void OptionsToggleAreStoredInvertedAndSurviveARestart()
	{
		string save = Host.Start();
		Host.Run("click Options", "click Music: Yes", "click Effects: Yes", "click Tilt");
		Assert.Equal("Music: [No] Effects: [No] Control: [Buttons] [Back]", Host.Screen());
		// Music shown as No is stored as 1, so the stored value is the inverse of the shown one.
		Assert.Equal(1, PlayerPrefs2.GetInt("music"));
		// With effects off, leaving the options plays no sound.
		Assert.DoesNotContain("sound:", Host.Run("click Back"));

		// Host.Start with no save starts from fresh preferences, so the defaults show; passing the
		// earlier save restores the toggled ones.
		Host.Start();
		Host.Run("click Options");
		Assert.Equal("Music: [Yes] Effects: [Yes] Control: [Tilt] [Back]", Host.Screen());
		Host.Start(save);
		Host.Run("click Options");
		Assert.Equal("Music: [No] Effects: [No] Control: [Buttons] [Back]", Host.Screen());

		// Effects off also silences the engine; with buttons, the lean controls stay on screen and steer.
		Host.Run("click Back", "click Play", "click Pack 1", "click 1", "hold UpArrow 0.5");
		Assert.Equal(0, Host.Find<Bike>().audio.volume);
		Host.Run("touch left 0.2");
		Assert.Equal(1, Host.Find<Rider>().turn);
	}

	[Fact]
	public void TiltSteersAndHidesTheLeanControls()
	{
		Host.Ride();
		Host.Run("touch left 0.2");
		// Tilt is the default control, so touching the lean control has no effect.
		Assert.Equal(0, Host.Find<Rider>().turn);
		Host.Run("tilt 0.125 0.2");
		// A tilt of 0.125 gives a turn of 0.5, four times the tilt; -1 would give -4 but stops at
		// -1.
		Assert.Equal(0.5f, Host.Find<Rider>().turn);
		Host.Run("tilt -1 0.1");
		Assert.Equal(-1, Host.Find<Rider>().turn);
	}

	[Fact]
	public void RidingDrivesTheBikeWheelsRiderAndCamera()
	{
		Host.Ride();
		Bike bike = Host.Find<Bike>();
		Rider rider = Host.Find<Rider>();
		Quaternion tire = bike.rearFork.tire.localRotation;
		Host.Run("hold UpArrow 1");
		float z = bike.transform.position.z;
		Assert.True(z > 5 && bike.speed > 10);
		Assert.NotEqual(tire, bike.rearFork.tire.localRotation);
		Assert.Equal(45, bike.gas.minEmission);
		// Gas gives the exhaust 45 emission and raises the engine pitch; the camera follows within
		// 10 units behind.
		Assert.True(bike.audio.pitch > 0.15f);
		Assert.True(Camera.mainCamera.transform.position.z > z - 10);
		Assert.True(bike.rearFork.contact && bike.frontFork.contact && bike.rearFork.dust.emit);

		float speed = bike.speed;
		Host.Run("hold joystick_button_0 0.5");
		// Half a second of braking more than halves the speed and sets friction to 1.
		Assert.True(bike.speed < speed / 2);
		Assert.True(bike.tireMaterial.staticFriction == 1 && bike.rearFork.breaking);
		Host.Run("touch accel 0.5");
		Assert.True(bike.speed > speed / 2);
		Host.Run("touch break 0.5", "hold joystick_button_3 0.5");
		Assert.True(bike.speed > speed / 2);

		Host.Run("hold LeftArrow 0.1");
		// Leaning left sets the right leg to its minimum angle and lifts the bike's nose.
		Assert.Equal(Rider.minAngle, rider.rightLeg.spring.targetPosition);
		Assert.True(bike.transform.forward.y > 0.01f);
		Host.Run("hold RightArrow 0.1");
		Assert.Equal(Rider.maxAngle, rider.leftLeg.spring.targetPosition);
	}

	[Fact]
	public void ARideToTheFinishTimesSavesSubmitsAndOffersNext()
	{
		Host.Ride();
		GuiIndicators hud = Host.Find<GuiIndicators>();
		Board board = Host.Find<Board>();
		string ride = Host.Run("hold UpArrow 2");
		Assert.Contains("hud: time", ride);
		Assert.True(hud.time > 1 && hud.progress < 0.9f);
		Assert.InRange(float.Parse(hud.timeText.text.TrimEnd('s'), System.Globalization.CultureInfo.InvariantCulture), hud.time - 0.1f, hud.time);
		// Points shown on the board are 180 minus the elapsed time, formatted with thousands
		// separators.
		Assert.Equal(string.Format("{0:#,##0}", 180 - hud.time), board.pointsText.text);
		Assert.NotEqual("0", board.speedText.text);

		string finish = Host.Run("hold UpArrow 4");
		Assert.Contains("Finish", finish);
		Assert.Contains("sound: finish", finish);
		Assert.Equal("[Scores] [Replay] [Next]", Host.Screen());
		Assert.Equal("752667", OpenFeintFacade.submitted[0].Key);
		Assert.Equal("693616", OpenFeintFacade.submitted[1].Key);
		double points = (double)((System.Collections.ArrayList)MiniJSON.JsonDecode(PlayerPrefs2.GetString("points2")))[3];
		// The saved points at index 3 equal 180 minus the submitted time, to whole units.
		Assert.Equal(180 - OpenFeintFacade.submitted[0].Value, points, 0);
		Assert.Contains("online: leaderboard 752667", Host.Run("click Scores"));

		Host.Run("click Next");
		// Next from level 3 of pack0 loads scene 4.
		Assert.Equal(4, Application.loadedLevel);
		Assert.Contains("Finish", Host.Run("wait 0.5", "hold UpArrow 6"));
		Host.Run("press Escape");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void ABoneHittingTheGroundCrashesTheRider()
	{
		Host.Ride();
		Rider rider = Host.Find<Rider>();
		Bike bike = Host.Find<Bike>();
		string crash = Host.Run("hold LeftArrow 1.5");
		Assert.Contains("sound: fail", crash);
		Assert.True(rider == null);
		// rider compares equal to null as a destroyed component does, yet the reference still
		// reaches its transform, now without a parent.
		Assert.Null(rider.transform.parent);
		Assert.Empty(rider.GetComponentsInChildren<HingeJoint>());
		Assert.Equal((RigidbodyConstraints)0, bike.rigidbody.constraints);
		Assert.Null(Host.Find<GuiIndicators>());
		Assert.Equal("[Exit] [Restart]", Host.Screen());
		Host.Run("press Escape");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void CheckRestartsFromTheCheckpointAndRestartClearsIt()
	{
		Host.Ride();
		Host.Run("hold UpArrow 3.5", "touch pause 0.1");
		Checkpoint.Info info = App.sharedApp.checkpoint;
		Assert.Equal(3, info.level);
		// After 3.5 s the checkpoint on level 3 sits about 100 units along z.
		Assert.InRange(info.position.z, 99, 102);
		Assert.Equal("[Exit] [Check] [Restart]", Host.Screen());

		Host.Run("click Check");
		Controller controller = Host.Find<Controller>();
		Assert.True(controller.distanceTime >= info.time);
		// Check resumes near the checkpoint already at speed, with the saved time carried over.
		Assert.InRange(controller.bike.transform.position.z, 99, 110);
		Assert.True(controller.bike.speed > 20);

		Host.Run("press Escape", "click Restart");
		Assert.Null(App.sharedApp.checkpoint);
		// Restart clears the checkpoint and puts the bike back near the start.
		Assert.InRange(Host.Find<Bike>().transform.position.z, -1, 1);
	}

	[Fact]
	public void OnlineScoresOpenFromTheMenuAndErrorsCountAsSignedOut()
	{
		Host.Start();
		Assert.Contains("online: leaderboards", Host.Run("click Scores"));
		App offline = new GameObject("offline").AddComponent<App>();
		// An App made outside Host.Start reports no online sign-in.
		Assert.False(offline.IsOpenFeint());
	}

	[Fact]
	public void LevelFlowStaysInThePackAndLeavesItForTheMenu()
	{
		Host.Start();
		App.currentPack = App.pack1;
		App.pack1.LoadLevel(29);
		Program.Frames(2);
		// Pack1 level 29 is scene 60, so pack1 level n is scene n + 31; each load is checked after
		// two frames.
		Assert.Equal(60, Application.loadedLevel);
		App.pack1.LoadNextLevel();
		Program.Frames(2);
		Assert.Equal(61, Application.loadedLevel);
		App.pack1.ReloadLevel();
		Program.Frames(2);
		Assert.Equal(61, Application.loadedLevel);
		App.pack1.LoadNextLevel();
		Program.Frames(2);
		// Going past the last level, 30 at scene 61, returns to the menu and sets currentLevel to
		// -1.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(-1, App.pack1.currentLevel);
		App.pack1.LoadLevel(-1);
		Program.Frames(2);
		Assert.Equal(0, Application.loadedLevel);
	}
}
