/*
 * Plays a random clip on each left-click press while the source is idle. The clip comes from the
 * audioClips block that matches the current GameManagement state. Character_Choose supplies
 * audioClips, maxRange and plus.
 */
using UnityEngine;

public class AudioManagment : MonoBehaviour {

    public AudioSource audioSource;
    public AudioClip[] audioClips;
    public GameManagement gameManagement;
    GameManagement.Working working = new GameManagement.Working();
    public int maxRange;
    public int[] plus;
    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.Mouse0) && !audioSource.isPlaying)
        {
            // The integer Random.Range excludes maxRange. For example, with maxRange 3 and plus[0]
            // 3, green plays clips 3 to 5, while yellow plays clips 0 to 2.
            int a = Random.Range(0, maxRange);
            working = gameManagement.working;
            switch (working)
            {
                case GameManagement.Working.yelloowState:
                    audioSource.PlayOneShot(audioClips[a]);
                    break;
                case GameManagement.Working.greenState:
                    audioSource.PlayOneShot(audioClips[a + plus[0]]);
                    break;
                case GameManagement.Working.redState:
                    audioSource.PlayOneShot(audioClips[a + plus[1]]);
                    break;
            }

        }
    }
}
