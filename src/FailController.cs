/*
 * Shows the fail screen: each frame it keeps the main camera's Operator aimed at the target, and
 * it offers Exit, Check and Restart buttons.
 */
using UnityEngine;

public class FailController : MonoBehaviour
{
	public Transform target;
	
	Operator oper;

	void Start()
	{
		oper = Camera.mainCamera.GetComponent<Operator>();
		oper.look = target.position;
		// Subtracting (-10,-5,0) puts the camera 10 units along +x and 5 above the target.
		oper.point = oper.look - new Vector3(-10, -5, 0);
		oper.smoothTime = 2;
	}
	
	void Update()
	{
		oper.look = target.position;
		oper.point = oper.look - new Vector3(-10, -5, 0);
	}
	
	void playTap()
	{
		AudioSource.PlayClipAtPoint(App.sharedApp.audioTap, Vector3.zero);
	}
	
	void OnGUI()
	{
		GUI.skin = App.sharedApp.skin;
		GUI.matrix = GUIHelper.matrix();
		
		Rect bounds = GUIHelper.bounds;
		Rect buttonBounds = GUIHelper.Resize(GUIHelper.Inset(bounds, 80), .5f, .5f, 400, 350);
		
		if (GUI.Button(GUIHelper.Resize(buttonBounds, .5f, 1f, 310, 104), "Exit", "Button3")) {
			playTap();
			Application.LoadLevel(0);
		}
		
		// Check only appears when a checkpoint exists and was saved in the level that is loaded.
		if (App.sharedApp.checkpoint != null && App.sharedApp.checkpoint.level == Application.loadedLevel) {
			if (GUI.Button(GUIHelper.Resize(buttonBounds, .5f, .5f, 310, 104), "Check", "Button3")) {
				playTap();
				App.currentPack.ReloadLevel();
			}
		}
		
		if (GUI.Button(GUIHelper.Resize(buttonBounds, .5f, 0f, 310, 104), "Restart", "Button3")) {
			playTap();
			// Restart clears the checkpoint before reloading; Check reloads and keeps it.
			App.sharedApp.checkpoint = null;
			App.currentPack.ReloadLevel();
		}

		// Escape goes back to scene 0, the same as Exit.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			playTap();
			Application.LoadLevel(0);
		}
	}
}
