/*
 * While inshot is true, each frame points the arrow along its nonzero Rigidbody2D velocity.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	public bool inshot;

	void Start () {
	
	}

	void Update () {
		if (inshot == true) {

			if (GetComponent<Rigidbody2D> ().velocity != Vector2.zero) {
				transform.rotation = Quaternion.LookRotation (GetComponent<Rigidbody2D> ().velocity);
	
			}
		}
	}
}
