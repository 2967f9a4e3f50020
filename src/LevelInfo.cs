/*
 * Level button in the grid: Awake names the object and labels it from LevelIndex, and a click
 * starts that level when lives remain and it is unlocked, otherwise offers more lives.
 */
using UnityEngine;

#pragma warning disable CS0108

public class LevelInfo : MonoBehaviour {

    public int LevelIndex;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    private void Awake ()
    {
        // LevelIndex must be set before Awake, and a child named levelLabel with a UILabel must
        // exist.
        name = "Level" + LevelIndex;
        transform.FindChild ("levelLabel").GetComponent<UILabel>().text = LevelIndex.ToString ();
    }

    public void OnClick ()
    {

        // CurrentLevel is assigned before the checks, so it changes even when the click does not
        // start the level.
        GameMaster.Instance.CurrentLevel = LevelIndex;
        Debug.Log ("CurrentLevel: " + LevelIndex);
        if (Singleton<GUIManager>.Instance.livesManager.Lives > 0)
        {
            if (!GameMaster.Instance.stageManager.IsUnlocked (LevelIndex))
            {
                Debug.Log ("Level " + LevelIndex + " is locked");
            }
            else
            {
                GameMaster.Instance.CurrentLevel = LevelIndex;
                GameMaster.Instance.SetGUIState (GameMaster.GUIState.STARTGAME);
            }
        }
        else
        {

            // pop up giving lives

            Singleton<GUIManager>.Instance.ShowPopup ("Not enough lives...");
            Singleton<GUIManager>.Instance.ShowPanel (Singleton<GUIManager>.Instance.GetHealthPanel);
            Debug.Log ("Not enough Lives ");
        }

    }

}
