using UnityEngine;

/// <summary>
/// Menu layout in units of a screen 640 high: matrix() scales them to the real screen, bounds is the
/// whole screen in those units, and Inset/Resize cut rects out of it.
/// </summary>
public static class GUIHelper {
	public static Matrix4x4 matrix() {
		float k = Screen.height / 640f;
		return Matrix4x4.Scale(new Vector3(k, k, 1));
	}

	/// <summary>
	/// The width follows the screen's aspect, so a 960 x 640 screen gives 960 x 640 units.
	/// </summary>
	public static Rect bounds {
		get { return new Rect(0, 0, Screen.width * 640f / Screen.height, 640); }
	}

	public static Rect Inset(Rect r, float d) {
		return Inset(r, d, d, d, d);
	}

	public static Rect Inset(Rect r, float left, float top, float right, float bottom) {
		return new Rect(r.x + left, r.y + top, r.width - left - right, r.height - top - bottom);
	}

	/// <summary>
	/// A w x h rect inside r, placed at fraction ax across and ay down the room that is left.
	/// </summary>
	public static Rect Resize(Rect r, float ax, float ay, float w, float h) {
		return new Rect(r.x + (r.width - w) * ax, r.y + (r.height - h) * ay, w, h);
	}
}
