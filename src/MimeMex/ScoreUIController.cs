/*
 * Drives the in-game score display from a list of player scores. It sorts the list from high to
 * low, fills the rank rows and highlights the leading unit. It also writes the local player's
 * captured blocks, rank and score to the text fields and to ScoreManager; UpdateKillCount and
 * UpdateOnlineKillCount do the same for kills. When the local player leads with a score equal to
 * ScoreManager.MaximumScore, a coroutine waits one real-time second and then puts the player's id
 * at the front of GridManager's DeathList. The camera's orthographic size steps up with the
 * player's score and is tweened only when the chosen size changes. A playerId of -1 means there is
 * no local player.
 */
namespace MimeMex
{
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;

	public class ScoreUIController : MonoBehaviour
	{
		public Text capturedBlocks;
		public Text killCount;											// kill count text
		public RankListItem[] ranks;
		public Text playerRank;                                         // player rank
		/// <summary>
		/// Index into GridManager.Units, which is one less than the leading ScoreInfo id; -1 means
		/// no unit is highlighted.
		/// </summary>
		private int currentLeader = -1;									// current leader in leacture board
		public int CurrentLeaderIndex{ get {return currentLeader; } }	// getter for current leader on the leacture board
		/// <summary>
		/// Stays true for the whole one-second wait in KillPlayer, so repeated score updates in
		/// that time do not start a second coroutine.
		/// </summary>
		private bool playerKilling = false;								// indicate player is played is killing mode

		private IEnumerator KillPlayer()
		{
			playerKilling = true;
			// WaitForSecondsRealtime ignores Time.timeScale, so the delay holds even while the
			// game is slowed or paused.
			yield return new WaitForSecondsRealtime(1);				// wait for animation

			// playerId is checked again after the wait, because it may have been cleared to -1 in
			// the meantime.
			if( Values.instance.playerId != -1 )
			{
				GridManager.instance.DeathList.Insert(0, Values.instance.playerId);
			}

			playerKilling = false;
		}

		private float currentSize;
		
		/// <summary>
		/// Steps the camera size by score. zoomAmount = (max − min) / N, and the first index i with
		/// score &lt;= values[i] gives min + zoomAmount·i. With min 5, max 10 and values {10, 20,
		/// 40, 80, 100}, zoomAmount is 1 and a score of 30 stops at i = 2, giving 7. A score above
		/// the last entry gives the maximum, 10. CameraResizeValues needs at least one entry, or
		/// the last-entry check throws.
		/// </summary>
		private void SetCameraSize( int score )
		{
			float currentSize = Values.instance.MinimumCameraSize;
			float[] cameraResizeValues = Values.instance.CameraResizeValues;
			{
				float zoomAmount = (Values.instance.MaximumCameraSize
				                    - Values.instance.MinimumCameraSize) / cameraResizeValues.Length;

				for( int i = 0; i < cameraResizeValues.Length; ++ i)
				{
					if (score <= cameraResizeValues[i])
					{
						Debug.Log("score : " + score + " <= cameraResizeValues " + i);
						currentSize = Values.instance.MinimumCameraSize + (zoomAmount * i);
						Debug.Log("minimumCameraSize = " + currentSize);
						break;
					}
				}

				if( score > cameraResizeValues[cameraResizeValues.Length - 1] )
				{
					currentSize = Values.instance.MaximumCameraSize;
				}
			}

			// Starting a tween only when the step changes keeps each score update from restarting
			// the zoom.
			if (currentSize != this.currentSize)
			{
				this.currentSize = currentSize;
				
				DOTween.To(()=> Camera.main.orthographicSize,
				           x=> Camera.main.orthographicSize = x, 
				           this.currentSize, Values.instance.ZoomSpeed);
			}
		}
		
		void Start()
		{
			// Starts equal to the minimum, so low scores cause no tween on the first update.
			currentSize = Values.instance.MinimumCameraSize;
		}

		public void UpdateKillCount(int count)
		{
			ScoreManager.instance.LastKill = count;
			killCount.text = LanguageHandler.language.scoreUI.killCount + " : " + count;
		}

		public void UpdateMultiPlayerScoreList(ScoreInfo[] scoreList)
		{
		}

		public void UpdateOnlineKillCount(int count)
		{
			ScoreManager.instance.OnlineLastKill = count;
			killCount.text = LanguageHandler.language.scoreUI.killCount + " : " + count;
		}

		public void UpdateScoreList(List<ScoreInfo> scoreList)
		{
			// Without a local player, this only removes the current leader's highlight, checking
			// first that the unit still exists.
			if(Values.instance.playerId == -1)
			{
				if( currentLeader != -1 )
				{
					if( GridManager.instance.Units[currentLeader] != null )
					{
						GridManager.instance.Units[currentLeader].PlayAddon3(false);
					}
					currentLeader = -1;
				}
				return;
			}

			// Sorts the caller's list in place, highest score first, so index x gives rank x + 1.
			scoreList.Sort((ScoreInfo a, ScoreInfo b) => b.score.CompareTo(a.score));

			int playerId = Values.instance.playerId;

			// Rows past the end of the list are hidden, so stale names from an earlier, longer
			// list do not stay visible.
			if( scoreList.Count < ranks.Length )
			{
				for( int i = scoreList.Count; i < ranks.Length; ++ i )
				{
					ranks[i].HideItem();
				}
			}

			// The list must hold at least one entry here, or scoreList[0] throws. The highlight
			// moves only when the leader changes.
			if( currentLeader != scoreList[0].id - 1 )
			{
				if( currentLeader != -1 )
				{
					if( GridManager.instance.Units[currentLeader] != null )
					{
						GridManager.instance.Units[currentLeader].PlayAddon3(false);
					}
				}

				// An id of 1 maps to Units[0].
				currentLeader = scoreList[0].id - 1;

				GridManager.instance.Units[currentLeader].PlayAddon3(true);
			}

			for(int x = 0; x < scoreList.Count; ++ x)
			{
				if( x < ranks.Length )
				{
					ranks[x].ShowItem(scoreList[x].name, scoreList[x].score,
					                  Values.instance.GetColor(scoreList[x].id));
				}

				// Only the local player's entry updates the texts, the stored score and rank, the
				// kill check and the camera.
				if(scoreList[x].id == playerId)
				{
					capturedBlocks.text = LanguageHandler.language.scoreUI.capturedBlocks + " : " + scoreList[x].score;
					playerRank.text = LanguageHandler.language.scoreUI.playerRank + " : " + (x + 1);
					ScoreManager.instance.LastScore = scoreList[x].score;
					ScoreManager.instance.LastRank = x + 1;

					// This condition is met only when the player is first and their score equals
					// the area's maximum.
					if( !playerKilling && x == 0 && ScoreManager.instance.LastScore == ScoreManager.instance.MaximumScore)
					{
						StartCoroutine(KillPlayer());
					}

					// The camera only zooms while the game screen is showing.
					if( UIScreenController.instance.CurrentScreenType == UIScreenType.Game )
					{
						SetCameraSize (scoreList[x].score);
					}
				}
			}
		}
	}
}
