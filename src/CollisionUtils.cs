/*
 * Maps a candy color to a glider tint and, as a side effect, sets the shared bird's color to the
 * matching value.
 */
using UnityEngine;

static public class CollisionUtils
{
	static public Color FindBirdCollisionColor(CandyTags._COLOR myColor)
	{
		Color CollidedColor = Color.white;
		// The bird color is cleared first, so P_ANYCOLOR, P_NONE or any other unmatched value
		// leaves it P_NONE and returns white.
		GameController.birdScript.myColor = BirdScript._COLOR.P_NONE;

		switch (myColor) {
		case CandyTags._COLOR.P_GREEN:
			CollidedColor = Color.green;
			GameController.birdScript.myColor = BirdScript._COLOR.P_GREEN;	
			break;
		case CandyTags._COLOR.P_ORANGE:
			CollidedColor = new Color(1,0.5F,0F,1F);
			GameController.birdScript.myColor = BirdScript._COLOR.P_ORANGE;	
			break;
		case CandyTags._COLOR.P_RED:
			CollidedColor = Color.red;
			GameController.birdScript.myColor = BirdScript._COLOR.P_RED;	
			break;
		case CandyTags._COLOR.P_YELLOW:
			CollidedColor = Color.yellow;
			GameController.birdScript.myColor = BirdScript._COLOR.P_YELLOW;	
			break;
		case CandyTags._COLOR.P_PURPLE:
			CollidedColor = new Color(0.6F,0.1F,0.9F,1F);
			GameController.birdScript.myColor = BirdScript._COLOR.P_PURPLE;
			break;
		}
		return CollidedColor;
	}
}
