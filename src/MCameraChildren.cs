using UnityEngine;

/// <summary>
/// Objects that ride with the main camera: the HUD candy icon that collected candies fly to.
/// </summary>
public class MCameraChildren : MonoBehaviour
{
    public GameObject candyTextureGO;
}
