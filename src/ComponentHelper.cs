/*
 * Walks up from the component's own transform through its ancestors, returning the first T found,
 * else null.
 */
using UnityEngine;

public static class ComponentHelper {
	
	public static T GetParentComponent<T>(this Component comp) where T : Component {
		for (Transform parent = comp.transform; parent != null; parent = parent.parent) {
			var c = parent.GetComponent<T>();
			if (c) return c;
		}
		return null;
	}
	
}
