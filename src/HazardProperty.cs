/*
 * Data-only component pairing a hazard's effect object with a damage value.
 */
using UnityEngine;

public class HazardProperty : MonoBehaviour {
    public GameObject HazardPFX;
    public int Damage;
}
