using UnityEngine;

public class BallLauncher : MonoBehaviour
{

	public Rigidbody2D ball;
	public Vector2 target;
	public bool debugPath;
	float tagetCheck;
	public bool inshow;
	private float distance;

	public float h = 25f;
	public float gravity = -18f;




	/// <summary>
	/// The start velocity and flight time of an arc that peaks h above the launch point.
	/// </summary>
	struct LaunchData
	{
		public readonly Vector3 initialVelocity;
		public readonly float timeToTarget;

		public LaunchData (Vector3 initialVelocity, float timeToTarget)
		{
			this.initialVelocity = initialVelocity;
			this.timeToTarget = timeToTarget;
		}
	}

	void Start ()
	{
		ball = GetComponent<Rigidbody2D> ();

		// Gravity stays off until Launch so the ball keeps still until it is thrown.
		ball.gravityScale = 0f;

	}

	void Update ()
	{
		if (inshow == true) {
			transform.rotation = Quaternion.LookRotation (ball.velocity);
			
		}

		if (transform.position.y < -2) {
			Destroy (gameObject);
		}
	}

	public void Launch ()
	{
		transform.SetParent (null);
		if (ball && ball.GetComponent<Rigidbody2D> ()) {

			// This changes 3D physics gravity, which Rigidbody2D does not use; the arc math reads
			// the gravity field directly.
			Physics.gravity = Vector3.up * gravity;
			ball.gravityScale = 1f;
			ball.velocity = CalculateLaunchData ().initialVelocity;
			inshow = true;
		}
	}

	LaunchData CalculateLaunchData ()
	{
		// displacementY is the target height minus 0.5 measured from the ball; the fall time needs
		// displacementY < h, or its square root is NaN.
		float displacementY = target.y - 0.5f - ball.position.y;
		Vector3 displacementX = new Vector3 (target.x - ball.position.x, 0);
		// Time is the rise to height h plus the fall from h to displacementY, with gravity negative.
		float time = Mathf.Sqrt (-2 * h / gravity) + Mathf.Sqrt (2 * (displacementY - h) / gravity);
		Vector3 initialVelocity = Vector3.up * Mathf.Sqrt (-2 * gravity * h);
		Vector3 initialVelocityXZ = displacementX / time;

		return new LaunchData (initialVelocityXZ + initialVelocity * -Mathf.Sign (gravity), time);
	}

	void DrawPath ()
	{
		LaunchData launchData = CalculateLaunchData ();
		Vector3 previousDrawPoint = ball.position;

		int resolution = 10;
		for (int i = 1; i <= resolution; i++) {
			float simulationTime = i / (float)resolution * launchData.timeToTarget;
			Vector2 displacement = launchData.initialVelocity * simulationTime + Vector3.up * gravity * simulationTime * simulationTime / 2f;
			Vector2 drawPoint = ball.position + displacement;
			Debug.DrawLine (previousDrawPoint, drawPoint, Color.green);
			previousDrawPoint = drawPoint;
		}
	}

	public Vector2 GetPosition ()
	{
		// The value is a whole number 0 to 3, so roll <= 1 has about half odds of the near range
		// -3..-1.
		float roll = Random.Range (0, 4);
		if (roll <= 1) {
			distance = Random.Range (-3, 0);
		} else {
			distance = Random.Range (-7, 2.5f);
		}
	
		target = new Vector2 (distance, 0);
		h = Random.Range (0.5f, 5f);
		
		LaunchData launchData = CalculateLaunchData ();

		// Returns the point reached after one tenth of the flight time, not the landing point.
		float simulationTime = 0.1f * launchData.timeToTarget;
		Vector2 displacement = launchData.initialVelocity * simulationTime + Vector3.up * gravity * simulationTime * simulationTime / 2f;
		Vector2 drawPoint = ball.position + displacement;
		return drawPoint;
	}

	public float GetData ()
	{
	
		// A rough size of the throw: peak height plus how far the target is along x.
		return Mathf.Abs (h) + Mathf.Abs (distance);
	}
}
