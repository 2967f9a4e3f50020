/*
 * Holds the bird's shared state: renderer, audio sources, current colour and combo multiplier,
 * which the collision handler reads and resets.
 */
using UnityEngine;

using PathologicalGames;

public class BirdScript : MonoBehaviour
{
    public SpriteRenderer gliderRenderer;
    public GameObject HUDspawn;
    public _COLOR myColor;
    public GameObject Glider;
    public AudioSource ComboAudio;
    public AudioSource BounceAudio;
    public AudioSource PopAudio;
    public AudioSource ShockAudio;
    public int ComboMultiplier=1;

    public enum _COLOR
    {
        P_YELLOW,
        P_RED,
        P_GREEN,
        P_ORANGE,
        P_PURPLE,
        /// <summary>
        /// P_NONE is the colour a bounce resets the bird to.
        /// </summary>
        P_ANYCOLOR,
        P_NONE
    }
}
