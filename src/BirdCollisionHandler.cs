/*
 * Reacts to everything the bird touches. A Death-tagged collision or an Ammo trigger ends the run
 * through BirdyDeath, and a Hazard trigger costs candy. BounceLeft and BounceRight triggers push
 * the steering, reset the combo and colour, cost two candy and use up one cherry from the GUI
 * bounce grid. If no cherry is left and the level doesn't allow unlimited bounces, the bird dies.
 * BirdyDeath stops the rigidbody, plays the crash sound and explosion, and sets the death or
 * marathon-finish state depending on game mode, then saves progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using PathologicalGames;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BirdCollisionHandler : MonoBehaviour
{
    public GameObject rocketExplode;
    public GameObject BouncePFX;
    public GameObject HazardPFX;
    public GameObject ShockPFX;

    public AudioSource RocketCrash;
    public AudioSource CandyCollected;
    public AudioSource HazardSound;

    /// <summary>
    /// Guards only the Death collision path, so that crash is handled once.
    /// </summary>
    public bool isHitCollision;

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag.Equals("Death") && !isHitCollision)
        {
            isHitCollision = true;
            Singleton<GUIManager>.Instance.levelFailInfo.text = "BRUTAL CRASH, Crashed into a sharp Object !!";
            BirdyDeath();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Ammo"))
        {
            // The bullet goes back to the pool before death is handled, so it doesn't linger in
            // the scene.
            PoolManager.Pools["Ammo"].Despawn(other.gameObject.transform);
            Singleton<GUIManager>.Instance.levelFailInfo.text = "Shot down by Alien... Roasted!!";
            BirdyDeath();        
        }

        if (other.gameObject.tag.Equals("BounceLeft") || other.gameObject.tag.Equals("BounceRight"))
        {
            // The steer value is read, adjusted and written back, e.g. 0.3 after a BounceLeft
            // becomes -0.7.
            float steerValue = GameController.rocketController.steerValue;

            if (Singleton<GameMaster>.Instance.CurrentLevel <= 5)
            {
                Singleton<GUIManager>.Instance.BurdHUDAddText("Red cherry lost");
            }
            if (other.gameObject.tag.Equals("BounceLeft"))
            {
                steerValue -= 1f;
            }
            else if (other.gameObject.tag.Equals("BounceRight"))
            {
                steerValue += 1f;
            }
          
            GameController.rocketController.steerValue = steerValue;

            GameController.birdScript.BounceAudio.Play();
            // A bounce resets the combo multiplier to 1 and clears the bird's colour to P_NONE
            // with a white glider.
            GameController.birdScript.ComboMultiplier = 1; //dor the combo            
            GameController.birdScript.myColor = BirdScript._COLOR.P_NONE;
            GameController.birdScript.gliderRenderer.color= Color.white;

            Singleton<GameMaster>.Instance.CandyCount -= 2;

            if (!BouncePFX.activeInHierarchy)
            {
                BouncePFX.SetActive(true);
                StartCoroutine(StopPFX(BouncePFX));              
            }

            if (!HazardPFX.activeInHierarchy)
            {
                HazardPFX.SetActive(true);
                StartCoroutine(StopPFX(HazardPFX));                
            }


            // The cherry consumed is always the grid's first child: it grows to 2.5, then
            // ScaleDowntoZero shrinks it and DestroyCherry removes it.
            if (Singleton<GUIManager>.Instance.BounceGrid.transform.childCount > 0)
            {
                GameObject myCherry = Singleton<GUIManager>.Instance.BounceGrid.transform.GetChild(0).gameObject;
                if (Singleton<GUIManager>.Instance.BounceGrid.transform.childCount >= 1)
                {
                    myCherry.transform.DOScale(2.5f, .5f).OnComplete(ScaleDowntoZero);
                }
                else
                {
                    DestroyCherry();
                }
            }
            else
            {
                // With an empty grid, only the level's bounceUnlimited setting keeps the bird
                // alive.
                LevelProperties levelProperties = Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].GetComponent<LevelProperties>();
                if (!levelProperties.bounceUnlimited)
                {
                    Singleton<GUIManager>.Instance.levelFailInfo.text = "Ran out of Red Bounce Cherries\n";
                    Singleton<GUIManager>.Instance.levelFailInfo.text += "\nBrutal Crash !! , \nAliens had some juicy chicken !";
                    BirdyDeath();
                }                
            }

            // Repositioning makes the grid lay out its remaining cherries again.
            Singleton<GUIManager>.Instance.BounceGrid.GetComponent<UIGrid>().Reposition();
        }

        if (other.gameObject.tag.Equals("Hazard"))
        {
            // Each hazard subtracts its own HazardProperty damage from the shared candy count.
            Singleton<GameMaster>.Instance.CandyCount -= other.gameObject.GetComponent<HazardProperty>().Damage;
            HazardSound.Play();
            if (!HazardPFX.activeInHierarchy)
            {
                HazardPFX.SetActive(true);
                StartCoroutine(StopPFX(HazardPFX));
            }
        }
    }

    void EmitHazardPFX()
    {

    }

    void ScaleDowntoZero()
    {
        // Child 0 is looked up again when the grow tween finishes, rather than kept from when the
        // tween started.
        GameObject myCherry = Singleton<GUIManager>.Instance.BounceGrid.transform.GetChild(0).gameObject;
        myCherry.transform.DOScale(0f, .5f).OnComplete(DestroyCherry);
    }

    void DestroyCherry()
    {
        NGUITools.Destroy(Singleton<GUIManager>.Instance.BounceGrid.transform.GetChild(0).gameObject);
    }

    IEnumerator StopPFX(GameObject PFX)
    {
        yield return new WaitForSeconds(1f);
        PFX.SetActive(false);
    }

    void BirdyDeath()
    {

        gameObject.GetComponent<Rigidbody>().useGravity = true;
        // Making the body kinematic stops forces from moving it further.
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
        // The crash sound plays unless the dr_audio preference holds something other than its
        // default of 1.
        if (PlayerPrefs.GetInt("dr_audio", 1) == 1)
        {
            RocketCrash.Play();
        }

        rocketExplode.SetActive(true);

        // In LEVELS mode death sets the player state; in MARATHON mode it finishes the marathon
        // instead.
        if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.LEVELS)
        {
            Singleton<GameMaster>.Instance.SetPlayerState(GameMaster.PlayerState.DEATH);
        }
        else if(Singleton<GameMaster>.Instance.GAMEMODE==GameMaster.GameMode.MARATHON)
        {
            Singleton<GameMaster>.Instance.SetGameState(GameMaster.GameState.FINISH_MARATHON);
        }

        Singleton<GameMaster>.Instance.stageManager.SaveProgressToPrefs();

    }
}
