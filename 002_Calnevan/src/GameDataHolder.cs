using System;
using System.Collections.Generic;
using UnityEngine;
using Calnevan.HitTower.Data;
using Calnevan.Social.Ixdalor;
using Calnevan.Utils;

/// <summary>
/// Game data holder.
/// </summary>
public class GameDataHolder
{
	private static GameDataHolder s_Instance;

	private const string TAG_BEST_SCORE_EASY = "best_score_easy";

	private const string TAG_BEST_SCORE_NORMAL = "best_score_normal";

	private const string TAG_BEST_SCORE_HARD = "best_score_hard";

	private const string TAG_BEST_SCORE_HELL = "best_score_hell";

	private const string TAG_BEST_SCORE_GHOST = "best_score_ghost";

	private const string TAG_USERID = "userId";

	private const string TAG_TUTORIAL_FINISHED = "tutorial_finished";

	private Difficulty m_GameDifficulty;

	private Dictionary<Difficulty, float> m_LastScoreTable;

	private CalneVanIxdalorAPI m_CalneVanIxdalorAPI;

	public GameDataHolder ()
    {
		// Last scores are kept only in memory for this session; best scores are stored in
		// PlayerPrefs.
		m_LastScoreTable = new Dictionary<Difficulty, float>();

		m_CalneVanIxdalorAPI = CalneVanIxdalorAPI.GetInstance ();
	}

	/// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static GameDataHolder GetInstance ()
    {
		if (s_Instance == null)
        {
			s_Instance = new GameDataHolder();
		}

		return s_Instance;
	}

	public bool IsTutorialFinished
    {
		get
        {
			// Missing or any value other than 1 counts as not finished.
			return PlayerPrefs.GetInt(TAG_TUTORIAL_FINISHED, 0) == 1;
		}

		set
        {
			PlayerPrefs.SetInt(TAG_TUTORIAL_FINISHED, value ? 1 : 0);
			// Saved right away so the flag survives the app being killed.
			PlayerPrefs.Save();
		}
	}

	public void SyncIxdalorScoreOnLogin ()
    {
		// Runs only when a logged-in user ID is present.
		if (!m_CalneVanIxdalorAPI.MyUserID.Equals(string.Empty))
        {
			if (!PlayerPrefs.GetString(TAG_USERID, string.Empty).Equals(m_CalneVanIxdalorAPI.MyUserID))
            {
				// A different stored user ID wipes every local pref, including best scores, so one
				// account's scores never mix with another's.
				PlayerPrefs.DeleteAll();
			}
			// A logged-in player is marked as having finished the tutorial, after the wipe above.
			IsTutorialFinished = true;

			// This is not followed by PlayerPrefs.Save, so it is flushed only by a later save or
			// by Unity on exit.
			PlayerPrefs.SetString(TAG_USERID, m_CalneVanIxdalorAPI.MyUserID);

			Array difficultyList = Enum.GetValues(typeof(Difficulty));
			foreach (Difficulty difficulty in difficultyList)
            {
				// The comparison runs once this difficulty's board answer has arrived.
				RetrieveIxdalorBestScore(difficulty, (float bestIxdalorScore) => {
				float bestScore = GetBestScore(difficulty);
				if (bestScore > bestIxdalorScore)
                {
					// sync player best score to ixdalor ranking.
					SubmitIxdalorScore(difficulty, bestScore);
				}
                else if (bestScore < bestIxdalorScore)
                {
					// sync ixdalor best ranking to player best score.
					SetBestScore(difficulty, bestIxdalorScore);
				}
                else if (bestScore == 0 && bestIxdalorScore == 0)
                {
					// update last score to 0 when game started
					SubmitIxdalorScore(difficulty, 0);
				}
				});
			}
		}
	}

	/// <summary>
    /// Gets the last score.
    /// </summary>
    /// <returns>The last score.</returns>
    /// <param name="gameDifficulty">Game difficulty.</param>
    public float GetLastScore (Difficulty gameDifficulty)
    {
		float score = 0.0f;
		// A difficulty with no game this session returns 0.
		m_LastScoreTable.TryGetValue(gameDifficulty, out score);
		return score;
	}

	/// <summary>
    /// Gets the best score.
    /// </summary>
    /// <returns>The best score.</returns>
    /// <param name="gameDifficulty">Game difficulty.</param>
    public float GetBestScore (Difficulty gameDifficulty)
    {
		float score = 0.0f;
		string bestScoreKey = string.Empty;
		switch (gameDifficulty)
        {
			case Difficulty.EASY:
            {
				bestScoreKey = TAG_BEST_SCORE_EASY;
				break;
			}
			case Difficulty.NORMAL:
            {
				bestScoreKey = TAG_BEST_SCORE_NORMAL;
				break;
			}
			case Difficulty.HARD:
            {
				bestScoreKey = TAG_BEST_SCORE_HARD;
				break;
			}
			case Difficulty.HELL:
            {
				bestScoreKey = TAG_BEST_SCORE_HELL;
				break;
			}
			case Difficulty.GHOST:
            {
				bestScoreKey = TAG_BEST_SCORE_GHOST;
				break;
			}
		}
        // A difficulty not in the switch leaves the key empty and returns 0.
        if (!bestScoreKey.Equals(string.Empty))
        {
			score = PlayerPrefs.GetFloat(bestScoreKey, 0);
		}

		return score;
	}

