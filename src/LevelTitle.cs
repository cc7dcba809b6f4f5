using UnityEngine;

public class LevelTitle : MonoBehaviour {
	// Use this for initialization
	void Start () {
		var label = GetComponent<TextMesh>();
		// currentLevel counts from zero, so it is shown one higher.
		label.text = string.Format("Level {0}", App.currentPack.currentLevel + 1);
		
		useGUILayout = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
