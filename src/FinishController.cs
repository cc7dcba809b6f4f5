/*
 * Shows the finish screen: Start aims the main camera's Operator once, 7 units above the Board,
 * from 10 units along the board's up axis. It then offers Scores, Replay and Next buttons.
 */
using UnityEngine;

public class FinishController : MonoBehaviour
{
	Transform board;
	Operator oper;

	void Start()
	{
		Board board = (Board)GameObject.FindObjectOfType(typeof(Board));
		this.board = board.transform;
		
		oper = Camera.mainCamera.GetComponent<Operator>();
		oper.look = this.board.position + Vector3.up*7;
		// The point is offset along the board's own up axis, so a tilted board tilts the camera
		// position too.
		oper.point = oper.look + this.board.up*10;
		oper.smoothTime = 2;
	}
	
	void Update()
	{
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
		Rect buttonBounds = GUIHelper.Inset(bounds, 10);

		// The three buttons share one row and are anchored left, centre and right by 0, .5 and 1.
		if (GUI.Button(GUIHelper.Resize(buttonBounds, 0f, 1f, 310, 104), "Scores", "Button3")) {
			playTap();
			App.sharedApp.OpenCurrentLeaderboard();
		}
		
		if (GUI.Button(GUIHelper.Resize(buttonBounds, .5f, 1f, 310, 104), "Replay", "Button3")) {
			playTap();
			App.sharedApp.checkpoint = null;
			App.currentPack.ReloadLevel();
		}

		if (GUI.Button(GUIHelper.Resize(buttonBounds, 1f, 1f, 310, 104), "Next", "Button3")) {
			playTap();
			// The checkpoint is cleared so the next level does not inherit this level's
			// checkpoint.
			App.sharedApp.checkpoint = null;
			App.currentPack.LoadNextLevel();
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			playTap();
			Application.LoadLevel(0);
		}
	}
}
