/*
 * Decides the outcome when the Rocket reaches the finish trigger. A living, killable alien boss,
 * too few candies, or a bird color that differs from this finish's color each play the shock
 * effect and report a loss. Enough candies together with a matching color finish the level or
 * advance the marathon, depending on the game mode.
 */
using UnityEngine;

public class FinishCollisionHandler : MonoBehaviour {

	public enum _COLOR
	{
		P_YELLOW,
		P_RED,
		P_GREEN,
		P_ORANGE,
		P_PURPLE,
		P_ANYCOLOR
	}
	public _COLOR myColor;
	
	private void OnTriggerEnter(Collider other)
	{
		string LostMessage = string.Empty;
		if(other.tag.Equals("Rocket"))
		{

			LevelProperties currLevelProperties = GameMaster.Instance.MyGameController.AllLevels[GameMaster.Instance.CurrentLevel].GetComponent<LevelProperties>();

			// LostLevel sets DEATH only in LEVELS mode, which stops the checks below; in other
			// modes they still run.
			if(currLevelProperties.AlienBoss!=null && currLevelProperties.AlienBoss.GetComponent<Alien>().isKillable && currLevelProperties.AlienBoss.activeSelf)
			{
				GameController.Bird.GetComponent<BirdCollisionHandler>().ShockPFX.SetActive(true);
				GameController.Bird.GetComponent<BirdScript>().ShockAudio.Play();
				LostMessage = "Roasted!! \n" +
					"Alien miniboss survives..\n" 	+
					"Did you collect enough Banana's !!!";	//Level not completed , but failed
				LostLevel(LostMessage); 

			}
			if(GameMaster.Instance.CandyCount>=currLevelProperties.CandyCountNeeded 
			   && GameMaster.Instance.playerState != GameMaster.PlayerState.DEATH )
			{

				// The two enums are separate types, so colors are matched by name, for example a
				// bird P_RED against a finish P_RED.
				if(myColor == _COLOR.P_ANYCOLOR || GameController.Bird.GetComponent<BirdScript>().myColor.ToString().Equals(myColor.ToString()))
				{
					if(GameMaster.Instance.GAMEMODE == GameMaster.GameMode.LEVELS)
						GameMaster.Instance.SetGameState(GameMaster.GameState.FINISH_LEVEL);
					else if(GameMaster.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
						GameMaster.Instance.SetGameState(GameMaster.GameState.NEXT_MARATHON);
				}
				else 
				{
					GameController.Bird.GetComponent<BirdCollisionHandler>().ShockPFX.SetActive(true);
					GameController.Bird.GetComponent<BirdScript>().ShockAudio.Play();

					//Level not completed , but failed
					LostMessage = "Roasted!! " +
						"Aliens having Chicken Tikka Masala today ! \n" 	+
						"Glider color did not match Laser color..\n";
					//Level not completed , but failed
					LostLevel(LostMessage); 
				}

			}
			else
			if(GameMaster.Instance.playerState != GameMaster.PlayerState.DEATH )
			{
				// Reached when too few candies were collected and the player is not already dead,
				// so the count message is shown.
				GameController.Bird.GetComponent<BirdCollisionHandler>().ShockPFX.SetActive(true);
				GameController.Bird.GetComponent<BirdScript>().ShockAudio.Play();

				//Level not completed , but failed
				LostMessage = "Candy collected :" 	+ 	GameMaster.Instance.CandyCount + "\n" 	+
					"Candies needed  :" 	+ 	currLevelProperties.CandyCountNeeded;
				LostLevel(LostMessage);
			}
		}
	}

	void LostLevel(string message)
	{
		// Outside LEVELS mode, no fail text is shown and the player state is left unchanged.
		if(GameMaster.Instance.GAMEMODE == GameMaster.GameMode.LEVELS)
		{
			GUIManager.Instance.levelFailInfo.text = message;  
			GameMaster.Instance.SetPlayerState(GameMaster.PlayerState.DEATH); 
		}
	}
}
