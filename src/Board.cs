/*
 * Shows speed, elapsed time and points on three text meshes, refreshing them only while the
 * board's renderer is visible to a camera.
 */
using UnityEngine;

public class Board : MonoBehaviour {
	public float speed;
	public float time;
	
	public TextMesh speedText;
	public TextMesh timeText;
	public TextMesh pointsText;
	
	private bool isVisible;
	
	void Start() {
		useGUILayout = false;
	}
	
	void Update() {
		if (isVisible) {
			speedText.text = string.Format("{0:#,##0}",speed);
			timeText.text = string.Format("{0:#,##0.0}",time); 
			// Points use the same formula as the saved score, 180 minus time, so 42.3 s shows 138.
			pointsText.text = string.Format("{0:#,##0}",180-time); 
		}
	}
	
	void OnBecameVisible() {
		isVisible = true;
	}
	
	void OnBecameInvisible() {
		isVisible = false;
	}
}
