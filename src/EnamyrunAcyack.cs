/*
 * Hurts the player when this object collides with a part tagged "playerbody". It takes 100 from
 * the root Controil's checkDie and, once that reaches zero or less, kills the player and flings
 * the hit part. Every such hit also calls Manageritem.CheckHp and shows an effect for one second.
 */
using UnityEngine;

public class EnamyrunAcyack : MonoBehaviour
{
    public GameObject instanceefct;
    /// <summary>
    /// A large impulse range, so the hit limb is thrown hard on a kill.
    /// </summary>
    float force = 5000;
    float forcePosition = 1;
    // Use this for initialization
    void Start()
    {

    }


    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "playerbody")
        {
           Debug.Log("DDDD");
              // The tagged collider is a child, so the player's state is read from the root
              // object.
              if (coll.transform.root.gameObject.GetComponent<Controil>())
            {
                coll.transform.root.gameObject.GetComponent<Controil>().checkDie -= 100;
                if (coll.transform.root.gameObject.GetComponent<Controil>().checkDie <= 0)
                {
                    // Sends the 100 HP lost to the slider animation to empty it before OnDie.
                    Uimanager.instance.StartCoroutine(Uimanager.instance.ChangeValueSlide(-100));
                    coll.transform.root.gameObject.GetComponent<Controil>().OnDie();
                    coll.gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force)), new Vector2(UnityEngine.Random.Range(-forcePosition, forcePosition), UnityEngine.Random.Range(-forcePosition, forcePosition)));
                }
            }
            // Runs for every playerbody hit, whether or not a Controil was found or the player
            // died.
            Manageritem.instance.CheckHp(transform.position);
            GameObject effct = Instantiate(instanceefct, transform.position, Quaternion.identity);
            Destroy(effct, 1);
        }

    }

}
