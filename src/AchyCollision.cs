/*
 * Handles trigger hits for an arrow's child collider, choosing the reaction by the tag of what it
 * touched. An enemy-body hit stops the arrow, parents it to the struck part, adds to a hit count
 * on the EnamyShoot at the root, and calls its OnDie or OnDestroid at set counts. Walls only stop
 * the arrow. Running enemies add to a count checked against hPmax, and hp or dieall pickups start
 * effects. Each stopping hit destroys the whole arrow 3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchyCollision : MonoBehaviour {

	private Rigidbody2D rb;

	private GameObject parent;

	/// <summary>
	/// When true, an enemy-body hit adds 2 and calls OnDie at once, and a running-enemy hit adds 6.
	/// </summary>
	public bool dieAll;

	private void Start () {
		// Start throws if this object has no parent; the parent is the arrow whose Arrow and
		// Rigidbody2D are changed below.
		parent = transform.parent.gameObject;
	}

	private void OnTriggerEnter2D (Collider2D coll) {
		// The Rigidbody2D test limits this branch to an arrow still in flight, because the branch
		// removes that body at its end.
		if (coll.gameObject.CompareTag ("enamybody") && parent.GetComponent<Rigidbody2D> ()) {
			if (!transform.parent.gameObject.GetComponent<Rigidbody2D> ()) {
				rb = transform.parent.gameObject.GetComponent<Rigidbody2D> ();
			}

			parent.GetComponent<Arrow> ().inshot = false;
			parent.GetComponent<Rigidbody2D> ().gravityScale = 0f;
			// Parenting the arrow to the struck part makes it stick and move with that part.
			parent.transform.SetParent (coll.transform);
		
		
			if (coll.gameObject.name != "CH") {
				if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ()) {
					transform.GetChild (0).gameObject.SetActive (true);

				}
			

			}
		
				
			// Normal hits add 1, e.g. the second normal hit brings the count to 2, knocks the part
			// loose and calls OnDie.
			if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ()) {
				if (!coll.transform.root.gameObject.GetComponent<EnamyShoot> ().isdie) {
					SoundManager.Instance.GetSoundHit ();

				}
			
				if (dieAll == true) { //die true
					coll.transform.root.gameObject.GetComponent<EnamyShoot> ().checkdie += 2;
					coll.transform.root.gameObject.GetComponent<EnamyShoot> ().OnDie ();
				} else {
					coll.transform.root.gameObject.GetComponent<EnamyShoot> ().checkdie++;
				}
			
				if (coll.transform.root && coll.transform.root.gameObject.GetComponent<EnamyShoot> ()) {
					// KnockLoose runs for every hit from checkdie 2 up, but OnDie is called only when
					// the count is exactly 2, so a later hit does not kill again.
					if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ().checkdie >= 2) {
						
						StartCoroutine (KnockLoose (coll.gameObject, parent.GetComponent<Rigidbody2D> ().velocity));
						if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ().checkdie == 2) {
						
							coll.transform.root.gameObject.GetComponent<EnamyShoot> ().OnDie ();
						
					
						}
				
					}
					if (coll.transform.root.gameObject) {
						if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ()) {
							// Exactly 4 calls OnDestroid, e.g. two dieAll hits (2 + 2) or four
							// normal hits.
							if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ().checkdie == 4) {
								coll.transform.root.gameObject.GetComponent<EnamyShoot> ().OnDestroid ();
							}
						}
					
					}
				
					// A hit on the part named H kills while the count is below 4, e.g. a first
					// normal hit (count 1) still calls OnDie.
					if (coll.gameObject.name == "H" && coll.transform.root.gameObject.GetComponent<EnamyShoot> ().checkdie < 4) {
						if (coll.transform.root.gameObject.GetComponent<EnamyShoot> ()) {
							coll.transform.root.gameObject.GetComponent<EnamyShoot> ().OnDie ();
							StartCoroutine (KnockLoose (coll.gameObject, parent.GetComponent<Rigidbody2D> ().velocity));
						}
					
					
					}

				}
			} else {
				// With no EnamyShoot at the root, any part except CH is knocked loose.
				if (coll.gameObject.name != "CH") {
				
					StartCoroutine (KnockLoose (coll.gameObject, parent.GetComponent<Rigidbody2D> ().velocity));
				}

			}
		

			if (coll.gameObject.name == "CH") {
				StartCoroutine (KnockLoose (coll.gameObject, parent.GetComponent<Rigidbody2D> ().velocity));
			}
		
		
			// The Rigidbody2D is removed last because the KnockLoose calls above read its velocity
			// first.
			parent.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			Destroy (parent.GetComponent<Rigidbody2D> ());
			// Disabling this collider stops further trigger events from the stuck arrow.
			gameObject.GetComponent<BoxCollider2D> ().enabled = false;
			Invoke ("DestroyArchy", 3f);
		}//tuong

		// Wall hits remove the Rigidbody2D only if it is still present, since an earlier hit may
		// have removed it.
		if (coll.gameObject.CompareTag ("tuong")) {
			SoundManager.Instance.GetSoundWall ();
			parent.GetComponent<Arrow> ().inshot = false;
			if (parent.GetComponent<Rigidbody2D> ()) {
				parent.GetComponent<Rigidbody2D> ().gravityScale = 0f;
				parent.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
				Destroy (parent.GetComponent<Rigidbody2D> ());
			}
			Invoke ("DestroyArchy", 3f);
		}

		// The part named dead adds 2 and others add 1. OnDie fires once the count reaches hPmax,
		// e.g. with hPmax 3, two dead hits give 2 then 4. Damage applies only while the arrow
		// still has its body.
		if (coll.gameObject.CompareTag ("enamurun")) {
			SoundManager.Instance.GetSoundHit ();
			parent.GetComponent<Arrow> ().inshot = false;
			gameObject.GetComponent<BoxCollider2D> ().enabled = false;
	
			if (parent.GetComponent<Rigidbody2D> ()) {
				parent.GetComponent<Rigidbody2D> ().gravityScale = 0f;
				Destroy (parent.GetComponent<Rigidbody2D> ());
				if (dieAll == true) {
					coll.transform.root.gameObject.GetComponent<Enmayrun> ().checkdie += 6;
			
				} else {
					if (coll.gameObject.name == "dead") {
						coll.transform.root.gameObject.GetComponent<Enmayrun> ().checkdie += 2;
					} else {
						coll.transform.root.gameObject.GetComponent<Enmayrun> ().checkdie++;
					}
			
				
			
			
				}
				if (coll.transform.root.gameObject.GetComponent<Enmayrun> ().checkdie >= coll.transform.root.gameObject.GetComponent<Enmayrun> ().hPmax) {
					
					coll.transform.root.gameObject.GetComponent<Enmayrun> ().Ondie ();

				}
			
			
			}
			
			parent.transform.SetParent (coll.transform);
			transform.GetChild (0).gameObject.SetActive (true);
			Invoke ("DestroyArchy", 3f);
		}

		if (coll.gameObject.CompareTag ("hp")) {
			coll.gameObject.GetComponent<FlyflowSin> ().OnEnablePaticcal ();
		}

		// The coroutine runs on the Manageritem instance, so it keeps going after this arrow is
		// destroyed.
		if (coll.gameObject.CompareTag ("dieall")) {
			coll.gameObject.GetComponent<FlyflowSin> ().OnDestroyOb ();
			Manageritem.instance.StartCoroutine (Manageritem.instance.ItemArchy ());
		}
	}

	/// <summary>
	/// Destroying the parent also removes this child collider.
	/// </summary>
	private void DestroyArchy () {
		Destroy (parent);

	}

	/// <summary>
	/// A part that already has a body takes the arrow's x velocity and y squared over 3, e.g. (6,
	/// -3) becomes (6, 3). Otherwise the part gets a new body pushed at (1, 1), and its
	/// BoxCollider2D is disabled so it falls free.
	/// </summary>
	IEnumerator KnockLoose (GameObject ob, Vector2 vt) {
		yield return new WaitForSeconds (0f);
		if (ob && ob.GetComponent<Rigidbody2D> ()) {
			ob.GetComponent<Rigidbody2D> ().velocity = new Vector2 (vt.x, vt.y * vt.y / 3f);

		} else if (ob) {
			ob.AddComponent<Rigidbody2D> ();
			ob.GetComponent<Rigidbody2D> ().velocity = new Vector2 (1f, 1f);
			ob.GetComponent<Rigidbody2D> ().gravityScale = 1f;
			ob.GetComponent<BoxCollider2D> ().enabled = false;
		
		}
	}

}
