/*
 * Result sub-scene: on Start it finds its three labels by child name and fills them from
 * GameDataHolder for the current difficulty, the last score from its in-memory table and the best
 * from stored preferences. The buttons leave for the menu or replay the game, both with a
 * clockwise rotation, and share posts a message with the last score through the Ixdalor API. Entry
 * and exit complete at once.
 */
using UnityEngine;
using Calnevan.HitTower.Engine;
using Calnevan.Social.Ixdalor;
using Calnevan.HitTower.Data;
using Calnevan.Utils;

public class GameResultSubScene : SubSceneObject {

	// game score label
	private UILabel m_LastGameScoreLabel;
	
	// top score label
	private UILabel m_BestScoreLabel;
	
	// game difficulty label
	private UILabel m_DifficultyLabel;

	// Use this for initialization
	void Start ()
    {
		// Each named child must exist and carry a UILabel; the labels are filled only once, so
		// they show the scores as they stood when the sub-scene started.
		m_LastGameScoreLabel = GetChildGameObject("LastGameScoreLabel").GetComponent<UILabel>();
		m_BestScoreLabel = GetChildGameObject("BestScoreLabel").GetComponent<UILabel>();
		m_DifficultyLabel = GetChildGameObject("DifficultyLabel").GetComponent<UILabel>();
		
		// FETCH DATA FROM MEMORY AND DISPLAY
		Difficulty gameDifficulty = GameDataHolder.GetInstance().GameDifficulty;
		// A difficulty outside these five cases leaves the label's text unchanged.
		switch(gameDifficulty) {
			case Difficulty.EASY:
				m_DifficultyLabel.text = Localization.Get("EASY");
				break;
			case Difficulty.NORMAL:
				m_DifficultyLabel.text = Localization.Get("NORMAL");
				break;
			case Difficulty.HARD:
				m_DifficultyLabel.text = Localization.Get("HARD");
				break;
			case Difficulty.HELL:
				m_DifficultyLabel.text = Localization.Get("HELL");
                break;
            case Difficulty.GHOST:
                m_DifficultyLabel.text = Localization.Get("GHOST");
                break;
		}
		
		// Gives 0 when no score was submitted for this difficulty in this session, since that
		// table is kept only in memory. The localized text is the format string and the score its
		// first argument.
		float lastGameScore = GameDataHolder.GetInstance().GetLastScore(gameDifficulty);
		m_LastGameScoreLabel.text = string.Format(Localization.Get("LAST_SCORE"), lastGameScore.ToString());	
		
		float bestGameScore = GameDataHolder.GetInstance().GetBestScore(gameDifficulty);
		m_BestScoreLabel.text = string.Format(Localization.Get("BEST_SCORE"), bestGameScore.ToString());
	}
    
    public override void OnEnterSubScene()
    {
        OnEnterSubSceneDone();
    }

    public override void OnEnterSubSceneDone()
    {
        RaiseEnableSceneTransit();
    }

    public override void OnExitSubScene(int sceneID, int transitMode, bool destroyCurrentScene)
    {
        OnExitSubSceneDone(sceneID, transitMode, destroyCurrentScene);
    }

	public void OnMenuButtonClicked ()
    {
		OnExitSubScene(Constants.SUBSCENE_MENU, SubSceneManager.TRANSITION_ROTATE_CLOCKWISE, true);
	}

	public void OnRetryButtonClicked ()
    {
		OnExitSubScene(Constants.SUBSCENE_GAME, SubSceneManager.TRANSITION_ROTATE_CLOCKWISE, true);
	}

	public void OnShareButtonClicked ()
    {
		Difficulty gameDifficulty = GameDataHolder.GetInstance().GameDifficulty;
		float lastGameScore = GameDataHolder.GetInstance().GetLastScore(gameDifficulty);
		string shareMsgTitle = Localization.Get("SHARE_MESSAGE_TITLE");

		string shareMsgBody = string.Format(Localization.Get("SHARE_MESSAGE_BODY"), lastGameScore.ToString());
		
		// Only a DISMISS result is acted on, and only by logging it; other return codes are
		// ignored.
		CalneVanIxdalorAPI.GetInstance().ShareMessage(shareMsgBody, string.Empty, string.Empty, (CalneVanIxdalorAPIReturnCode returnCode) => {
			if (returnCode == CalneVanIxdalorAPIReturnCode.DISMISS) {
				DebugUtils.Log("[DEBUG] share message dismiss");
			}
		});
	}
}
