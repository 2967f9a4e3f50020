/*
 * Sets the laser texture when enabled and, when an EntryLaser collider enters, tints the glider
 * and sets the bird color to this object's color.
 */
using UnityEngine;

public class EnterCollisionHandler : MonoBehaviour
{
	public CandyTags._COLOR myColor;

	public Texture2D myLaserColor;

	private void OnEnable()
	{
		GUIManager.Instance.LaserTextureColor.mainTexture = myLaserColor;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.tag.Equals("EntryLaser"))
		{
			Color CollidedColor = Color.white;

			CollidedColor = CollisionUtils.FindBirdCollisionColor(myColor);

			GameController.birdScript.gliderRenderer.color= CollidedColor;


		}
	}
}
