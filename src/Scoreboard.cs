/*
 * Fills the end-of-round screen from a RoundInfo and its SceneManager. SetValues picks a headline
 * from the score comparison and adds a margin-versus-record line for AI wins or a series score for
 * multi-game matches. It then formats each player's stats column and tints values and labels with
 * that player's color, committing each text mesh after it changes.
 */
using UnityEngine;
using System;

public class Scoreboard : MonoBehaviour 
{
	public RoundInfo roundInfo;
	public tk2dTextMesh headline;
	public tk2dTextMesh player1Values;
	public tk2dTextMesh player2Values;
	public tk2dTextMesh recordLine;
	public tk2dTextMesh player1Label;
	public tk2dTextMesh player2Label;
	
	public void SetValues()
	{	
		recordLine.text = string.Empty;
		
		// In AI games player 1 is the human, so only player 1 winning produces the record text.
		if (roundInfo.player1score > roundInfo.player2score)
		{
			if (roundInfo.sceneManager.AIgame)
			{
				if (roundInfo.sceneManager.preferredAILevel == 1)
				{
					headline.text = "You Beat Easy AI!";
					
					// A new record needs a strictly larger margin: a 5-2 win against a stored
					// record of 3 shows "You beat this AI by 3 points. Your record: 3". The stored
					// record is only read here.
					if (roundInfo.player1score - roundInfo.player2score > PlayerPrefs.GetInt("EasyAISpreadRecord"))
					{
						recordLine.text = "New record! You beat this AI by " + (roundInfo.player1score - roundInfo.player2score) + " points.";
					}
					else
					{
						recordLine.text = "You beat this AI by " + (roundInfo.player1score - roundInfo.player2score) + " points. Your record: " + PlayerPrefs.GetInt("EasyAISpreadRecord");
					}
				}
				else if (roundInfo.sceneManager.preferredAILevel == 2)
				{
					headline.text = "You Beat Normal AI!";
					
					if (roundInfo.player1score - roundInfo.player2score > PlayerPrefs.GetInt("NormalAISpreadRecord"))
					{
						recordLine.text = "New record! You beat this AI by " + (roundInfo.player1score - roundInfo.player2score) + " points.";
					}
					else
					{
						recordLine.text = "You beat this AI by " + (roundInfo.player1score - roundInfo.player2score) + " points. Your record: " + PlayerPrefs.GetInt("NormalAISpreadRecord");
					}
				}
				else
				{
					// Any preferredAILevel other than 1 or 2 is reported as hard.
					headline.text = "You Beat Hard AI!";

					if (roundInfo.player1score - roundInfo.player2score > PlayerPrefs.GetInt("HardAISpreadRecord"))
					{
						recordLine.text = "New record! You beat this AI by " + (roundInfo.player1score - roundInfo.player2score) + " points.";
					}
					else
					{
						recordLine.text = "You beat this AI by " + (roundInfo.player1score - roundInfo.player2score) + " points. Your record: " + PlayerPrefs.GetInt("HardAISpreadRecord");
					}
				}
			}
			else
			{
				headline.text = "Player 1 Wins!";
			}
		}
		else if (roundInfo.player1score < roundInfo.player2score)
		{
			if (roundInfo.sceneManager.AIgame)
			{
				if (roundInfo.sceneManager.preferredAILevel == 1)
					headline.text = "You Lost to Easy AI";
				else if (roundInfo.sceneManager.preferredAILevel == 2)
					headline.text = "You Lost to Normal AI";
				else
					headline.text = "You Lost to Hard AI";
			}
			else
			{
				headline.text = "Player 2 Wins!";
			}
		}
		else //tie
		{
			headline.text = "Tie Game";
		}
		
		// Matches of more than one game replace any record text with the series score, which is
		// final once either player reaches firstToNum: with firstToNum 3 and records 3 and 1 it
		// reads "Final score: 3  -  1".
		if (!roundInfo.sceneManager.AIgame && roundInfo.sceneManager.firstToNum > 1)
		{
			if (roundInfo.sceneManager.currentRecordPlayer1 >= roundInfo.sceneManager.firstToNum)
				recordLine.text = "Final score: " + roundInfo.sceneManager.currentRecordPlayer1 + "  -  " + roundInfo.sceneManager.currentRecordPlayer2;
			else if (roundInfo.sceneManager.currentRecordPlayer2 >= roundInfo.sceneManager.firstToNum)
				recordLine.text = "Final score: " + roundInfo.sceneManager.currentRecordPlayer1 + "  -  " + roundInfo.sceneManager.currentRecordPlayer2;
			else
				recordLine.text = "The score so far: " + roundInfo.sceneManager.currentRecordPlayer1 + "  -  " + roundInfo.sceneManager.currentRecordPlayer2;
		}
			
		recordLine.Commit();
		
		headline.Commit();
		
		// Times are shown in seconds with one truncated decimal: 12.345 s gives 345 ms, 345/100 is
		// 3, so the text is "12.3s".
		TimeSpan duration = TimeSpan.FromSeconds(roundInfo.player1PossessionTime);
		TimeSpan duration2 = TimeSpan.FromSeconds(roundInfo.player1SideTime);
		player1Values.text = string.Empty + roundInfo.player1Explosions + "\n" + String.Format("{0}.{1:D1}", (int)duration.TotalSeconds, duration.Milliseconds / 100) + "s\n" + String.Format("{0}.{1:D1}", (int)duration2.TotalSeconds, duration2.Milliseconds / 100) + "s\n" + roundInfo.player1ProxBombsUsed + "\n" + roundInfo.player1SpeedBoostsUsed + "\n" + roundInfo.player1BlastersUsed;
		player1Values.color = roundInfo.player1.color;
		player1Values.Commit();
		
		duration = TimeSpan.FromSeconds(roundInfo.player2PossessionTime);
		duration2 = TimeSpan.FromSeconds(roundInfo.player2SideTime);
		player2Values.text = string.Empty + roundInfo.player2Explosions + "\n" + String.Format("{0}.{1:D1}", (int)duration.TotalSeconds, duration.Milliseconds / 100) + "s\n" + String.Format("{0}.{1:D1}", (int)duration2.TotalSeconds, duration2.Milliseconds / 100) + "s\n" + roundInfo.player2ProxBombsUsed + "\n" + roundInfo.player2SpeedBoostsUsed + "\n" + roundInfo.player2BlastersUsed;
		player2Values.color = roundInfo.player2.color;
		player2Values.Commit();
		
		// The label tint is the average of the player color and white, so pure red (1,0,0,1)
		// becomes (1,0.5,0.5,1).
		player1Label.color = (roundInfo.player1.color + Color.white) /2;
		player1Label.Commit();
		player2Label.color = (roundInfo.player2.color + Color.white) /2;
		player2Label.Commit();
	}
}
