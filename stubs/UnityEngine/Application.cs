// Stand-in for the Unity engine's application, input, screen, GUI, audio and plain-data classes.
// The host sets the input and screen state, registers scenes and resources; GUI calls draw nothing
// but record the controls of each OnGUI pass ("the screen"), and a button returns true when the host
// has asked to press a button with that text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Scene builders registered by the host; scene n is scenes[n].</summary>
		public static List<Action> scenes = new List<Action>();
		public static string persistentDataPath = "save";
		/// <summary>Set by Quit; the host stops on it.</summary>
		public static bool quitting;
		public static int loadedLevel;
		internal static int pending = -1;

		internal static void Reset() { scenes.Clear(); quitting = false; loadedLevel = 0; pending = -1; }

		public static int levelCount { get { return scenes.Count; } }

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(int index) { pending = index; }
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
		public static void Quit() { quitting = true; }
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static void Reset() { assets.Clear(); }

		/// <summary>Host-facing: registers an asset; a prefab GameObject is taken out of the scene.</summary>
		public static void Register(string path, Object asset)
		{
			GameObject g = asset as GameObject;
			if (g != null) foreach (GameObject o in Engine.Tree(g.transform)) Engine.objects.Remove(o);
			assets[path] = asset;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			return assets.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static void UnloadUnusedAssets() { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> strings = new Dictionary<string, string>();
		internal static void Reset() { strings.Clear(); }
		public static string GetString(string key) { string s; return strings.TryGetValue(key, out s) ? s : ""; }
		public static void SetString(string key, string value) { strings[key] = value; }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public enum KeyCode { Escape, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum DeviceOrientation { Unknown, LandscapeLeft, LandscapeRight }
	public enum ScreenOrientation { Unknown, LandscapeLeft, LandscapeRight }

	public struct Touch { public Vector2 position; }

	/// <summary>Input state that the host sets: keys held, keys pressed this frame, touches, tilt.</summary>
	public static class Input
	{
		public static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation;

		internal static void Reset() { held.Clear(); pressed.Clear(); touches = new Touch[0]; acceleration = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key.ToString()); }
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
	}

	public static class iPhoneKeyboard
	{
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public class Texture : Object { }
	public class GUISkin : Object { }

	public class GUIStyle
	{
		public string name;
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>The controls drawn by the last OnGUI pass: [button], label, &lt;texture&gt;.</summary>
		public static List<string> drawn = new List<string>();
		/// <summary>Host-facing: the text of the button to press ("Label: text" picks the one after that label).</summary>
		public static string press;
		static string label;

		internal static void Reset() { drawn.Clear(); press = null; }
		internal static void Begin() { drawn.Clear(); label = null; }

		internal static bool Control(string text)
		{
			drawn.Add("[" + text + "]");
			if (press == null || (press != text && press != label + " " + text)) return false;
			press = null;
			return true;
		}

		internal static void Label(string text) { drawn.Add(text); label = text; }

		public static bool Button(Rect position, string text, GUIStyle style) { return Control(text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Control(image.name); }
		public static void DrawTexture(Rect position, Texture image) { drawn.Add("<" + image.name + ">"); }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return GUI.Control(text); }
		public static bool Button(string text, GUIStyle style) { return GUI.Control(text); }
		public static void Label(string text) { GUI.Label(text); }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public AudioClip clip;
		public bool loop, isPlaying;

		public void Play() { isPlaying = true; Console.WriteLine("playing: " + clip.name); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound: " + clip.name); }
	}

	public class TextMesh : Component { public string text = ""; }

	public class ParticleEmitter : Component
	{
		public float minEmission, maxEmission;
		public bool emit;
		public Vector3 localVelocity;
	}
}
