/*
 * When the rocket first enters, shows the candy-collect help panel and pauses time, but only if
 * the candyCollectHelp preference was never set.
 */
using UnityEngine;

public class CandyCollectHelp : MonoBehaviour
{
    bool isCollided;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Rocket")&&!isCollided)
        {
            isCollided = true;

            if (PlayerPrefs.GetInt("candyCollectHelp", 0) == 0)
            {
                PlayerPrefs.SetInt("candyCollectHelp", 1);
                Singleton<GUIManager>.Instance.ShowPanel(Singleton<GUIManager>.Instance.IngameCandyCollectHelpPanel);
                Time.timeScale = 0f;
            }
 
        }

    }

}
