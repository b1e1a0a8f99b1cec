/*
 * Shows leaderboard entries around the signed-in user's own rank. On entering, the scene reports
 * readiness to the scene manager at once and hooks tab clicks from the RankingContentManager
 * child. When the API has a user ID, it runs a chain of coroutines: the user's rank, then five
 * entries around that rank, then the profile data of those users, and finally both lists go to the
 * content manager. Each step calls the API with a callback that writes into local variables, then
 * polls them every 0.1 seconds. The chain stops on an error, a timeout or a missing result. Tab
 * clicks rerun the chain for another difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calnevan.HitTower;
using Calnevan.HitTower.Engine;
using Calnevan.HitTower.Data;
using Calnevan.Social.Ixdalor;
using Calnevan.Ui;
using Calnevan.Utils;
using Calnevan.Sound;

public class RankingSubSceneObject : SubSceneObject
{
    /// <summary>
    /// Set in OnEnterSubSceneDone; OnTabClicked and every coroutine read it.
    /// </summary>
    private CalneVanIxdalorAPI m_CalneVanIxdalorAPI;
    /// <summary>
    /// Receives the final lists; it is found on the RankingPanel child.
    /// </summary>
    private RankingContentManager m_RankingContentManager;

    // Use this for initialization

    private void Start()
    {
    }

    // Update is called once per frame

    private void Update()
    {
    }

    /// <summary>
    /// Readiness is reported at once, because there is no enter animation to wait for.
    /// </summary>
    public override void OnEnterSubScene()
    {
        OnEnterSubSceneDone();
    }

    /// <summary>
    /// Each call adds one more OnTabClicked subscription. The menu button has the manager destroy
    /// this scene, so a later visit gets a fresh instance that subscribes again.
    /// </summary>
    public override void OnEnterSubSceneDone()
    {
        // Raised first, so the manager accepts new scene switches while the rankings are still
        // loading.
        RaiseEnableSceneTransit();

        // Get reference to RankingContentManager
        m_RankingContentManager =
            GetChildGameObject("RankingPanel").GetComponent<RankingContentManager>();
        
        // Add listener
        m_RankingContentManager.OnTabClicked +=
          new RankingContentManager.OnTabClickedHandler(OnTabClicked);

        // For retrieving user ranking
        m_CalneVanIxdalorAPI = CalneVanIxdalorAPI.GetInstance();

        // check if user is signed in
        if (!m_CalneVanIxdalorAPI.MyUserID.Equals(string.Empty))
        {
            // The easy leaderboard loads first; the other difficulties load only through
            // OnTabClicked.
            StartCoroutine(GetUserRanking(Difficulty.EASY));
        }
        else
        {
        }
    }

    /// <summary>
    /// Fetches userId, rank and value on one leaderboard. When a score with a userId comes back, it
    /// passes the rank on to GetRankingRecords.
    /// </summary>
    private IEnumerator GetUserRanking(Difficulty difficultyID)
    {
        // Stays null unless the call succeeds; the loop below polls it.
        IxdalorLeaderboardTopScore userScore = null;

        /* State what you need here */
        List<string> fields = new List<string>();
        fields.Add("userId");
        fields.Add("rank");
        fields.Add("value");
        string leaderboardID = GetLeaderboardIDFromDifficulty(difficultyID);
        // Stays UNKNOWN until the callback runs; afterwards only ERROR is checked.
        CalneVanIxdalorAPIReturnCode calnevanReturnCode = CalneVanIxdalorAPIReturnCode.UNKNOWN;
        // The callback writes into captured locals, so the polling loop sees its result whether it
        // runs at once or later.
        m_CalneVanIxdalorAPI.GetScore(leaderboardID, m_CalneVanIxdalorAPI.MyUserID, fields, 
            delegate(CalneVanIxdalorAPIReturnCode returnCode, IxdalorLeaderboardTopScore returnScore) {
                if (returnCode == CalneVanIxdalorAPIReturnCode.SUCCESS)
                {
                    DebugUtils.Log("[DEBUG]GetUserRanking return");
                    calnevanReturnCode = returnCode;
                    userScore = returnScore;
                    DebugUtils.Log(userScore.userId);
                    DebugUtils.Log(userScore.rank);
                    DebugUtils.Log(userScore.value.ToString("F2"));
                }
                else
                {
                    calnevanReturnCode = returnCode;
                    DebugUtils.Log("[DEBUG]fail to get user score, error code: " + calnevanReturnCode);
                }
            }
        );

        // Each iteration waits 0.1 s and counts it, so the wait gives up after about three seconds.
        float elapsedTime = 0.0f;
        // Only success sets userScore, so no reply or a failure keeps this loop polling until the
        // timeout.
        while (userScore == null)
        {
            elapsedTime += 0.1f;
            if (elapsedTime >= 3.0f)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        
        // An ERROR reply ends the chain here; a timeout or any other failure ends it at the null
        // check below.
        if (calnevanReturnCode == CalneVanIxdalorAPIReturnCode.ERROR)
        {
            yield break;
        }

        if (userScore != null && userScore.userId != null)
        {
            // The next step runs as its own coroutine, and this one ends right after starting it.
            StartCoroutine(GetRankingRecords(difficultyID, userScore.rank));
        }

        yield break;
    }

    /// <summary>
    /// Fetches displayValue, userId and rank for a window of five entries near userRank. If the
    /// reply does not hold exactly five entries, it retries once, one place earlier, then passes
    /// the list on to GetRecordsThumbnails.
    /// </summary>
    private IEnumerator GetRankingRecords(Difficulty difficultyID, int userRank)
    {
        List<IxdalorLeaderboardTopScore> scoreList = null;

        // get ranking bound
        IxdalorOption option = new IxdalorOption();
        // Example: rank 10 gives start 7 and count 5, which covers ranks 7 to 11 with the user
        // fourth.
        int[] rankingBounds = GetRankingBoundsFromRank(userRank);
        option.start = rankingBounds[0];
        option.count = rankingBounds[1];
        DebugUtils.Log("[DEBUG] getting rank record from: " + rankingBounds[0]);

        List<string> fields = new List<string>();
        fields.Add("displayValue");
        fields.Add("userId");
        fields.Add("rank");

        CalneVanIxdalorAPIReturnCode calnevanReturnCode = CalneVanIxdalorAPIReturnCode.UNKNOWN;
        string leaderboardID = GetLeaderboardIDFromDifficulty(difficultyID);
        // The retry below reuses the same option object.
        m_CalneVanIxdalorAPI.GetScores(leaderboardID, m_CalneVanIxdalorAPI.MyUserID, fields, option,
            delegate(CalneVanIxdalorAPIReturnCode returnCode, List<IxdalorLeaderboardTopScore> returnScoreList) {
            if (returnCode == CalneVanIxdalorAPIReturnCode.SUCCESS)
            {
                DebugUtils.Log("[DEBUG]GetRankingRecords return");
                calnevanReturnCode = returnCode;
                scoreList = returnScoreList;
                DebugUtils.Log("[DEBUG]scoreList count: " + scoreList.Count);
            }
            else
            {
                calnevanReturnCode = returnCode;
                DebugUtils.Log("[DEBUG]fail to get score list, error code: " + calnevanReturnCode);
            }
        }
        );

        // Same polling and timeout as in GetUserRanking.
        float elapsedTime = 0.0f;
        while (scoreList == null)
        {
            elapsedTime += 0.1f;
            if (elapsedTime >= 3.0f)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        if (calnevanReturnCode == CalneVanIxdalorAPIReturnCode.ERROR)
        {
            yield break;
        }

        if (scoreList != null)
        {
            // check if list count = 5
            if (scoreList.Count == 5)
            {
                // Five entries means the window is full, so no retry is needed.
                StartCoroutine(GetRecordsThumbnails(difficultyID, scoreList));
            }
            else
            {
                // try again!
                option.start--;
                DebugUtils.Log("[DEBUG] 2nd attempt - getting rank record from: " + rankingBounds[0]);

                // Resetting both captured values keeps the first reply from ending the second
                // wait.
                calnevanReturnCode = CalneVanIxdalorAPIReturnCode.UNKNOWN;
                scoreList = null;
                // Example: a user ranked 10th on a board of 10 entries first asks for ranks 7 to
                // 11 and gets four entries; this call asks from 6 and gets ranks 6 to 10.
                m_CalneVanIxdalorAPI.GetScores(leaderboardID, m_CalneVanIxdalorAPI.MyUserID, fields, option,
                    delegate(CalneVanIxdalorAPIReturnCode returnCode, List<IxdalorLeaderboardTopScore> returnScoreList) {
                    if (returnCode == CalneVanIxdalorAPIReturnCode.SUCCESS)
                    {
                        DebugUtils.Log("[DEBUG]GetRankingRecords return");
                        calnevanReturnCode = returnCode;
                        scoreList = returnScoreList;
                        DebugUtils.Log("[DEBUG]scoreList count: " + scoreList.Count);
                    }
                    else
                    {
                        calnevanReturnCode = returnCode;
                        DebugUtils.Log("[DEBUG]fail to get score list, error code: " + calnevanReturnCode);
                    }
                }
                );

                elapsedTime = 0.0f;
                while (scoreList == null)
                {
                    elapsedTime += 0.1f;
                    if (elapsedTime >= 3.0f)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.1f);
                }

                if (calnevanReturnCode == CalneVanIxdalorAPIReturnCode.ERROR)
                {
                    yield break;
                }

                if (scoreList != null)
                {
                    // The second reply is passed on, whatever its size.
                    StartCoroutine(GetRecordsThumbnails(difficultyID, scoreList));
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Collects the userIds in score order and fetches id, thumbnailUrl and displayName for them.
    /// On success, it hands both lists to DisplayRankings.
    /// </summary>
    private IEnumerator GetRecordsThumbnails(Difficulty difficultyID, List<IxdalorLeaderboardTopScore> scoreList)
    {
        List<IxdalorUser> userList = null;

        // get the list of userIDs to send to Ixdalor
        List<string> userIDList = new List<string>();
        foreach (IxdalorLeaderboardTopScore score in scoreList)
        {
            userIDList.Add(score.userId);
            DebugUtils.Log("[DEBUG] added id to searchList: " + score.userId);
        }

        List<string> fields = new List<string>();
        fields.Add("id");
        fields.Add("thumbnailUrl");
        fields.Add("displayName");

        CalneVanIxdalorAPIReturnCode calnevanReturnCode = CalneVanIxdalorAPIReturnCode.UNKNOWN;
        m_CalneVanIxdalorAPI.GetUsersProfile(userIDList, fields,
            delegate(CalneVanIxdalorAPIReturnCode returnCode, List<IxdalorUser> returnList) {
                if (returnCode == CalneVanIxdalorAPIReturnCode.SUCCESS)
                {
                    DebugUtils.Log("[DEBUG]GetRecordsThumbnails return");
                    calnevanReturnCode = returnCode;
                    userList = returnList;
                    DebugUtils.Log("[DEBUG]user list count: " + userList.Count);
                    DebugUtils.Log("[DEBUG]first user data:");
                    DebugUtils.Log(userList[0].id);
                    DebugUtils.Log(userList[0].displayName);
                    DebugUtils.Log(userList[0].thumbnailUrl);
                }
                else
                {
                    calnevanReturnCode = returnCode;
                    DebugUtils.Log("[DEBUG]fail to get user list, error code: " + calnevanReturnCode);
                }
            }
        );

        float elapsedTime = 0.0f;
        while (userList == null)
        {
            elapsedTime += 0.1f;
            if (elapsedTime >= 3.0f)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        if (calnevanReturnCode == CalneVanIxdalorAPIReturnCode.ERROR)
        {
            yield break;
        }

        if (userList != null)
        {
            // Both lists go on together; this method does no matching of users to scores.
            DisplayRankings(difficultyID, scoreList, userList);
        }

        yield break;
    }

    private void DisplayRankings(Difficulty difficultyID, List<IxdalorLeaderboardTopScore> scoreList, List<IxdalorUser> userList)
    {
        m_RankingContentManager.AddContentToDisplay(difficultyID, scoreList, userList);
    }

    /// <summary>
    /// Returns {start, count}. The start is three places above currentRank, or 1 when currentRank
    /// is 4 or less, and the count is always 5. Example: rank 3 gives 1 to 5, and rank 12 gives 9
    /// to 13.
    /// </summary>
    private int[] GetRankingBoundsFromRank(int currentRank)
    {
        int[] rankingBounds = new int[2];
        if (currentRank <= 4)
        {
            // some adjustments needed
            rankingBounds[0] = 1;
        }
        else
        {
            rankingBounds[0] = currentRank - 3;
        }

        rankingBounds[1] = 5;
        return (rankingBounds);
    }

    /// <summary>
    /// Maps each of the five difficulties to its leaderboard ID; any other value returns null.
    /// </summary>
    private string GetLeaderboardIDFromDifficulty(Difficulty difficultyID)
    {
        string returnLeaderboardID = null;
        switch (difficultyID)
        {
            case Difficulty.EASY:
                returnLeaderboardID = "pokeblock0";
                break;

            case Difficulty.NORMAL:
                returnLeaderboardID = "pokeblock1";
                break;

            case Difficulty.HARD:
                returnLeaderboardID = "pokeblock2";
                break;

            case Difficulty.HELL:
                returnLeaderboardID = "pokeblock3";
                break;

            case Difficulty.GHOST:
                returnLeaderboardID = "pokeblock4";
                break;
            default:
                break;
        }
        return (returnLeaderboardID);
    }

    // Handle scene transition here
    public override void OnExitSubScene(int sceneID, int transitMode, bool destroyCurrentScene)
    {
        // There is no exit animation, so this goes straight to OnExitSubSceneDone, which raises
        // GoToScene to the manager.
        OnExitSubSceneDone(sceneID, transitMode, destroyCurrentScene);
    }

    public void OnMenuButtonClicked()
    {
        // Goes back to the menu; the ranking scene is destroyed once the transition finishes.
        OnExitSubScene(Constants.SUBSCENE_MENU, SubSceneManager.TRANSITION_ROTATE_CLOCKWISE, true);
    }

    /// <summary>
    /// Each click starts an independent chain. An earlier chain that is still waiting keeps
    /// running, so its result can still reach DisplayRankings.
    /// </summary>
    public void OnTabClicked(Difficulty difficultyID)
    {
        if (!m_CalneVanIxdalorAPI.MyUserID.Equals(string.Empty))
        {
            StartCoroutine(GetUserRanking(difficultyID));
        }
    }
}
