/*
 * Runs the main menu as a small state machine. The page delegate holds the screen being drawn, and
 * OnGUI calls it on every GUI event. Buttons switch screens by replacing page. Each page also sets
 * back to the screen Escape returns to, and Update applies it. The screens are main, pack
 * selection, level grid, options and quit.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
	delegate void Page(Rect bounds);
	
	public Texture textureLogo;
	public Texture textureLock;
	
	public AudioClip audioTap;
	
	public AudioClip music;
	
	/// <summary>
	/// back is set again by whichever page was drawn last; it stays unset until the first page has
	/// drawn.
	/// </summary>
	Page page;
	Page back;
	
	/// <summary>
	/// levelPage is the current page of the level grid; it is not reset when the pack changes.
	/// </summary>
	int levelPage;
	
	bool restoreButtonPressed = false;
	
	void Start()
	{
		page = new Page(mainPage);
		
		App.sharedApp.PlayMusic(music);
		
		App.sharedApp.checkpoint = null;
	}

	
	/// <summary>
	/// Every purchase outcome, whether failed, cancelled or successful, returns to the level grid.
	/// </summary>
	void HandleStoreKitManagerpurchaseFailed (string error)
	{
		page = new Page(selectLevelPage);
	}
	
	void HandleStoreKitManagerpurchaseCancelled (string error)
	{
		page = new Page(selectLevelPage);
	}
	
	void HandleStoreKitManagerpurchaseSuccessful (string productIdentifier, string receipt, int quantity)
	{
		page = new Page(selectLevelPage);
	}
	
	void Update ()
	{
		// The screen follows the device's physical landscape orientation; other orientations leave
		// it unchanged.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			playTap();
			page = back;
		}
	}
	
	void OnGUI()
	{	
		// When page is null, nothing is drawn.
		if (page != null) {
			GUI.skin = App.sharedApp.skin;
			GUI.matrix = GUIHelper.matrix();
			
			page.Invoke(GUIHelper.bounds);
		}
	}
	
	void playTap()
	{
		App.PlayClipAtPoint(App.sharedApp.audioTap, Vector3.zero);
	}
	
	void mainPage(Rect bounds)
	{
		GUI.DrawTexture(GUIHelper.Resize(GUIHelper.Inset(bounds, 20), 0.5f, 0f, 819, 149), textureLogo);
		
		GUILayout.BeginArea(GUIHelper.Resize(GUIHelper.Inset(bounds, 20), 1, 1, 480, 440));
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Play")) {
			playTap();
			page = new Page(selectPackPage);
		}

		// Scores is shown only when IsOpenFeint returns true.
		if (App.sharedApp.IsOpenFeint()) {
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Scores")) {
				playTap();
				App.sharedApp.OpenLeaderboard();
			}
		}
		GUILayout.Space(10);
		GUILayout.Space(10);

		if (GUILayout.Button("Options"))
		{
			playTap();
			restoreButtonPressed = false;
			page = new Page(optionsPage);
		}
		GUILayout.Space(10);
		GUILayout.EndArea();

		// From the main menu, Escape leads to quitPage, which quits on its next draw.
		back = new Page(quitPage);
	}
	
	int levelIndex(int page, int index)
	{
		// For example, page 1 with index 2 gives 17.
		return page * 14 + index + 1;
	}
	
	/// <summary>
	/// Page 0 starts at level 0 and shows 15 levels, because slot 0 has no "&lt;"; later pages show
	/// 14. So page 1 starts at 15 and page 2 at 29.
	/// </summary>
	int startIndex(int page)
	{
		if (page == 0) {
			return 0;
		} else {
			return 15 + (page-1) * 14;
		}
	}
	
	void quitPage(Rect bounds)
	{
		Application.Quit();
	}

	void selectPackPage(Rect bounds)
	{
		GUI.DrawTexture(GUIHelper.Resize(GUIHelper.Inset(bounds, 20), 0.5f, 0f, 819, 149), textureLogo);
		
		GUILayout.BeginArea(GUIHelper.Inset(bounds, 30, 200, 30, 30));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		
		if (GUILayout.Button("Pack 1")) {
			playTap();
			App.currentPack = App.pack0;
			page = new Page(selectLevelPage);
		}
		
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("Pack 2")) {
			playTap();
			App.currentPack = App.pack1;
			page = new Page(selectLevelPage);
		}

		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		back = new Page(mainPage);
	}
	
	void selectLevelPage(Rect bounds)
	{
		Rect inset = GUIHelper.Inset(bounds, 10);
		Rect rect = GUIHelper.Resize(inset, 0, 0, 204, 104);
		
		// Levels up to passedLevel+1 are shown as playable; later unlocked levels are not drawn.
		int i = App.currentPack.passedLevel;
		int last_index = startIndex(levelPage);
		// There are 16 slots, 230 units apart, wrapping to a new row when a slot passes the right
		// edge; slot 15 is always ">".
		for (int j = 0; j < 16; j++) {
			if (j == 0 && levelPage > 0) {
				if (GUI.Button(rect, "<", "ButtonLevel")) {
					playTap();
					levelPage--;
				}
			} else if (j == 15) {
				if (GUI.Button(rect, ">", "ButtonLevel")) {
					playTap();
					levelPage++;
				}
			} else if (!App.currentPack.CanPlayLevel(last_index)) {
				// A locked level shows the lock texture and starts a purchase when tapped; it
				// still takes an index.
				if (GUI.Button(rect, textureLock, "ButtonLevel")) {
					playTap();
					App.sharedApp.Purchase();
				}
				last_index++;
			} else {
				if (last_index <= i + 1) {
					if (GUI.Button(rect, string.Format("{0}", last_index + 1), "ButtonLevel")) {
						playTap();
						App.currentPack.LoadLevel(last_index);
					}
					last_index++;
				}
			}
			rect.x += 230;
			if (rect.xMax > inset.xMax) {
				rect.y += 110;
				rect.x = inset.x;
			}
			// The grid stops after the next unplayed level. With passedLevel 2 on page 0, slots 0
			// to 3 show levels 1 to 4, then last_index 4 > 3 ends the loop before ">".
			if (j > 0 && j < 14 && last_index > i + 1) {
				break;
			}				
			// The grid also stops after the pack's last level.
			if (last_index >= App.currentPack.levels.Length) {
				break;
			}
		}
		
		if (GUI.Button(GUIHelper.Resize(inset, 0f, 1f, 310, 104), "Back", "Button3")) {
			playTap();
			page = new Page(mainPage);
		}
		
		back = new Page(selectPackPage);
	}
	
	void optionsPage(Rect bounds)
	{
		Rect inset = GUIHelper.Inset(bounds, 100);
		
		GUILayout.BeginArea(GUIHelper.Inset(bounds, 100, 50, 100, 50));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
			GUILayout.Label("Music:");
			// Each row shows the current setting and flips it when tapped.
			if (App.Music) {
				if (GUILayout.Button("Yes", "ButtonLevel")) {
					playTap();
					App.Music = false;
				}
			} else {
				if (GUILayout.Button("No", "ButtonLevel")) {
					playTap();
					App.Music = true;
				}
			}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
			GUILayout.Label("Effects:");
			if (App.Effects) {
				if (GUILayout.Button("Yes", "ButtonLevel")) {
					playTap();
					App.Effects = false;
				}
			} else {
				if (GUILayout.Button("No", "ButtonLevel")) {
					playTap();
					App.Effects = true;
				}
			}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
			GUILayout.Label("Control:");
			// A button labelled "Tilt" means tilt control is on; tapping it switches to "Buttons".
			if (App.Tilt) {
				if (GUILayout.Button("Tilt", "ButtonLevel")) {
					playTap();
					App.Tilt = false;
				}
			} else {
				if (GUILayout.Button("Buttons")) {
					playTap();
					App.Tilt = true;
				}
			}
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Back", "Button3")) {
			playTap();
			page = new Page(mainPage);
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		// Escape from options returns to the main menu.
		back = new Page(mainPage);
	}
}