	/// <summary>
    /// Sets the best score.
    /// </summary>
    /// <param name="gameDifficulty">Game difficulty.</param>
    /// <param name="score">Score.</param>
    public void SetBestScore (Difficulty gameDifficulty, float score)
    {
		string bestScoreKey = string.Empty;
		switch (gameDifficulty)
        {
			case Difficulty.EASY:
            {
				bestScoreKey = TAG_BEST_SCORE_EASY;
				break;
			}
			case Difficulty.NORMAL:
            {
				bestScoreKey = TAG_BEST_SCORE_NORMAL;
				break;
			}
			case Difficulty.HARD:
            {
				bestScoreKey = TAG_BEST_SCORE_HARD;
				break;
			}
			case Difficulty.HELL:
            {
				bestScoreKey = TAG_BEST_SCORE_HELL;
				break;
			}
			case Difficulty.GHOST:
            {
				bestScoreKey = TAG_BEST_SCORE_GHOST;
				break;
			}
		}

        if (!bestScoreKey.Equals(string.Empty))
        {
			// This method does not call PlayerPrefs.Save.
			PlayerPrefs.SetFloat(bestScoreKey, score);
		}
	}

	private void RetrieveIxdalorBestScore (Difficulty gameDifficulty, Action<float> onRetrieved)
    {
		float score = 0.0f;
		if (!m_CalneVanIxdalorAPI.MyUserID.Equals(string.Empty))
        {
			string leaderboardID = GetLeaderboardID(gameDifficulty);
			if (!leaderboardID.Equals(string.Empty))
            {
				// These are the field names requested from the leaderboard; TAG_USERID is reused
				// as the user ID field name.
				List<string> fields = new List<string>()
                {
					TAG_USERID,
					"rank",
					"value"
				};
				m_CalneVanIxdalorAPI.GetScore(leaderboardID, m_CalneVanIxdalorAPI.MyUserID, fields, (CalneVanIxdalorAPIReturnCode returnCode, IxdalorLeaderboardTopScore returnScore) => {
					if (returnCode == CalneVanIxdalorAPIReturnCode.SUCCESS)
                    {
						// The board's best, or 0 when the answer is not SUCCESS.
						score = (float)returnScore.value;
					}
					onRetrieved(score);
				});
				return;
			}
		}

		onRetrieved(score);
	}

	/// <summary>
    /// Submits the score.
    /// </summary>
    /// <param name="gameDifficulty">Game difficulty.</param>
    /// <param name="score">Score.</param>
    public void SubmitScore (Difficulty gameDifficulty, float score)
    {
		// record last game score
		m_LastScoreTable[gameDifficulty] = score;

		// record game best score
		if (score > GetBestScore(gameDifficulty))
        {
			SetBestScore(gameDifficulty, score);

			// post player score to ixdalor
			SubmitIxdalorScore(gameDifficulty, score);
		}
	}

	private void SubmitIxdalorScore (Difficulty gameDifficulty, float score)
    {
		if (!m_CalneVanIxdalorAPI.MyUserID.Equals(string.Empty))
        {
			string leaderboardID = GetLeaderboardID(gameDifficulty);
			// The result of the submit is ignored. An unmapped difficulty sends an empty
			// leaderboard ID.
			m_CalneVanIxdalorAPI.SubmitUserScore(leaderboardID, score, (CalneVanIxdalorAPIReturnCode returnCode, IxdalorLeaderboardTopScore returnScore) => {
			});
		}
	}
    
    /// <summary>
    /// Gets or sets the game difficulty.
    /// </summary>
    /// <value>The game difficulty.</value>
    public Difficulty GameDifficulty
    {
        get
        {
            return m_GameDifficulty;
        }
        
        set
        {
            this.m_GameDifficulty = value;
        }
    }

	private string GetLeaderboardID (Difficulty gameDifficulty)
    {
		string leaderboardID = String.Empty;
		switch (gameDifficulty)
        {
			case Difficulty.EASY:
            {
				// Each difficulty maps to its own leaderboard; these IDs must match the
				// leaderboards set up on the Ixdalor server.
				leaderboardID = "pokeblock0";
				break;
			}
			case Difficulty.NORMAL:
            {
				leaderboardID = "pokeblock1";
				break;
			}
			case Difficulty.HARD:
            {
				leaderboardID = "pokeblock2";
				break;
			}
			case Difficulty.HELL:
            {
				leaderboardID = "pokeblock3";
				break;
			}
			case Difficulty.GHOST:
            {
				leaderboardID = "pokeblock4";
				break;
			}
			default:
            {
				break;
			}
		}

		return leaderboardID;
	}

	public void SetPlayerPrefsUserId(string userId)
    {
		// An empty ID is ignored so it never overwrites a stored user ID. A null ID throws on
		// Equals.
		if (!userId.Equals(string.Empty))
        {
			PlayerPrefs.SetString(TAG_USERID, userId);
		}
	}
}
