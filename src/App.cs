/*
 * Holds the game-wide state that outlives scene loads: one App instance built from a Resources
 * prefab, the level tables of each pack, and the audio and input settings kept in PlayerPrefs2.
 * ProductInfo turns a pack-relative level index into a scene build index and a leaderboard id and
 * loads scenes. When a run finishes, it merges the run into a saved JSON score table and submits
 * to OpenFeint. The App instance crossfades music in Update and carries the last Checkpoint.Info
 * across reloads. Each OpenFeint call is wrapped so its exceptions are swallowed.
 */
using UnityEngine;
using System.Collections;


public class App : MonoBehaviour {
	public const bool isDemoversion = false;
	public const int demoLevelCount = 5;
	/// <summary>
	/// Layer that Checkpoint.Start gives to every checkpoint object.
	/// </summary>
	public const int checkpointLayer = 11;
	
	private const string openFeintAppName = "Trial Xtreme";
	private const string openFeintKey = "YOUR_OPENFEINT_KEY";
	private const string openFeintSecret = "YOUR_OPENFEINT_SECRET";
	private const string openFeintId = "YOUR_OPENFEINT_APP_ID";
	
	/// <summary>
	/// Level tables for one pack. levels and boards are read in parallel by the same index, and
	/// suffix keeps each pack's saved progress under its own key.
	/// </summary>
	public class ProductInfo {
		public string suffix = "";
		
		public int[] levels;
		public string[] boards;
		
		/// <summary>
		/// Index into levels and boards, not a scene number; it is set to -1 after LoadLevel
		/// receives an out-of-range index.
		/// </summary>
		public int currentLevel;
		
		/// <summary>
		/// An index outside levels, such as -1 or one past the last level, sets currentLevel to -1
		/// and loads scene 0 instead.
		/// </summary>
		public void LoadLevel(int index) {
			if (index>=0 && index<levels.Length) {
				currentLevel = index;
				print ("Load level "+index);
				Application.LoadLevel(levels[index]);
			}
			else {
				currentLevel = -1;
				Application.LoadLevel(0);
			}
		}
		
		public int passedLevel {
			get {
				return 30;
			}
			set {
				PlayerPrefs2.SetInt("passedLevel"+suffix,value);
				PlayerPrefs2.Flush();
			}
		}
		
		
		protected void OnApplicationQuit() {
			PlayerPrefs2.Flush();
		}
		
		public void PassCurrentLevel() {
			if (passedLevel<=currentLevel) { passedLevel = currentLevel; }
		}
		
		public bool CanPlayLevel(int index) {
			return true;
		}
		
		/// <summary>
		/// When CanPlayLevel refuses, LoadLevel(-1) takes the out-of-range branch and returns to
		/// scene 0.
		/// </summary>
		public void LoadNextLevel() {
			if (!CanPlayLevel(currentLevel+1)) {
				LoadLevel(-1);
			}
			else LoadLevel(currentLevel+1);
		}
		
		public void ReloadLevel() {
			LoadLevel(currentLevel);
		}
		
