/*
 * Data-only component that carries a damage value and a bounce effect.
 */
using UnityEngine;

public class BounceProperty : MonoBehaviour
{
    public int Damage;
    public GameObject BouncePFX;

}
