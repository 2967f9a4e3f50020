/*
 * Steps GUIManager's shared stage index when a Next or Previous button is clicked, keeping it
 * between 1 and the stage manager's maximum, then rebuilds the level grid.
 */
using UnityEngine;
using System;

#pragma warning disable CS0108

public class LevelBrowser : MonoBehaviour {

    private void OnClick ()
    {
        Debug.Log ("NextClicked");
        // The direction comes from the GameObject's name, so the buttons must contain "Next" or
        // "Previous".
        if (name.Contains ("Next"))
        {

            if (Singleton<GUIManager>.Instance.StageIndex < Singleton<GameMaster>.Instance.stageManager.GetMaxStages ())
            {
                Singleton<GUIManager>.Instance.StageIndex++;
            }
        }
        if (name.Contains ("Previous"))
        {

            if (Singleton<GUIManager>.Instance.StageIndex >= 2)
            {
                Singleton<GUIManager>.Instance.StageIndex--;
            }

        }
        Singleton<GameMaster>.Instance.stageManager.InitLevelsUI ();
    }
    private void DisableAllStageGRID()
    {

    }
}
