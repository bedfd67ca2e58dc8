using UnityEngine;

/// <summary>
/// Ends the round as a red loss as soon as the shared state drops back to yellow. GameManagement
/// enables this component on reaching green in ultimate mode.
/// </summary>
public class Ultimate : MonoBehaviour {
    public GameManagement gameManagement;
    GameManagement.Working working = new GameManagement.Working();
    // Update is called once per frame
    void Update () {
        working = gameManagement.working;
        if (working == GameManagement.Working.yelloowState)
        {
            print(0);
            gameManagement.Finish(GameManagement.Working.redState);
        }
	}
}