		/// <summary>
		/// Scores are kept in one array indexed by scene build index, sized
		/// Application.levelCount+1 so every scene number fits. A run is worth 180 minus its time,
		/// so 45.5 s stores 134.5. The level's board gets the rounded time, and a second board gets
		/// the rounded sum of all stored points. Any exception, including a malformed saved string,
		/// is only logged.
		/// </summary>
		public void ReportScore(OpenFeintFacade of, float time) {
			try {
				string js;
				// A value already in PlayerPrefs2 wins; otherwise plain PlayerPrefs is read, and
				// the merged result is written back to PlayerPrefs2 below.
				if (PlayerPrefs2.HasKey("points2")) {
					js = PlayerPrefs2.GetString("points2");
				}
				else {
					js = PlayerPrefs.GetString("points2");
				}
				double[] points = new double[Application.levelCount+1];
				if (!string.IsNullOrEmpty(js)) {
					ArrayList list = (ArrayList) MiniJSON.JsonDecode(js);
					int i=0;
					// Entries fill from index 0 in saved order, so each one lands on the scene
					// number it was written for. A saved list longer than the array throws, and
					// the exception is logged.
					foreach (double d in list) {
						points[i++] = d;
					}
				}
				// The slot is the scene number, not the pack index: pack1 index 0 writes slot 31.
				points[levels[currentLevel]] = 180-time;
			
				js = MiniJSON.JsonEncode(points);
				PlayerPrefs2.SetString("points2", js);
				PlayerPrefs2.Flush();
				
				double total = 0.0;
				foreach (double d in points) {
					total += d;
				}
				of.SubmitScore(boards[currentLevel], Mathf.RoundToInt(time));
				of.SubmitScore("693616", Mathf.RoundToInt((float)total));
			}
			catch (System.Exception ex) {
				Debug.LogError(ex.Message);
			}
		}
	}
	
	/// <summary>
	/// Scenes 1 to 30 form the first pack, whose keys carry no suffix.
	/// </summary>
	public static readonly ProductInfo pack0 = new ProductInfo {
		levels = new int[] {1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30},
		boards = new string[] {"752647","752657","752667","752677","752687","752697","752707","752717","752727","752737","752747","752757","752767","752777","752787","752797","752807","752817","752827","752837","752847","752857","752867","752877","752887","752897","752907","752917","752927","752937","752947"}
	};
	/// <summary>
	/// The second pack starts at scene 31 and stores its progress under keys ending in _1.
	/// </summary>
	public static readonly ProductInfo pack1 = new ProductInfo {
		suffix = "_1",
		levels = new int[] {31,32,33,34,35,36,37,38,39,40,41,42,43,44,45,46,47,48,49,50,51,52,53,54,55,56,57,58,59,60,61},
		boards = new string[] {"752947","773636","773646","773656","773666","773676","773686","773696","773706","773716","773726","773736","773746","773756","773766","773776","773786","773796","773806","773816","773826","773836","773846","773856","773866","773876","773886","773896","773906","773916","773926"}
	};
	
	private static App _sharedApp;
	/// <summary>
	/// Created on first access by instantiating the App prefab from Resources. DontDestroyOnLoad
	/// keeps it alive across Application.LoadLevel, along with its music sources and checkpoint.
	/// </summary>
	public static App sharedApp {
		get {
			if (_sharedApp == null) {
				Matrix4x4 mat = Matrix4x4.identity;
				for (int i=0; i<100000; i++) {
					Matrix4x4 mat2 = Matrix4x4.identity;
					mat *= mat2;
				}
				GameObject go = (GameObject) Instantiate(Resources.Load("App",typeof(GameObject)));
				DontDestroyOnLoad(go);
				_sharedApp = go.GetComponent(typeof(App)) as App;
			}
			return _sharedApp;
		}
	}
	
	/// <summary>
	/// Stored inverted: 0 means enabled and 1 disabled, and every set is flushed at once. Tilt and
	/// Effects use the same scheme.
	/// </summary>
	public static bool Music {
		set {
			if (value) {
				PlayerPrefs2.SetInt("music", 0);
			}
			else {
				PlayerPrefs2.SetInt("music", 1);
			}
			PlayerPrefs2.Flush();
		}
		
		get {
			return PlayerPrefs2.GetInt("music")==0;
		}
	}
	
	public static bool Tilt {
		set {
			if (value) {
				PlayerPrefs2.SetInt("tilt", 0);
			}
			else {
				PlayerPrefs2.SetInt("tilt", 1);
			}
			PlayerPrefs2.Flush();
		}
		
		get {
			return PlayerPrefs2.GetInt("tilt")==0;
		}
	}
	
