/*
 * When this trigger leaves an object named Body, it becomes solid.
 */
using UnityEngine;

public class EnamyHandCheck : MonoBehaviour {

	void Start () {
	
	}

	private void OnTriggerExit2D (Collider2D coll) {
		if (coll.gameObject.name == "Body") {
			GetComponent<Collider2D> ().isTrigger = false;
		}
	}


}
