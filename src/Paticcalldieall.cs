using UnityEngine;

public class Paticcalldieall : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Plays the kill-all sound, flies up and left, and is gone after 3 seconds.
        SoundManager.Instance.killAll.Play();
        Destroy(gameObject, 3);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(new Vector2(-6, 18) * Time.deltaTime);
    }
}
