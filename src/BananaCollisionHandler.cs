/*
 * Makes a banana fly into the current level's alien boss when the rocket touches it, dealing 15
 * damage on arrival. The static counter is shared by every banana, so the one-time help panel can
 * only appear for the first banana collected, and only if the bananaHelp preference was never set.
 */
using UnityEngine;
using DG.Tweening;

public class BananaCollisionHandler : MonoBehaviour
{
    LevelProperties lvlProperties;
    public Collider myCollider;
    bool isCollided;
    static int bananaCollectedIndex=0;

    private void OnEnable()
    {
        lvlProperties = Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].GetComponent<LevelProperties>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Rocket") && !isCollided)
        {
            // The flag and the disabled collider together make a second rocket contact do nothing.
            isCollided = true;
            myCollider.enabled = false;
            bananaCollectedIndex++;
            gameObject.transform.DOMove(lvlProperties.AlienBoss.transform.position, .2f).OnComplete(DestroyBanana);
            if (bananaCollectedIndex == 1)
            {
                if (PlayerPrefs.GetInt("bananaHelp", 0) == 0)
                {
                    // Pausing time freezes play while the help panel is open.
                    Time.timeScale = 0f;
                    PlayerPrefs.SetInt("bananaHelp", 1);
                    Singleton<GUIManager>.Instance.ShowPanel(Singleton<GUIManager>.Instance.IngameBananaHelpPanel);
                }
            }

        }
    }

    void DestroyBanana()
    {
        lvlProperties.AlienBoss.GetComponent<Alien>().TakeHit(15);
        Destroy(gameObject);
    }
}
