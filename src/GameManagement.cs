/*
 * Runs the tapping round. Each click or touch raises filled by clickPower, filled drains by
 * losePower per second, and its level picks the yellow, green or red state. Every state change
 * restarts a repeating Timer that fills a circle. When the circle reaches 1, Finish shows the
 * matching result, stops this component and loads scene 0 two seconds later. In ultimate mode,
 * green enables the Ultimate component instead, and AudioManagment and Ultimate both read working.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameManagement : MonoBehaviour {
    public Image field;
    public enum Working
    {
         yelloowState,greenState,redState
    }
    public Working working = Working.redState;
    public Color yellow;
    public Color green;
    public Color red;
    /// <summary>
    /// Fill level measured in 0 to 1 units.
    /// </summary>
    float filled=0;
    public float clickPower;
    public float losePower;
    public float greenArea;
    public float redArea;
    public Image circle;
    public float yellowRate;
    public float greenRate;
    public float redRate;
    public float startCounting;
    float circleAmount;
    public GameObject loseText;
    public GameObject lose1Text;
    public GameObject winText;
    public Animator animator;
    public float spead;
    public GameObject puaseMenu;
    public GameObject MuteBTN, MuteedBTN;
    public AudioManagment audioManagment;
    bool start;
    public bool ultimate;
    public Text startText;
    public string startString;
    // Use this for initialization
    void Awake () {
        // Inspector values are percentages. For example, clickPower 5 becomes 0.05, so twenty taps
        // fill the bar if there is no drain.
        clickPower /= 100;
        losePower /= 100;
        greenArea /= 100;
        redArea /= 100;
        // Mute also stops and disables AudioManagment, so a saved mute is in effect before the
        // first click.
        if (PlayerPrefs.GetInt("Mute") == 1)
            Mute();
    }
    private void Start()
    {
        if (ultimate)
        {
            startText.text = startString;
        }
    }
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            start = true;
            // Taps stop adding once filled reaches 1, but one tap can still carry it past 1. For
            // example, 0.98 plus 0.05 gives 1.03.
            if (filled < 1)
            {
                field.fillAmount = (filled + clickPower) *Time.deltaTime;
                filled += clickPower;
            }
        }
        if (Input.touchCount > 0)
        {
            // Only the first touch's Began phase counts, so holding a finger or adding more
            // fingers adds nothing.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                start = true;
                if (filled < 1)
                {
                    field.fillAmount = (filled + clickPower) *Time.deltaTime;
                    filled += clickPower;
                }
            }
        }
        // Drain happens only when filled exceeds one frame's loss, so this step never pushes
        // filled below zero.
        if(filled>losePower * Time.deltaTime)
        {
            filled -= losePower * Time.deltaTime;
            field.fillAmount = filled;
        }
        // filled up to greenArea is yellow, from redArea up is red, and the range between is
        // green. For example, greenArea 30 and redArea 70 give yellow up to 0.3 and red from 0.7.
        // Each branch acts only on a change of state, and nothing happens before the first tap
        // sets start.
        if (filled <= greenArea && start)
        {
            if (working != Working.yelloowState)
            {
                field.color = yellow;
                SetTimer(0);
                working = Working.yelloowState;
            }
        }
        else if(filled >= redArea && working != Working.redState && start)
        {
            field.color = red;
            SetTimer(2);
            working = Working.redState;
        }
        else if (filled <= redArea && working != Working.greenState && start)
        {
            field.color = green;
            working = Working.greenState;
            // In ultimate mode green runs no countdown. The pending Timer is cancelled and
            // Ultimate is switched on after half a second.
            if (ultimate)
            {
                CancelInvoke();
                circle.gameObject.SetActive(false);
                circle.fillAmount = 0;
                circleAmount = 0;
                Invoke("EnableUltimate", 0.5f);
            }
            else
                SetTimer(1);
        }
        // Animation speed follows the fill level, so an empty bar freezes the animator.
        animator.speed = filled * spead;
    }
    public void EnableUltimate()
    {
        GetComponent<Ultimate>().enabled = true;
    }
    public void DisabelText()
    {
        // Hides startText's grandparent object rather than the text itself.
        startText.gameObject.transform.parent.gameObject.transform.parent.gameObject.SetActive(false);
    }
    void SetTimer(int state)
    {
        // Cancelling every invoke first keeps only one Timer running, and it also drops a pending
        // EnableUltimate.
        CancelInvoke();
        circle.gameObject.SetActive(false);
        circle.fillAmount = 0;
        circleAmount = 0;
        switch (state)
        {
            case 0:
                circle.color = yellow;
                // Timer first runs after startCounting seconds and then every yellowRate seconds.
                InvokeRepeating("Timer", startCounting, yellowRate);
                break;
            case 1:
                circle.color = green;
                InvokeRepeating("Timer", startCounting, greenRate);
                break;
            case 2:
                circle.color = red;
                InvokeRepeating("Timer", startCounting, redRate);
                break;
        }
    }
    void Timer()
    {
        circle.gameObject.SetActive(true);
        // Each call adds the frame's deltaTime, not the repeat rate. For example, at 0.02 seconds
        // per frame the circle needs 50 calls to reach 1.
        circleAmount += Time.deltaTime;
        circle.fillAmount = circleAmount;
        if (circleAmount >= 1)
        {
            // Any state change restarts the timer, so working here is still the state that started
            // it.
            Finish(working);
        }
    }
    public void Finish(Working state)
    {
        switch (state)
        {
            case Working.redState:
                loseText.SetActive(true);
                Invoke("Exit", 2);
                break;
            case Working.yelloowState:
                lose1Text.SetActive(true);
                Invoke("Exit", 2);
                break;
            case Working.greenState:
                winText.SetActive(true);
                Invoke("Exit", 2);
                break;
        }
        animator.enabled = false;
        // Disabling this component stops Update, so later taps and state changes are ignored.
        GetComponent<GameManagement>().enabled = false;
    }
    public void Puase()
    {
        // With timeScale at 0, the scaled Invoke timers do not advance until Resume restores 1.
        Time.timeScale = 0;
        animator.enabled = false;
        puaseMenu.SetActive(true);
        GetComponent<GameManagement>().enabled = false;
    } 
    public void Resume()
    {
        Time.timeScale = 1;
        animator.enabled = true;
        puaseMenu.SetActive(false);
        GetComponent<GameManagement>().enabled = true;
    }
    public void Mute()
    {
        PlayerPrefs.SetInt("Mute", 1);
        MuteBTN.SetActive(false);
        MuteedBTN.SetActive(true);
        // Stop ends the clip already playing, and disabling the component stops its Update from
        // starting new ones.
        audioManagment.audioSource.Stop();
        audioManagment.enabled = false;
    }
    public void UnMute()
    {
        PlayerPrefs.SetInt("Mute", 0);
        MuteBTN.SetActive(true);
        MuteedBTN.SetActive(false);
        audioManagment.enabled = true;
    }
    public void Exit()
    {
        // Exit may be reached while paused, so timeScale is restored before scene 0 loads.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
