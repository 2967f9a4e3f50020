/*
 * Returns any object entering this trigger to the Ammo pool.
 */
using UnityEngine;
using PathologicalGames;

public class AmmoCollisionHandler : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        PoolManager.Pools["Ammo"].Despawn(other.gameObject.transform);
    }
}
