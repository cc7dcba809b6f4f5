/*
 * Makes its collider a one-shot trigger. On entry it snapshots the bike's rigidbody state, the
 * scene number and the elapsed time into App.sharedApp.checkpoint. Controller.applyCheckpoint
 * restores that snapshot after the level reloads.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	
	private Collider _collider;

	public class Info {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 position;
		public Quaternion rotation;
		/// <summary>
		/// Scene build index; the snapshot is applied only when the loaded scene matches.
		/// </summary>
		public int level;
		public float time;
	}

	protected void Start() {
		_collider = collider;
		
		_collider.isTrigger = true;
		
		this.gameObject.layer = App.checkpointLayer;
	}
	
	protected void OnTriggerEnter(Collider coll) {
		print ("Checkpoint Enter "+coll.gameObject.name);
		Bike bike = ComponentHelper.GetParentComponent<Bike>(coll);
		if (bike && Controller.sharedController) {
			
			Info info = new Info();
			Rigidbody r = bike.rigidbody;
			info.velocity = r.velocity;
			info.angularVelocity = r.angularVelocity;
			Transform t = r.transform;
			info.position = t.position;
			info.rotation = t.rotation;
			info.level = Application.loadedLevel;
			info.time = Controller.sharedController.distanceTime;
			// Removing the collider stops the trigger from firing again in this scene load.
			Destroy(_collider);
			
			App.sharedApp.checkpoint = info;
		}
	}
}
