/*
 * Spawns enemies as a singleton. Its child transforms become the pool of free spawn points. Every
 * interval it spawns an EnamyShoot enemy at a random free point and removes that point from the
 * pool until the enemy's OnDie adds it back. The interval shrinks as the score rises. Every tenth
 * spawn also creates a moving enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerEnamy : MonoBehaviour
{
    public GameObject enamy;
    public float timeDelay = 2;
    public static ManagerEnamy instance;
    public int enamySceen = 4;

    /// <summary>
    /// Free spawn points. Filled from the children, drained by MakeEnamy, refilled by
    /// EnamyShoot.OnDie.
    /// </summary>
    public List<Transform> tranformEnamy = new List<Transform>();
    public List<GameObject> enamyOnSceen = new List<GameObject>();
    public GameObject enamyMove;
    public Transform enamyMovePosition;
    int check;
    // Use this for initialization
    void Start()
    {
        Debug.Log("dfđfg");
        instance = this;
        GetArchyPosition();
        // The first spawn waits 10 seconds. After that MakeEnamy reschedules itself.
        Invoke("MakeEnamy", 10f);
    }

    void GetArchyPosition()
    {
        foreach (Transform point in transform)
        {
            tranformEnamy.Add(point);
        }

    }
    void MakeEnamy()
    {
        // Float division. With timeDelay 2, a score of 10 gives 2 - 0.5 = 1.5 seconds, and any
        // score of 20 or more is clamped to 1 second.
        float speedDelay = (timeDelay - (Uimanager.instance.score) / 20f);
        if (speedDelay < 1)
        {
            speedDelay = 1;
        }
        // Spawns while the count is at most enamySceen, so with 4 a fifth enemy can still appear.
        // Nothing spawns unless play is active.
        if (enamyOnSceen.Count <= enamySceen && Uimanager.instance.isPlay)
        {
            int rd = Random.RandomRange(0, tranformEnamy.Count);
            // Picks again when the chosen point has been destroyed, because Unity compares
            // destroyed objects equal to null.
            while (tranformEnamy[rd] == null)
            {
                rd = Random.RandomRange(0, tranformEnamy.Count);
            }
            GameObject newEnamy = Instantiate(enamy, tranformEnamy[rd].position, Quaternion.identity);
            newEnamy.GetComponent<EnamyShoot>().instantiatePositon = tranformEnamy[rd];
            tranformEnamy.Remove(tranformEnamy[rd]);
            enamyOnSceen.Add(newEnamy);
            check++;
            if (check % 10 == 0)
            {
                GameObject newEnamyMove = Instantiate(enamyMove, enamyMovePosition.position, Quaternion.identity);
                newEnamyMove.transform.eulerAngles = new Vector3(0, -20, 0);
            }
        }
        // Rescheduled even when nothing spawned, so the spawner keeps checking at the current
        // interval.
        Invoke("MakeEnamy", speedDelay);

    }
    /// <summary>
    /// Starts over for a new round: empties both lists, restarts the tenth-spawn count, and reloads
    /// every child as a free point.
    /// </summary>
    public void OnRePlay()
    {
        tranformEnamy.Clear();
        enamyOnSceen.Clear();
        check = 0;
        GetArchyPosition();
    }

}
