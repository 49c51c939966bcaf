using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The items: the kill-all item an enemy drops, the hp pickup, and the kill-all itself.
/// </summary>
public class Manageritem : MonoBehaviour
{
    public static Manageritem instance;
    public GameObject itemKillAll;
    public GameObject itemHp;
    public GameObject paticcalDieAll;
    void Awake()
    {
        instance = this;
    }
    public void ShowItemKillAll(Vector3 position)
    {
        Instantiate(itemKillAll, position, Quaternion.identity);
    }
    /// <summary>
    /// While the player lives, a hidden hp pickup comes back at its spawn point.
    /// </summary>
    public void CheckHp(Vector3 position)
    {
        if (!Controil.instance.isdie && !itemHp.activeSelf)
        {
            itemHp.SetActive(true);
            itemHp.GetComponent<FlyflowSin>().OnEnableHp();
        }
    }
    /// <summary>
    /// Kills every enemy archer on screen, one after another, as a dieAll arrow does.
    /// </summary>
    public IEnumerator ItemArchy()
    {
        // A copy, because OnDie removes each enemy from enamyOnSceen.
        List<GameObject> enamys = new List<GameObject>(ManagerEnamy.instance.enamyOnSceen);
        for (int i = 0; i < enamys.Count; i++)
        {
            if (enamys[i])
            {
                Instantiate(paticcalDieAll, enamys[i].transform.position, Quaternion.identity);
                enamys[i].GetComponent<EnamyShoot>().checkdie += 2;
                enamys[i].GetComponent<EnamyShoot>().OnDie();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
