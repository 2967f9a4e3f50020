/*
 * Drives an alien boss that fires pooled ammo downward and shrinks away once its health runs out.
 * While enabled, it calls Fire every fireRate seconds. Fire shoots only when the player isn't dead
 * and a raycast down its -up axis hits the rocket first. TakeHit lowers health, updates the GUI
 * progress bar and plays the hit effects. At health 1 or less it plays the death effect, hides the
 * bar and shrinks, then despawns all ammo and deactivates itself.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Alien : MonoBehaviour
{
    public bool ShootAmmo;
    public bool isKillable;
    public GameObject Ammo;
    public int ammoSpeed;
    public int health = 100;
    public float fireRate;
    public AudioSource AlienHitAudio;

    public GameObject pBarSpawnPoint;
    public GameObject AlienHitPFX;
    public GameObject AlienDeathPFX;
    public GameObject MainGunNossle;

    int birdLayerMask = 1 << 7;

    void OnEnable()
    {
        // The first call comes after fireRate seconds and then repeats every fireRate seconds;
        // OnDisable and OnDestroy cancel it, so an inactive alien stops firing.
        InvokeRepeating("Fire", fireRate, fireRate);
    }

    private void OnDestroy()
    {
        CancelInvoke();   
    }

    void BackToNormal()
    {
        gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), .25f).SetEase(Ease.InBounce);
    }

    void Fire()
    {
        if (Singleton<GameMaster>.Instance.playerState!=GameMaster.PlayerState.DEATH)
        {
            RaycastHit hit;
            // Only the first collider within 1000 units is checked, so anything between the alien
            // and the rocket blocks the shot.
            if (Physics.Raycast(gameObject.transform.position, -transform.up, out hit, 1000f))
            {
                if (hit.collider.tag.Equals("Rocket"))
                {
                    FireAmmo();
                }
            }
        }
    
    }

    public void TakeHit(int hitAmount)
    {
        health -= hitAmount;
        AlienHitAudio.Play();
        // The bar fill is health as a fraction of 100, e.g. 85 health gives 0.85.
        Singleton<GUIManager>.Instance.AlienProgressBar.value = (health * 1f) / 100f;
        // The hit effect and squash tween only restart after the previous effect has been switched
        // off one second later.
        if (!AlienHitPFX.activeInHierarchy)
        {
            AlienHitPFX.SetActive(true);
            if (gameObject.activeSelf)
            {
                StartCoroutine(StopPFX(AlienHitPFX));
            }
            gameObject.transform.DOScale(new Vector3(.5f, .5f, 1f), .5f).SetEase(Ease.InBounce).OnComplete(BackToNormal);
        }
  
        // A health of exactly 1 already counts as dead.
        if (health <= 1)
        {

            if (!AlienDeathPFX.activeInHierarchy)
            {
                AlienDeathPFX.SetActive(true);
                if (gameObject.activeSelf)
                {
                    StartCoroutine(StopPFX(AlienDeathPFX));
                }
            }

            // Hide progress bar
            NGUITools.SetActive(Singleton<GUIManager>.Instance.AlienProgressBar.gameObject, false);         

            // Shrink alien
            gameObject.transform.DOScale(new Vector3(.1f, .1f, 1f), .5f).SetEase(Ease.InBounce).OnComplete(KillAlien);

        }

    }

    void KillAlien()
    {
        PoolManager.Pools["Ammo"].DespawnAll();
        gameObject.SetActive(false);
    }

    IEnumerator StopPFX(GameObject PFX)
    {
        yield return new WaitForSeconds(1f);
        PFX.SetActive(false);
    }



    void FireAmmo()
    {
        if (!ShootAmmo)
        {
            return;
        }
        Transform myAmmo = PoolManager.Pools["Ammo"].Spawn(Ammo);
        myAmmo.transform.position = new Vector3(MainGunNossle.transform.position.x, MainGunNossle.transform.position.y,0f);
        myAmmo.transform.Rotate(0f, 0f, 180f);
        myAmmo.transform.parent = null;
        // Clearing both velocities drops any motion left on a reused pool instance before the new
        // force is added.
        myAmmo.GetComponent<Rigidbody>().velocity = Vector3.zero;
        myAmmo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        myAmmo.GetComponent<Rigidbody>().AddForce(-transform.up * ammoSpeed);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
