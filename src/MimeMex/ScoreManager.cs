/*
 * Keeps one persistent component that stores the player's score records in PlayerPrefs and works
 * out the highest score reachable on the playing area. Each "Last" setter writes the newest result
 * and then raises the matching best record when the new value beats it. Rank works the other way
 * round: lower is better, so rank records default to int.MaxValue and update on a smaller value.
 * Offline and online records use separate keys. Maximum scores are (area size − 2)²; the offline
 * one is set in Awake, while the online one stays 0 until SetOnlineMaximumScoreFromAreaSize is
 * called.
 */
namespace MimeMex
{
	using UnityEngine;

	public class ScoreManager : MonoBehaviour
	{
		public static ScoreManager instance = null;							// only instance of this class is allowed. It will persist.

		private int maximumScore;											// maximum point that exist for current area size.
		private int onlineMaximumScore;										// maximum point that exist for current online area size.

		#region initialization logic
		void Awake()
		{
			//check if instance already exists
			if (instance == null)
			{
				instance = this;											// if instance not exist then create one
			}
			else if (instance != this)
			{
				Destroy(gameObject);										// if instance already exists then destroy this one
			}

			// Mathf.Pow returns a float and the cast truncates it: AreaSize 12 gives (12 − 2)² =
			// 100. Values.instance must already exist when this Awake runs.
			maximumScore = (int)Mathf.Pow(Values.instance.AreaSize - 2, 2);
		}

		/// <summary>
		/// Uses the same formula for online play, e.g. areaSize 20 gives 18² = 324;
		/// OnlineMaximumScore reads 0 until this has been called.
		/// </summary>
		public void SetOnlineMaximumScoreFromAreaSize( int areaSize )
		{
			onlineMaximumScore = (int)Mathf.Pow(areaSize - 2, 2);
		}
		#endregion

		#region score getter setter
		public int BestKill
		{
			// Records are read from and written to PlayerPrefs on every access, with no cached
			// copy; a missing key reads as the default given here.
			get { return PlayerPrefs.GetInt("BestKill", 0); }
			set { PlayerPrefs.SetInt("BestKill", value); }
		}

		public int BestRank
		{
			// A smaller rank is better, so a missing key reads as int.MaxValue, and the first real
			// rank stored through LastRank always becomes the best.
			get { return PlayerPrefs.GetInt("BestRank", int.MaxValue); }
			set { PlayerPrefs.SetInt("BestRank", value); }
		}

		public int BestSurvive
		{
			get { return PlayerPrefs.GetInt("BestSurvive", 0); }
			set { PlayerPrefs.SetInt("BestSurvive", value); }
		}

		public int Highscore
		{
			get { return PlayerPrefs.GetInt("HighScore", 0); }
			// The setter is private, so the high score only changes through LastScore.
			private set { PlayerPrefs.SetInt("HighScore", value); }
		}

		public int LastKill
		{
			get { return PlayerPrefs.GetInt("LastKill", 0); }
			set
			{
				PlayerPrefs.SetInt("LastKill", value);
				// Only a strictly larger value replaces the best: with BestKill 5, setting
				// LastKill to 5 leaves it unchanged and 6 raises it.
				if (value > BestKill)
				{
					BestKill = value;
				}
			}
		}

		public int LastRank
		{
			get { return PlayerPrefs.GetInt("LastRank", int.MaxValue); }
			set
			{
				PlayerPrefs.SetInt("LastRank", value);
				// Here the comparison is reversed: with BestRank 5, setting LastRank to 3 stores 3
				// as the new best.
				if (value < BestRank)
				{
					BestRank = value;
				}
			}
		}

		public int LastScore
		{
			get { return PlayerPrefs.GetInt("LastScore", 0); }
			set
			{
				PlayerPrefs.SetInt("LastScore", value);
				// LastScore 120 with Highscore 100 raises Highscore to 120; a lower score only
				// updates LastScore.
				if (value > Highscore)
				{
					Highscore = value;
				}
			}
		}

		public int LastSurvive
		{
			get { return PlayerPrefs.GetInt("LastSurvive", 0); }
			set
			{
				PlayerPrefs.SetInt("LastSurvive", value);
				if (value > BestSurvive)
				{
					BestSurvive = value;
				}
			}
		}

		/// <summary>
		/// Fixed once Awake has run; it does not follow later changes to Values.instance.AreaSize.
		/// </summary>
		public int MaximumScore
		{
			get { return maximumScore; }
		}

		public int OnlineBestKill
		{
			get { return PlayerPrefs.GetInt("OnlineBestKill", 0); }
			set { PlayerPrefs.SetInt("OnlineBestKill", value); }
		}

		public int OnlineBestRank
		{
			get { return PlayerPrefs.GetInt("OnlineBestRank", int.MaxValue); }
			set { PlayerPrefs.SetInt("OnlineBestRank", value); }
		}

		public int OnlineBestSurvive
		{
			get { return PlayerPrefs.GetInt("OnlineBestSurvive", 0); }
			set { PlayerPrefs.SetInt("OnlineBestSurvive", value); }
		}

		public int OnlineHighscore
		{
			get { return PlayerPrefs.GetInt("OnlineHighScore", 0); }
			private set { PlayerPrefs.SetInt("OnlineHighScore", value); }
		}

		/// <summary>
		/// Mirrors LastKill but uses the online keys, so online kills never touch the offline best.
		/// </summary>
		public int OnlineLastKill
		{
			get { return PlayerPrefs.GetInt("OnlineLastKill", 0); }
			set
			{
				PlayerPrefs.SetInt("OnlineLastKill", value);
				if (value > OnlineBestKill)
				{
					OnlineBestKill = value;
				}
			}
		}

		public int OnlineMaximumScore
		{
			get { return onlineMaximumScore; }
		}
		#endregion
	}        
}
