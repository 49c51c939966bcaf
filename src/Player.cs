using UnityEngine;

public class Player : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// A new Rigidbody2D with zero velocity lets the body fall under gravity from rest.
    /// </summary>
    public void Shot()
    {
       gameObject.AddComponent<Rigidbody2D>();
       GetComponent<Rigidbody2D>().velocity = Vector2.zero;

    }
    // Update is called once per frame
    void Update()
    {
     
    }
}
