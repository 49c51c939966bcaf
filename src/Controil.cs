/*
 * Controls the player archer. A mouse press records a start point, dragging left pulls the arrow
 * back and turns the bow, and release shoots with a speed taken from the drag length. Shot
 * launches the current arrow, and GetNewArrchy replaces it 0.1 seconds later with a new prefab
 * copy under parenachy. OnDie breaks the body into loose physics pieces, throws the bow and arrow
 * with random forces, and reports the loss to Uimanager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Controil : MonoBehaviour {
	enum Styletouch {
		down,
		up,
		isnull
	}

	public static Controil instance;
	public Transform taget;
	public Transform parent;
	public Transform parenachy;
	public GameObject arrchy;
	public GameObject arrchypreabfab;
	public float speed;
	public Transform tagetPosition;
	private Vector3 rotay;
	private Vector3 position;
	public GameObject cung;
	public bool isdie;
	private Vector2 pointst;
	private Vector2 pointcheck;
	private Vector2 pointen;
	private bool getdown;
	private float moveacheed;
	public Transform PointCheck;
	private Vector3 pos;
	private Styletouch gettouch = Styletouch.isnull;
	private int index = 1;
	public List<GameObject> Listarrchy = new List<GameObject> ();
	public List<GameObject> AllBody = new List<GameObject> ();
	public Transform ob;
	/// <summary>
	/// force bounds each random force component in OnDie, and forcePosition bounds the point where
	/// that force is applied.
	/// </summary>
	private float force = 50f;
	private float forcePosition = 1f;

	void Start () {
		instance = this;
		PointCheck.transform.SetParent (null);
		transform.position = Uimanager.instance.positionplayer.position;
		SetArChed ();
	}

	public int checkDie = 100;

	public void OnDie () {
		// isdie makes OnDie act only once, and Update also reads it to block input after death.
		if (!isdie) {
			// Enabling joints and gravity, making colliders solid and detaching each part lets the
			// body collapse as a ragdoll.
			for (int ii = 0; ii < AllBody.Count; ii++) {
				if (AllBody [ii].GetComponent<HingeJoint2D> ()) {
					AllBody [ii].GetComponent<HingeJoint2D> ().enabled = true;
					AllBody [ii].GetComponent<Rigidbody2D> ().gravityScale = 1f;
					if (AllBody [ii].GetComponent<Collider2D> ()) {
						AllBody [ii].GetComponent<Collider2D> ().isTrigger = false;
					}
				}
				if (AllBody [ii].GetComponent<Rigidbody2D> ()) {
					AllBody [ii].GetComponent<Rigidbody2D> ().isKinematic = false;
				}
				AllBody [ii].transform.SetParent (null);
			}





			arrchy.transform.SetParent (null);
			cung.AddComponent<Rigidbody2D> ();
			cung.GetComponent<EdgeCollider2D> ().enabled = true;
			cung.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 (Random.Range (-force, force), Random.Range (-force, force)), new Vector2 (Random.Range (-forcePosition, forcePosition), Random.Range (-forcePosition, forcePosition)));
			if (!arrchy.GetComponent<Rigidbody2D> ()) {
				arrchy.AddComponent<Rigidbody2D> ();
				
			}

			arrchy.GetComponent<Rigidbody2D> ().gravityScale = 1f;
			arrchy.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 (Random.Range (-force, force), Random.Range (-force, force)), new Vector2 (Random.Range (-forcePosition, forcePosition), Random.Range (-forcePosition, forcePosition)));


			isdie = true;
			Uimanager.instance.OnLost ();
		}
	}

	private void SetArChed () {
		// Holds the current arrow plus 20 inactive copies. rotay and position keep the arrow's
		// starting local pose, which GetNewArrchy reuses.
		Listarrchy.Add (arrchy);

		for (int i = 0; i < 20; i++) {
		
			Listarrchy.Add (Instantiate (arrchypreabfab));
		}
	
		for (int i = 1; i < Listarrchy.Count; i++) {
		
			Listarrchy [i].SetActive (false);

		}
	
	
		rotay = arrchy.transform.localEulerAngles;
		position = arrchy.transform.localPosition;
	}

	private void GetNewArrchy () {

	
		arrchy = Instantiate (arrchypreabfab);
		arrchy.transform.SetParent (parenachy);
		arrchy.transform.localPosition = new Vector3 (position.x, position.y, 0.385f);
		arrchy.transform.localEulerAngles = rotay;
		arrchy.SetActive (true);
		arrchy.GetComponent<Arrow> ().inshot = false;
	

	}

	public void Shot () {


		// Velocity is the offset from parent to taget times speed, e.g. an offset of (1, 0.5) with
		// speed 4 gives (4, 2).
		Vector2 vt = new Vector2 (taget.position.x - parent.position.x, taget.position.y - parent.position.y);
		SoundManager.Instance.GetSoundArchiShoot ();
		arrchy.SetActive (true);
		if (!arrchy.GetComponent<Rigidbody2D> ()) {
			arrchy.AddComponent<Rigidbody2D> ();
		}
		arrchy.GetComponent<Rigidbody2D> ().gravityScale = 1f;

	
		arrchy.GetComponent<Rigidbody2D> ().velocity = vt * speed;
		arrchy.transform.SetParent (null);
		arrchy.GetComponent<Arrow> ().inshot = true;
		StartCoroutine (DelayForcheck (arrchy));
		Invoke ("GetNewArrchy", 0.1f);

	}

	IEnumerator DelayForcheck (GameObject archyoff) {
		
		yield return new WaitForSeconds (3f);
	}

	void Update () {
		if (Uimanager.instance.isPlay) {
			pos = Input.mousePosition;
			pos.z = 0;
			pos = Camera.main.ScreenToWorldPoint (pos);   
			PointCheck.position = pos;

		
			if (!isdie) {
				if (Input.GetMouseButtonDown (0)) {
			
				
					pointst = PointCheck.position;
					getdown = true;
					// Against a point 1 unit to the left the angle is 180, so subtracting 180
					// resets the bow to level at each press.
					parent.transform.localEulerAngles = new Vector3 (0, 0, AngleBetweenVector2 (pointst, new Vector2 (pointst.x - 1, pointst.y)) - 180);

				}
				if (Input.GetMouseButtonUp (0)) {
					getdown = false;
					pointen = PointCheck.position;
					// Speed is the drag distance times 4, clamped to 1..11, e.g. a drag of 2 gives
					// 8 and a drag of 5 gives 20, which becomes 11.
					speed = Vector2.Distance (pointst, PointCheck.position);
					speed = speed * 4f;
					if (speed > 11) {
						speed = 11;
					}
					if (speed < 1) {
						speed = 1;
					}

					Shot ();
					// Returns the pulled-back arrow holder to rest after the shot.
					ob.transform.localPosition = Vector3.zero;
			

				}


				if (getdown == true) {
					// Only a drag to the left of the start point pulls. The pull is the distance
					// over 30, capped at 0.4, e.g. a drag of 6 gives 0.2.
					if (PointCheck.position.x < pointst.x) {
						moveacheed = Vector2.Distance (pointst, PointCheck.position);
						moveacheed = moveacheed / 30f;
						if (moveacheed >= 0.4f) {
							moveacheed = 0.4f;
						}
				
						ob.transform.localPosition = new Vector3 (0, 0, -moveacheed);
						parent.transform.localEulerAngles = new Vector3 (0, 0, AngleBetweenVector2 (pointst, PointCheck.position) - 180);
					}
				}
			}
		}
	}



	/// <summary>
	/// Returns the angle from +x to vec2 minus vec1, negated when vec2 lies below vec1, so the
	/// result spans -180 to 180.
	/// </summary>
	private float AngleBetweenVector2 (Vector2 vec1, Vector2 vec2) {
		Vector2 diference = vec2 - vec1;
		float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
		return Vector2.Angle (Vector2.right, diference) * sign;
	}

	/// <summary>
	/// Body parts, the arrow and the bow are destroyed separately because OnDie and Shot can detach
	/// them from this object.
	/// </summary>
	void OnDestroy () {
		for (int ii = 0; ii < AllBody.Count; ii++) {
			Destroy (AllBody [ii]);
		}
		Destroy (arrchy);
		Destroy (cung);
	}

}
