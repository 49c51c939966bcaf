/*
 * Runs one archer enemy. After a random delay it aims its bow holder at a point supplied by the
 * projectile's BallLauncher, pulls for one second, fires, and spawns a new projectile from the
 * prefab. It repeats this until it dies. Start schedules EnableShot, EnableShot schedules Shot,
 * Shot calls GetArchy, and GetArchy schedules the next EnableShot two seconds later. The isdie
 * flag makes any of these calls that are still pending do nothing. OnDie turns the body into
 * ragdoll physics, scores once, gives the spawn point back to ManagerEnamy, and starts the
 * three-stage OnDestroid teardown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnamyShoot : MonoBehaviour
{


    /// <summary>
    /// The projectile currently on the bow. GetArchy replaces it after every shot, and OnDie
    /// unparents it.
    /// </summary>
    public GameObject archy;
    public GameObject preab;
    public GameObject parent;
    public GameObject groud;
    /// <summary>
    /// Aim point read from BallLauncher.GetPosition in EnableShot, and turned into the target
    /// angle.
    /// </summary>
    private Vector2 positionLookAt;
    public List<GameObject> listachy = new List<GameObject>();
    private Vector2 backtaget;
    public bool GetShot;
    public Transform tagetkeocung;
    public GameObject cung;
    public Transform instantiatePositon;
    public List<GameObject> AllBody = new List<GameObject>();
    /// <summary>
    /// Local position and rotation of the first projectile, captured in Start. Every projectile
    /// made by GetArchy is placed at positionlast.
    /// </summary>
    private Vector3 positionlast;
    private Vector3 rotaylast;
    public bool haveitem;
    public GameObject showarchy;
    public bool isdie;
    public List<GameObject> hpEffct = new List<GameObject>();
    /// <summary>
    /// Read only by OnDestroid, which compares it with 3.
    /// </summary>
    public int checkdie = 0;
    /// <summary>
    /// Half-width of the random impulse ranges used when the bow and projectile are flung on death.
    /// </summary>
    private float force = 50;
    private float forcePosition = 1;
    /// <summary>
    /// Counts OnDestroid calls, and the count selects which teardown stage runs.
    /// </summary>
    private int diecheckdestrid = 0;
    /// <summary>
    /// Cleared by the first OnDie, so score, item drop and physics setup happen once even if OnDie
    /// is called again.
    /// </summary>
    private bool addScore = true;
    // Use this for initialization
    private int index;
    void Start()
    {

        // Staggers the first shot by a random 1 to 3 seconds.
        Invoke("EnableShot", UnityEngine.Random.Range(1f, 3f));



        // Captured before any shot so later projectiles reuse the starting pose.
        positionlast = archy.transform.localPosition;
        rotaylast = archy.transform.localEulerAngles;
        Invoke("ShowArchy", 0.1f);
        // The integer Range excludes 6, so rd is 0 to 5. That gives this enemy a one in six chance
        // to carry an item and run its Animator.
        int rd = UnityEngine.Random.Range(0, 6);
        if (rd == 1)
        {
            haveitem = true;
            GetComponent<Animator>().enabled = true;
        }

    }




    /// <summary>
    /// Runs 0.1 seconds after Start and enables the Canhcung component on showarchy.
    /// </summary>
    private void ShowArchy()
    {
        showarchy.GetComponent<Canhcung>().enabled = true;
    }
    /// <summary>
    /// Update eases currStrength toward maxStrength at recoveryRate degrees per second. It is the
    /// bow holder's z angle.
    /// </summary>
    public float currStrength;
    public float maxStrength;
    public float recoveryRate;
    /// <summary>
    /// Pull speed from BallLauncher.GetData. Update divides it by 50 to get units per second.
    /// </summary>
    private float speedmoveachy;

    public void OnDie()
    {
        if (addScore)
        {
            if (haveitem)
            {

                // Drops the item at the enemy's position and hides the item marker so it cannot
                // drop twice.
                Manageritem.instance.ShowItemKillAll(transform.position);
                haveitem = false;
                GetComponent<Animator>().enabled = false;

                transform.FindChild("Canvas").gameObject.SetActive(false);
            }

            addScore = false;
            Uimanager.instance.UpdateScore();
            for (int i = 0; i < AllBody.Count; i++)
            {
                // Skips limbs that are already destroyed, because Unity reports them as null.
                if (AllBody[i])
                {
                    if (AllBody[i].GetComponent<HingeJoint2D>())
                    {
                        AllBody[i].GetComponent<HingeJoint2D>().enabled = true;
                    }
                    if (AllBody[i].GetComponent<Rigidbody2D>())
                    {
                        AllBody[i].GetComponent<Rigidbody2D>().isKinematic = false;
                    }
                    // Limbs are put under the root so that destroying the root in OnDestroid also
                    // removes any limb still alive.
                    AllBody[i].transform.SetParent(gameObject.transform);
                }

            }
            if (archy)
            {
                // Unparented so the projectile falls on its own instead of following the ragdoll.
                archy.transform.SetParent(null);
            }


            if (cung)
            {
                cung.AddComponent<Rigidbody2D>();
                cung.GetComponent<EdgeCollider2D>().enabled = true;
                // The x impulse is between -50 and 50 and the y impulse between 10 and 50, so the
                // bow is always knocked upward. It is applied at a random offset within one unit,
                // which also spins it.
                cung.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(10f, force)), new Vector2(UnityEngine.Random.Range(-forcePosition, forcePosition), UnityEngine.Random.Range(-forcePosition, forcePosition)));


            }
            if (archy)
            {
                if (!archy.GetComponent<Rigidbody2D>())
                {
                    archy.AddComponent<Rigidbody2D>();
                }
                archy.AddComponent<BallLauncher>().enabled = false;
                // The projectile had zero gravity while aimed. Setting gravity to 1 lets it drop.
                archy.GetComponent<Rigidbody2D>().gravityScale = 1;
                archy.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force)), new Vector2(UnityEngine.Random.Range(-forcePosition, forcePosition), UnityEngine.Random.Range(-forcePosition, forcePosition)));

            }
            isdie = true;
            // Teardown timeline: stage one at 3.2 s, stage two 4 s later (7.2 s), and the root is
            // destroyed 5 s after that (12.2 s).
            Invoke("OnDestroid", 3.2f);
            // Returning the spawn point and leaving enamyOnSceen lets ManagerEnamy.MakeEnamy spawn
            // here again and count one fewer enemy.
            ManagerEnamy.instance.tranformEnamy.Add(instantiatePositon);
            ManagerEnamy.instance.enamyOnSceen.Remove(gameObject);
            Invoke("DropGround", 1f);
        }
    }
    /// <summary>
    /// Stage one disables the joints so limbs come apart, then adds the bow and projectile to
    /// AllBody. Stage two schedules every part that has a collider to be removed. Stage three
    /// destroys the root.
    /// </summary>
    public void OnDestroid()
    {
        diecheckdestrid++;
        if (diecheckdestrid == 1)
        {
            for (int i = 0; i < AllBody.Count; i++)
            {
                if (AllBody[i].GetComponent<HingeJoint2D>())
                {
                    AllBody[i].GetComponent<HingeJoint2D>().enabled = false;
                }

            }

            if (checkdie > 3)
            {
                for(int i = 0;i< hpEffct.Count; i++){
                }
            }

            AllBody.Add(cung);
            if (archy)
            {
                AllBody.Add(archy);
                archy.transform.SetParent(null);

            }
            Invoke("OnDestroid", 4f);
        }
        if (diecheckdestrid == 2)
        {

            for (int i = 0; i < AllBody.Count; i++)
            {
                if (AllBody[i] && AllBody[i].GetComponent<Collider2D>())
                {
                    // The integer Range gives a whole-second delay of 0 to 3, so parts vanish at
                    // different times.
                    StartCoroutine(DelayDestroid(AllBody[i], UnityEngine.Random.Range(0, 4)));
                }

            }
            Invoke("OnDestroid", 5);
        }
        if (diecheckdestrid == 3)
        {
            Destroy(gameObject);

        }

    }
    /// <summary>
    /// Runs one second after death. It gives the ground piece a body so it falls, tilted by a
    /// random whole angle from -10 to 9 degrees.
    /// </summary>
    private void DropGround()
    {
        groud.AddComponent<Rigidbody2D>();
        groud.transform.Rotate(0, 0, UnityEngine.Random.Range(-10, 10));
    }


    IEnumerator DelayDestroid(GameObject part, float time)
    {

        yield return new WaitForSeconds(time);
        // As a trigger the part stops colliding, so it can drop through the scene during its last
        // second before being destroyed.
        part.GetComponent<Collider2D>().isTrigger = true;
        yield return new WaitForSeconds(1f);
        Destroy(part);
    }
    void RandumPosition()
    {
        if (!GetShot)
        {
            // The integer Range gives x from 6 to 15, and the float Range gives y from 2.5 to 7.
            transform.position = new Vector3(UnityEngine.Random.Range(6, 16), UnityEngine.Random.Range(2.5f, 7f), transform.position.z);

        }

    }
    void GetArchy()
    {
        if (!isdie)
        {
            // The new projectile starts with no gravity and no velocity and sits in the bow holder
            // at the stored pose. Its launcher stays off until EnableShot enables it.
            GameObject newAchy = Instantiate(preab);
            newAchy.GetComponent<Rigidbody2D>().gravityScale = 0;
            newAchy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            newAchy.transform.SetParent(parent.transform);
            newAchy.transform.localPosition = positionlast;

            newAchy.transform.localEulerAngles = new Vector3(0, -90, 0);
            newAchy.GetComponent<BallLauncher>().enabled = false;
            newAchy.GetComponent<BallLauncher>().inshow = false;
            newAchy.SetActive(true);
            archy = newAchy;
            Invoke("EnableShot", 2);
        }

    }
    void EnableShot()
    {
        if (!isdie)
        {
            GetShot = true;
            StartCoroutine(Delay());

            archy.SetActive(true);
            archy.transform.localEulerAngles = new Vector3(0, -90, 0);
            archy.GetComponent<BallLauncher>().enabled = true;
            archy.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
            positionLookAt = archy.GetComponent<BallLauncher>().GetPosition();
            // AngleBetweenVector2 returns -180 to 180, so the target lies between -360 and 0. For
            // example, an aim point straight left of the holder gives 180 - 180 = 0.
            maxStrength = AngleBetweenVector2(parent.transform.position, positionLookAt) - 180;

            speedmoveachy = archy.GetComponent<BallLauncher>().GetData();
            Invoke("Shot", 1f);
        }

    }
    private void Shot()
    {
        if (!isdie)
        {
            SoundManager.Instance.GetSoundArchiShoot();
            archy.GetComponent<BallLauncher>().enabled = true;
            archy.GetComponent<BallLauncher>().Launch();
            // Puts the string pull point back to its rest position after release. Update moved it
            // while drawing.
            tagetkeocung.transform.localPosition = new Vector3(0.235f, 0.026f, 0);
            Invoke("GetArchy", 0);
        }

    }
    /// <summary>
    /// Ends the one-second drawing window that Update animates.
    /// </summary>
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1f);
        GetShot = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (GetShot)
        {
            // For example, with recoveryRate 90 and a target 90 degrees away, the turn takes one
            // second. currStrength is kept between shots, so each turn starts from the last angle.
            currStrength = Mathf.MoveTowards(currStrength, maxStrength, recoveryRate * Time.deltaTime);
            parent.transform.localEulerAngles = new Vector3(0, 0, currStrength);
            // Moves the string and the projectile at the same speed, so the projectile follows the
            // draw.
            tagetkeocung.transform.Translate(speedmoveachy / 50 * Time.deltaTime, 0, 0);
            if (archy)
            {
                archy.transform.Translate(0, 0, -(speedmoveachy / 50) * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Vector2.Angle is unsigned (0 to 180), so the sign is added from whether vec2 lies below
    /// vec1. For example, (0,0) to (0,-1) gives 90 × -1 = -90.
    /// </summary>
    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }




}
