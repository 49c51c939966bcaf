/*
 * A singleton that holds the game state and UI: score, HP slider, sound toggle, the first-time
 * how-to-play screen, the lost panel and replay. Awake writes defaults for the PlayerPrefs keys
 * "scoreMax", "Sound" and "Howplay". OnLost leads to ActionOnLost two seconds later, and that
 * starts OnLosts, which counts up the kills and saves a new best. Replay resets the score and
 * refills the slider. Through DelayOnRePlay it also recreates the player, clears "destroid"-tagged
 * objects and the spawner, and keeps isPlay false for one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Uimanager : MonoBehaviour
{
    public int score = 0;
    public Text txtScore;
    public Text txtDelayScore;
    public Text txtMaxScore;
    public static Uimanager instance;
    public bool isPlay;
    public GameObject PaneLost;
    public GameObject makeplayer;
    public Transform positionplayer;
    public Slider sliderHp;
    public Image imgSlider;
    public System.Random rnd = new System.Random();
    /// <summary>
    /// ActionOnLost calls ShowFullBaner on every delay-th loss, but only once the score reaches
    /// delayScore.
    /// </summary>
    public int delay = 2;
    public int delayScore = 10;
    public GameObject btnPlay;
    public GameObject setSound;
    int checkADS;
    int count;
    private float scaleStep = 0.1f;
    /// <summary>
    /// Number of losses until the next extra ShowFullBaner call. After each call it is rerolled to
    /// a value from 1 to 4.
    /// </summary>
    int adsD = 1;
    void Awake()
    {
        instance = this;
        // Defaults are written only for missing keys, so saved values survive restarts.
        if (!PlayerPrefs.HasKey("scoreMax"))
        {
            PlayerPrefs.SetInt("scoreMax",0);
        }

        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        if (!PlayerPrefs.HasKey("Howplay"))
        {
            PlayerPrefs.SetInt("Howplay", 0);
        }
        PlayerPrefs.Save();

        int cc = 0;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (i > 2 || j < 3)
                {
                    cc++;
                }
            }
        }
        Debug.Log("cccc " + cc);
        Debug.Log("ctt " + 247);
    }
    void Start()
    {
        score = 0;
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            setSound.transform.GetChild(0).gameObject.SetActive(true);
            setSound.transform.GetChild(1).gameObject.SetActive(false);
            // Sound is switched by the main camera's AudioListener, so every AudioSource is muted
            // or unmuted together.
            Camera.main.gameObject.GetComponent<AudioListener>().enabled = true;
        }
        else
        {
            setSound.transform.GetChild(0).gameObject.SetActive(false);
            setSound.transform.GetChild(1).gameObject.SetActive(true);
            Camera.main.gameObject.GetComponent<AudioListener>().enabled = false;
        }
    }

    /// <summary>
    /// Flips the stored setting, saves it, then applies it the same way Start does.
    /// </summary>
    public void SetSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        PlayerPrefs.Save();

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            setSound.transform.GetChild(0).gameObject.SetActive(true);
            setSound.transform.GetChild(1).gameObject.SetActive(false);
            Camera.main.gameObject.GetComponent<AudioListener>().enabled = true;
        }
        else
        {
            setSound.transform.GetChild(0).gameObject.SetActive(false);
            setSound.transform.GetChild(1).gameObject.SetActive(true);
            Camera.main.gameObject.GetComponent<AudioListener>().enabled = false;
        }
    }
    /// <summary>
    /// Steps the slider by one, |value| times, waiting 0.005 seconds each time. WaitForSeconds
    /// waits at least one frame, so -100 takes at least 100 frames. The fill turns red after a loss
    /// and green after a gain.
    /// </summary>
    public IEnumerator ChangeValueSlide(int value)
    {
        if (value < 0)
        {
            for (int i = 0; i < Mathf.Abs(value); i++)
            {
                yield return new WaitForSeconds(0.005f);
                sliderHp.value--;
            }
            imgSlider.color = Color.red;
        }
        else
        {
            for (int i = 0; i < Mathf.Abs(value); i++)
            {
                yield return new WaitForSeconds(0.005f);
                sliderHp.value++;
            }
            imgSlider.color = Color.green;
        }
    }
    public void OnPlay()
    {
        Invoke("GetPlay", 0.3f);
    }
    /// <summary>
    /// Closes the how-to-play screen and unpauses time.
    /// </summary>
    public void OpPlayOnHowPlay(){
        GetComponent<Animator>().SetBool("hpl", false);
        Time.timeScale = 1;
    }
    void GetPlay()
    {
        isPlay = true;
        // Shown only on the first play. Time.timeScale 0 pauses the game until OpPlayOnHowPlay
        // runs.
        if(PlayerPrefs.GetInt("Howplay") == 0){
            GetComponent<Animator>().SetBool("hpl", true);
            Time.timeScale = 0;
            PlayerPrefs.SetInt("Howplay", 1);
            PlayerPrefs.Save();
        }
    }
    public void UpdateScore()
    {
        score++;
        txtScore.text = score.ToString();
        // Animates the first inactive child of the score text. If all of them are active, none is
        // animated.
        foreach (Transform tran in txtScore.transform)
        {
            if (!tran.gameObject.activeInHierarchy)
            {

                StartCoroutine(DelayScaleScore(tran.gameObject));
                break;
            }
        }
    }
    IEnumerator DelayScaleScore(GameObject ob)
    {
        ob.SetActive(true);
        // Seven steps up then seven down by 0.1, peaking at scale 1.7. Afterwards the scale is set
        // to exactly one to remove any float drift.
        for (int i = 0; i < 14; i++)
        {
            yield return new WaitForSeconds(0.002f);
            if (i < 7)
            {
                txtScore.transform.localScale += new Vector3(scaleStep, scaleStep, scaleStep);
            }
            else
            {
                txtScore.transform.localScale += new Vector3(-scaleStep, -scaleStep, -scaleStep);
            }
        }
        txtScore.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(1f);
        ob.SetActive(false);
    }


    public void OnLost()
    {
        txtScore.gameObject.SetActive(false);
        Invoke("ActionOnLost", 2f);
    }
    void ActionOnLost()
    {
        PaneLost.SetActive(true);
        checkADS++;
        // With delay 2 and delayScore 10, every second loss with 10 or more kills calls
        // ShowFullBaner.
        if (score >= delayScore && checkADS % delay == 0)
        {
            AdmodADS.instance.ShowFullBaner();
        }
        count++;
        // A second counter, independent of the score check, that calls ShowFullBaner after adsD
        // losses.
        if (count == adsD)
        {
            adsD = rnd.Next(1, 5);
            count = 0;
            AdmodADS.instance.ShowFullBaner();
        }
        StartCoroutine(OnLosts());
    }

    public void Replay()
    {
        txtScore.gameObject.SetActive(true);
        AdmodADS.instance.Hidebaner();
        PaneLost.SetActive(false);
        StartCoroutine(DelayOnRePlay());
        score = 0;
        txtScore.text = score.ToString();
        StartCoroutine(ChangeValueSlide(100));
        GetComponent<Animator>().SetBool("newBest", false);
        btnPlay.SetActive(false);
    }
    IEnumerator DelayOnRePlay()
    {
        // isPlay stays false while the scene is rebuilt, so MakeEnamy spawns nothing for that
        // second.
        isPlay = false;
        if (Controil.instance)
        {
            Vector3 position = Controil.instance.gameObject.transform.position;
            Destroy(Controil.instance.gameObject);

            // The new player is placed where the old one stood.
            Instantiate(makeplayer, position, Quaternion.identity);
        }
        List<GameObject> deleteall = new List<GameObject>();
        deleteall.AddRange(GameObject.FindGameObjectsWithTag("destroid"));
        for (int i = 0; i < deleteall.Count; i++)
        {
            Destroy(deleteall[i]);
        }
        ManagerEnamy.instance.OnRePlay();
        yield return new WaitForSeconds(1f);
        isPlay = true;
    }
    IEnumerator OnLosts()
    {

        txtDelayScore.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        bool newBest = false;

        txtMaxScore.color = Color.green;

        // Shows the stored best before this round is compared with it.
        txtMaxScore.text = PlayerPrefs.GetInt("scoreMax").ToString() + " is your Best Score!";

        // Compared before saving, so the flag is true only for a strictly higher score.
        if (score > PlayerPrefs.GetInt("scoreMax"))
        {
            newBest = true;
        }
        // Below 15 the count goes up by 1 each tick. Otherwise it takes 15 ticks of score / 15
        // using integer division. For example, 40 kills climb by 2 to 30, and the final text below
        // jumps to 40.
        if (score < 15)
        {
            int value = 0;
            for (int i = 0; i < score; i++)
            {
                yield return new WaitForSeconds(0.1f);
                value += 1;
                txtDelayScore.text = value.ToString() + " kills";
                SoundManager.Instance.GetSoundScore();
            }
        }
        else
        {
            int delay = score / 15;
            int value = 0;
            for (int i = 0; i < 15; i++)
            {
                yield return new WaitForSeconds(0.1f);
                value += delay;
                txtDelayScore.text = value.ToString() + " kills";
                txtDelayScore.color = Color.green;
                SoundManager.Instance.GetSoundScore();
            }
        }


        txtDelayScore.color = Color.green;
        txtDelayScore.text = score.ToString() + " kills";

        txtDelayScore.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        Debug.Log(newBest);
        if (newBest)
        {
            PlayerPrefs.SetInt("scoreMax", score);
            PlayerPrefs.Save();

            SoundManager.Instance.newBest.Play();
            GetComponent<Animator>().SetBool("newBest", true);
            txtMaxScore.color = Color.green;
            txtMaxScore.text = PlayerPrefs.GetInt("scoreMax").ToString() + " is your New Best!";
        }
        btnPlay.SetActive(true);
    }
}
