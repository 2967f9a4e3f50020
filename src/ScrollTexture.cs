/*
 * While GameController.Bird exists, scrolls the main texture vertically by elapsed time multiplied
 * by the rocket's thrust.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    // Reference: http://forum.unity3d.com/threads/32468-Animating-by-changing-texture-offset

    public Renderer rend;
	
	
	// Use this for initialization
	void Start ()
	{
		rend = GetComponent<Renderer> ();
	}
	
	void FixedUpdate ()
	{
		if (GameController.Bird != null)
		{
			// Example: a thrust of 0.6 adds 0.06 to the offset per second.
			float offset = Time.time * GameController.Bird.GetComponent<RocketController>().rocketThrust/10;
			rend.material.SetTextureOffset ("_MainTex", new Vector2 (0f, offset));
		}
	}
	
}
