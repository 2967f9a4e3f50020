/*
 * Scores a candy when a Rocket-tagged collider enters it. Candy count and score rise only if the
 * candy's color is one the current level asks for, and those candies build a same-color combo
 * chain in GameMaster.CandyComboList that drives a score bonus, the glider tint and the bird
 * color. A candy of any other color earns a flat 10 points instead. Striped candies then tint the
 * glider with their own color. Each hit candy flies to the camera's candy texture object and is
 * destroyed when that tween ends.
 */
using UnityEngine;
using DG.Tweening;

public class CandyCollisionHandler : MonoBehaviour
{

	public AudioSource candyCollected;
	public bool isHit;
	public int TypeMultiplier=1;
	private void OnTriggerEnter(Collider other)
	{


		if(other.gameObject.tag.Equals("Rocket"))
		{
			if(!isHit)
			{
				// Set before anything else so that triggers entering during the fly-away tween are
				// ignored and the candy scores only once.
				isHit = true;
				GameController.birdScript.PopAudio.Play();
				LevelProperties currLevelProperties = GameMaster.Instance.MyGameController.AllLevels[GameMaster.Instance.CurrentLevel].GetComponent<LevelProperties>();
				if( currLevelProperties.CandyColorToBeCollected.Equals(CandyTags._COLOR.P_ANYCOLOR) ||  currLevelProperties.CandyColorToBeCollected.Equals(this.gameObject.GetComponent<CandyTags>().myColor))
				{
				int ComboMultiplier_LevelNeeded = currLevelProperties.MAX_ComboCount;
					GameMaster.Instance.CandyCount += TypeMultiplier;

				CandyTags candyTag = this.gameObject.GetComponent<CandyTags>();
					// Example: a TypeMultiplier of 2 adds 2 to CandyCount and 200 to Score.
					GameMaster.Instance.Score += 100 * TypeMultiplier;
					if(candyTag==null){Debug.LogError("Candy Tag script not attached to " + this.gameObject.name);}

				if(GameMaster.Instance.CandyComboList.Count==0)
				{
					//Adding first candy , so no checks needed
					GameMaster.Instance.CandyComboList.Add(candyTag.myColor);
					//Score bonus is not given for first candy , as there is no combo
				}
				else
				{
					// The chain only grows while each new candy matches the chain's first color.
					if(GameMaster.Instance.CandyComboList[0]==candyTag.myColor)
					{
						int Order_PreviousCandies = GameMaster.Instance.CandyComboList.Count;
						GameMaster.Instance.CandyComboList.Add(candyTag.myColor);

						// Integer division: with MAX_ComboCount 3, a chain of 2 gives 0 (raised to
						// 1 below), a chain of 4 gives 1 and a chain of 6 gives 2.
						GameController.birdScript.ComboMultiplier = GameMaster.Instance.CandyComboList.Count / ComboMultiplier_LevelNeeded;
						if(GameController.birdScript.ComboMultiplier <= 0)
						{
							GameController.birdScript.ComboMultiplier=1;
						}

						if(GameMaster.Instance.CandyComboList.Count>=ComboMultiplier_LevelNeeded)
						{
							Color CandyCollidedColor=Color.white ;
							// The bonus uses the colliding object's BirdScript; a needed count of
							// 3 and a multiplier of 2 give 60 points.
							int PostComboScoreBonus = ComboMultiplier_LevelNeeded * 10 *other.gameObject.GetComponent<BirdScript>().ComboMultiplier ;
							
							GameMaster.Instance.Score +=  PostComboScoreBonus ;

							//Set bird color accordingly

							CandyCollidedColor = CollisionUtils.FindBirdCollisionColor(candyTag.myColor);

							GameController.birdScript.gliderRenderer.color=CandyCollidedColor;


							GameController.birdScript.ComboAudio.Play();
								
						}
					}
					else
					{
						//Reset Combo chain to the point where the rocket just collided on
						GameMaster.Instance.CandyComboList.Clear();
						// A different color breaks the chain: the bird color and tint are reset,
						// and this candy starts a new chain.
						GameController.birdScript.myColor = BirdScript._COLOR.P_NONE;

						GameController.birdScript.gliderRenderer.color=Color.white;

						GameMaster.Instance.CandyComboList.Add(candyTag.myColor);
						GameController.birdScript.ComboMultiplier = 1;
					}
				}
			}

			else
			{
				// Reached when the candy's color is not one the level asks for, so CandyCount and
				// the combo chain are left untouched.
				GameMaster.Instance.Score +=10 ;
			}


			//If this is a striped candy , the boom color turns to the collided candy color
			if(this.gameObject.GetComponent<CandyTags>().CANDY_TYPE == CandyTags.TYPE.JB_STRIPED)
			{
				// Runs after the combo handling, so a striped candy's color overrides any combo
				// tint and bird color set above.
				Color CandyCollidedColor=Color.white;
				
				CandyCollidedColor = CollisionUtils.FindBirdCollisionColor(this.gameObject.GetComponent<CandyTags>().myColor);
				GameController.birdScript.gliderRenderer.color=CandyCollidedColor;
			}


			this.gameObject.transform.DOMove(GameController.mainCamera.GetComponent<MCameraChildren>().candyTextureGO.transform.position , 0.5F , false).OnComplete(DestroyCandy);
			}
		}
	}
	void DestroyCandy()
	{
	    Destroy(this.gameObject);
	}
}
