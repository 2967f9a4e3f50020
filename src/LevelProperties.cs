using UnityEngine;

/// <summary>
/// What one level asks of the player; set by the scene on each level's root object.
/// </summary>
public class LevelProperties : MonoBehaviour
{
    public GameObject AlienBoss;
    public bool bounceUnlimited;
    public CandyTags._COLOR CandyColorToBeCollected = CandyTags._COLOR.P_ANYCOLOR;
    public int MAX_ComboCount = 3;
    public int CandyCountNeeded;
    public int ScoreFor3Stars = 100;
    public int MAX_BounceCount = 3;
}
