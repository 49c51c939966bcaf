using UnityEngine;

/// <summary>
/// This component has no behaviour yet.
/// </summary>
public class CheckHandEnamy : MonoBehaviour {

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
