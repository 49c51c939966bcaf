/*
 * Plays sounds as a singleton with round-robin pools of AudioSources. Awake fills each pool from
 * the children of a named child object. Each Get method plays the next source in its pool and then
 * moves its index, going back to 0 after the last one. That way sounds fired close together use
 * different sources instead of cutting each other off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource HP;
    public AudioSource killAll;
    public AudioSource newBest;
    private List<AudioSource> listachy = new List<AudioSource>();
    private List<AudioSource> archyColisionWall = new List<AudioSource>();
    private List<AudioSource> hit = new List<AudioSource>();
    private List<AudioSource> score = new List<AudioSource>();
    void Awake()
    {
        // Set in Awake so other scripts can use Instance from their Start.
        Instance = this;
        GetSoundData("Archy", listachy);
        GetSoundData("wall", archyColisionWall);
        GetSoundData("hit", hit);
        GetSoundData("score", score);
    }
    void GetSoundData(string name, List<AudioSource> pool)
    {
        // Looks up a direct child by name, and every one of that child's children must carry an
        // AudioSource.
        foreach (Transform child in transform.FindChild(name))
        {
            pool.Add(child.GetComponent<AudioSource>());
        }

    }
    /// <summary>
    /// One cursor for each pool, kept between 0 and Count - 1.
    /// </summary>
    private int getsound, getsoundwall, getSoundHit, getSoundScore;
    public void GetSoundArchiShoot()
    {
        // With three sources, successive calls play sources 0, 1, 2, 0 and so on.
        listachy[getsound].Play();
        getsound++;
        if (getsound == listachy.Count)
        {
            getsound = 0;
        }
    }
    public void GetSoundWall()
    {
        archyColisionWall[getsoundwall].Play();
        getsoundwall++;
        if (getsoundwall == archyColisionWall.Count)
        {
            getsoundwall = 0;
        }

    }
    public void GetSoundHit()
    {
        hit[getSoundHit].Play();
        getSoundHit++;
        if (getSoundHit == hit.Count)
        {
            getSoundHit = 0;
        }

    }
    public void GetSoundScore()
    {

        score[getSoundScore].Play();
        getSoundScore++;
        if (getSoundScore == score.Count)
        {
            getSoundScore = 0;
        }
    }
  
    // Use this for initialization
    void Start()
    {

    }

}
