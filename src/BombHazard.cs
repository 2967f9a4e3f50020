/*
 * A bomb that nudges the rocket's steering by half a unit, right or left according to the bomb's
 * own tag. It then hides itself and has its parent destroyed one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombHazard : MonoBehaviour
{
    public GameObject bombExplode;
    bool isHit;
    private void OnTriggerEnter(Collider other)
    {
        // The direction comes from this object's tag, not the other collider's, and any collider
        // entering sets the bomb off.
        if (gameObject.tag.Equals("BounceRight")&&!isHit)
        {
            isHit = true;
            bombExplode.SetActive(true);
            GameController.rocketController.steerValue += .5f;

        }
        else if(gameObject.tag.Equals("BounceLeft") && !isHit)
        {
            isHit = true;
            bombExplode.SetActive(true);
            GameController.rocketController.steerValue -= .5f;
        }

        // The level's controller runs the destroy, since this object's own coroutines stop with it.
        Singleton<GameMaster>.Instance.MyGameController.StartCoroutine(DestroyBomb());
        // This deactivation runs on every trigger entry, even one that came after isHit was
        // already set.
        gameObject.SetActive(false);
    }

    IEnumerator DestroyBomb()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject.transform.parent.gameObject);
    }
}
