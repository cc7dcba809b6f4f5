/*
 * Drives the game from standard input with no window. Setup resets the engine, fakes a 960 by 640
 * screen and a save folder, registers the App prefab and 62 scene builders, and loads scene 0. Run
 * turns each line into a temporary change to the Input or GUI state, keeps it for a number of
 * frames by calling Frames, then clears it, so nothing stays pressed between commands. Frames
 * compares each frame's drawn GUI list with lastScreen, which Setup resets, so Setup must run
 * before either.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host, in the engine's place: registers the "App" prefab and the scenes, loads scene 0, then
/// runs frames of 1/50 s for each typed command and prints what changed.
/// </summary>
public static class Program
{
	public const float Frame = 1 / 50f;
	const string Usage = "usage: click <text> | hold <key>[+<key>] <seconds> | press <key> | touch <accel|break|pause|left|right> <seconds> | tilt <y> <seconds> | wait <seconds>";
	static string lastScreen;

	public static void Main()
	{
		Setup("save");
		Frames(5);
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null) Run(line);
	}

	public static void Setup(string saveFolder)
	{
		// Reset must come first: it kills every registered object, and each new GameObject
		// registers itself, so a later call would remove the prefab built below.
		Engine.Reset();
		lastScreen = null;
		Screen.width = 960;
		Screen.height = 640;
		Application.persistentDataPath = saveFolder;
		GameObject prefab = new GameObject("App");
		App app = prefab.AddComponent<App>();
		app.skin = new GUISkin { name = "skin" };
		app.audioTap = new AudioClip { name = "tap" };
		Resources.Register("App", prefab);
		Application.scenes.Add(Scenes.Menu);
		for (int i = 1; i <= 61; i++) Application.scenes.Add(Scenes.Level);
		Application.LoadLevel(0);
		// A level load is carried out at a frame's end, so this step builds scene 0 before Setup
		// returns.
		Engine.Step(Frame);
	}

	/// <summary>Runs one command line; a bad one prints the usage line and is skipped.</summary>
	public static void Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		float seconds = 0;
		// Only the last word is tried as a number, in the invariant culture so a dot is always the
		// decimal point; "wait 1.5" gives 1.5 seconds.
		bool timed = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
		// Rounded to whole frames: 1.5 / 0.02 gives 75. A negative time gives a negative count,
		// which Frames runs as no frames at all.
		int frames = (int)Math.Round(seconds / Frame);
		if (w.Length >= 2 && w[0] == "click") {
			GUI.press = string.Join(" ", w.Skip(1));
			Frames(1);
			// A press still set after that frame was taken by no button.
			if (GUI.press != null) Console.WriteLine("no button: " + GUI.press);
			GUI.press = null;
			Frames(4);
		}
		else if (w.Length == 3 && w[0] == "hold" && timed && w[1].Split('+').All(IsKey)) {
			// Underscores become spaces, so joystick_button_0 is held as "joystick button 0" until
			// the count ends.
			foreach (string k in w[1].Split('+')) Input.held.Add(k.Replace('_', ' '));
			Frames(frames);
			Input.held.Clear();
		}
		else if (w.Length == 2 && w[0] == "press" && IsKey(w[1])) {
			Input.pressed.Add(w[1]);
			Input.held.Add(w[1]);
			Frames(1);
			Input.pressed.Clear();
			Input.held.Clear();
			Frames(4);
		}
		else if (w.Length == 3 && w[0] == "touch" && timed && Control(w[1]) != null) {
			GuiIndicators hud = (GuiIndicators)UnityEngine.Object.FindObjectOfType(typeof(GuiIndicators));
			if (hud == null) { Console.WriteLine("no HUD to touch"); return; }
			Transform c = Control(w[1])(hud).transform;
			Vector3 l = Quaternion.Inverse(hud.guiCamera.transform.rotation) * (c.position - hud.guiCamera.transform.position);
			float size = hud.guiCamera.orthographicSize, aspect = (float)Screen.width / Screen.height;
			// Orthographic mapping: x / (size * aspect) and y / size run from -1 to 1 across the
			// view and are then scaled to pixels. With size 5, the Accel box from Scenes is at
			// offset (5, -3.5, 10) from the GUI camera and lands at pixel (800, 96) on the 960 by
			// 640 screen.
			Input.touches = new[] { new Touch { position = new Vector2((l.x / (size * aspect) + 1) / 2 * Screen.width, (l.y / size + 1) / 2 * Screen.height) } };
			Frames(frames);
			Input.touches = new Touch[0];
		}
		else if (w.Length == 3 && w[0] == "tilt" && timed && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) {
			Input.acceleration = new Vector3(0, y, 0);
			Frames(frames);
			Input.acceleration = Vector3.zero;
		}
		else if (w.Length == 2 && w[0] == "wait" && timed) {
			Frames(frames);
		}
		else {
			Console.WriteLine(Usage);
		}
	}

	static bool IsKey(string name)
	{
		KeyCode k;
		return name.StartsWith("joystick_button_") || Enum.TryParse(name, out k);
	}

	static Func<GuiIndicators, Collider> Control(string name)
	{
		switch (name) {
			case "accel": return h => h.accelCollider;
			case "break": return h => h.breakCollider;
			case "pause": return h => h.pauseCollider;
			case "left": return h => h.tiltLeftCollider;
			case "right": return h => h.tiltRightCollider;
		}
		return null;
	}

	/// <summary>Runs frames, printing the screen when it changes and a HUD line every half second.</summary>
	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quitting; i++) {
			Engine.Step(Frame);
			string screen = string.Join(" ", GUI.drawn);
			if (screen != lastScreen) Console.WriteLine("screen: " + (screen == "" ? "(nothing)" : screen));
			lastScreen = screen;
			GuiIndicators hud = (GuiIndicators)UnityEngine.Object.FindObjectOfType(typeof(GuiIndicators));
			// Time.frameCount counts from Engine.Reset, setup frame included, so HUD lines fall on
			// every 25th engine frame, not every 25th frame of this call.
			if (hud != null && Time.frameCount % 25 == 0)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "hud: time {0} speed {1:0} progress {2:0.00}", hud.timeText.text, hud.speed, hud.progress));
		}
	}
}
