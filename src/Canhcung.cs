/*
 * Each frame draws a line through tagetdich, taget and taget2 in that order. Update writes three
 * points, so lengthOfLineRenderer must be at least 3.
 */
using UnityEngine;

public class Canhcung : MonoBehaviour {

	public GameObject taget;
	public GameObject taget2;
	public GameObject tagetdich;
	public LineRenderer lineRenderer;
	Vector3[] points;
	public Color c1 = Color.yellow;
	public Color c2 = Color.red;
	public int lengthOfLineRenderer = 3;


	void Start () {
		lineRenderer.SetWidth (0.04f, 0.04f);
		lineRenderer.SetVertexCount (lengthOfLineRenderer);
		points = new Vector3[lengthOfLineRenderer];

	
	}

	void Update () {

		points [0] = tagetdich.transform.position;
		points [1] = taget.transform.position;
		points [2] = taget2.transform.position;

		lineRenderer.SetPositions (points);

	}
}