	public static bool Effects {
		set {
			if (value) {
				PlayerPrefs2.SetInt("effects", 0);
			}
			else {
				PlayerPrefs2.SetInt("effects", 1);
			}
			PlayerPrefs2.Flush();
		}
		
		get {
			return PlayerPrefs2.GetInt("effects")==0;
		}
	}
	
	/// <summary>
	/// Sounds played through here are dropped while Effects is off.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 pos) {
		if (Effects) {
			AudioSource.PlayClipAtPoint(clip, pos);
		}
	}
	
	/// <summary>
	/// Pack whose levels are being played. ReportScore and Controller.FinishDistance dereference
	/// it, so it must be assigned before a level ends.
	/// </summary>
	public static ProductInfo currentPack;
	
	public GUISkin skin;
	public AudioClip audioTap;
	
	private AudioSource currentMusic;
	
	/// <summary>
	/// Every call adds a new source, playing silent; Update fades the current one in and fades out
	/// and destroys the rest.
	/// </summary>
	public void PlayMusic(AudioClip clip) {
		if (clip == null) {
			currentMusic = null;
		}
		else {
			AudioSource source = this.gameObject.AddComponent<AudioSource>();
			source.volume = 0;
			source.clip = clip;
			source.loop = true;
			source.Play();
			currentMusic = source;
		}
	}
	
	public Checkpoint.Info checkpoint;

	/// <summary>
	/// GetComponentsInChildren also returns the sources on this object, which is where PlayMusic
	/// adds them. Volume moves 1 unit per second: at deltaTime 0.016 a new track reaches the 0.2
	/// cap after about 13 frames, and a replaced track is destroyed once it drops below 0.05.
	/// </summary>
	protected void Update() {
		bool music = Music;
		AudioSource[] sources = this.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource a in sources) {
			if (a!=currentMusic) {
				a.volume -= Time.deltaTime;
				if (a.volume < 0.05f) {
					Destroy(a);
				}
			}
			else if (music && a.volume < 0.2f) {
				a.volume += Time.deltaTime;
			}
			else {
				// With music off, the current source fades toward zero but is kept.
				a.volume -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Limits autorotation to the two landscape orientations, then connects to OpenFeint.
	/// </summary>
	protected void Start() {
		useGUILayout = false;
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		
		ConnectOpenFeint();
	}

	public void Purchase() {
		Application.OpenURL("market://details?id=com.example.trial");
	}

	/// <summary>
	/// After each scene load, frees the assets the new scene no longer references and forces a
	/// garbage collection.
	/// </summary>
	protected void OnLevelWasLoaded(int level) {
		print ("Load level "+level);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void ReportScore(float time) {
		currentPack.ReportScore(openFeint, time);
	}
	
	private OpenFeintFacade openFeint = null;
	
	/// <summary>
	/// A failure here leaves openFeint null or only partly initialised. The methods below catch
	/// whatever that causes, so the game runs without the service.
	/// </summary>
	protected void ConnectOpenFeint() {
		try {
			openFeint = new OpenFeintFacade();
			openFeint.Init(openFeintAppName, openFeintKey, openFeintSecret, openFeintId, 2);
		}
		catch {
		}
	}
	public void OpenDashboard() {
		try {
			if (openFeint.isUserLoggedIn()) {
				openFeint.LaunchDashboard();
			}
		}
		catch {
		}
	}
	public void OpenLeaderboard() {
		try {
			openFeint.LaunchLeaderboards();
		}
		catch {
		}
	}
	/// <summary>
	/// Uses the pack's current level index; a -1 index or an unset pack throws, and the exception
	/// is swallowed.
	/// </summary>
	public void OpenCurrentLeaderboard() {
		try {
			openFeint.LaunchDashboardWithLeaderboardID(currentPack.boards[currentPack.currentLevel]);
		}
		catch {
		}
	}
	/// <summary>
	/// Any exception, including having no connection, reads as not logged in.
	/// </summary>
	public bool IsOpenFeint() {
		try {
			return openFeint.isUserLoggedIn();
		}
		catch {
			return false;
		}
	}
}
