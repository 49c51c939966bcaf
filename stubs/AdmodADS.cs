// Stand-in for the ad service: no real ad is shown; it says in the output what it would do.
using UnityEngine;

public class AdmodADS : MonoBehaviour
{
    public static AdmodADS instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowFullBaner()
    {
        Debug.Log("ad: full-screen ad");
    }

    public void Hidebaner()
    {
        Debug.Log("ad: banner hidden");
    }
}
