/*
 * A walking enemy. It moves along its local x until its x is within 0.1 of the player's x recorded
 * at Start, waits there for 4 seconds, then moves on. Ondie scores once, drops the axe as a loose
 * physics object, and removes the enemy 2 seconds after a short delay.
 */
using UnityEngine;

public class Enmayrun : MonoBehaviour
{
    public float speed;
    float force = 100;
    float forcePosition = 1;
    public int hPmax;
    public Animator amin;
    public GameObject ax;
    public int checkdie = 0;
    bool isdie = false;
    float taget;
    float time;
    bool call = true;

    public void Ondie()
    {
        if (!isdie)
        {
            isdie = true;
            Uimanager.instance.UpdateScore();

            if (!ax.GetComponent<Rigidbody2D>())
            {
                ax.AddComponent<Rigidbody2D>();
            }
            ax.transform.SetParent(null);
            Invoke("OnDestroi", 0.1f);
        }
        // Runs on every call, so the enemy stops even when it is already dead.
        speed = 0;
    }
    void OnDestroi()
    {
        // Adds a 3D Rigidbody before the delayed Destroy.
        gameObject.AddComponent<Rigidbody>();
        Destroy(gameObject, 2);
    }
    void Start()
    {
        checkdie = 0;
        // Target read once, so later player movement does not change where the enemy stops.
        taget = Controil.instance.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        // After the 4-second wait, call is false and this branch never runs again, so the enemy
        // keeps walking.
        if (transform.position.x <= taget + 0.1f && call)
        {
            time += Time.deltaTime;
            if (time >= 4f)
            {
                call = false;
            }
        }
        else
        {
          
            transform.Translate(speed * Time.deltaTime, 0, 0);
        }
    }
}
