using System;
using System.Collections.Generic;
using UnityEngine;
using Calnevan.Utils;
using Calnevan.Events;
using Calnevan.Social.Ixdalor;
using Calnevan.HitTower.Engine;
using Calnevan.HitTower.Data;

public class MenuSubSceneObject : SubSceneObject {
    private CalneVanIxdalorAPI m_CalneVanIxdalorAPI;

    public MenuSubSceneObject() {
    }

    void Start()
    {
    }

    public override void OnEnterSubScene () {
        OnEnterSubSceneDone();
    }

    /// <summary>
    /// Players who have not finished the tutorial are sent to the tutorial sub-scene first. Ixdalor is
    /// initialized and its handlers attached only once, when the API is not yet initialized, so
    /// returning to the menu does not subscribe twice.
    /// </summary>
    public override void OnEnterSubSceneDone()
    {
        RaiseEnableSceneTransit();

        if (!GameDataHolder.GetInstance().IsTutorialFinished) {
            OnExitSubScene (Constants.SUBSCENE_TUTORIAL, SubSceneManager.TRANSITION_NONE, true);
        } else {

            m_CalneVanIxdalorAPI = CalneVanIxdalorAPI.GetInstance ();
            if (!m_CalneVanIxdalorAPI.IsInitialized) {
                m_CalneVanIxdalorAPI.Initialize ();
                m_CalneVanIxdalorAPI.OnLoginCompleteEvent += loginCompleteHandler;
                m_CalneVanIxdalorAPI.OnLogoutSuccessEvent += logoutCompleteHandler;
            } else {}
        }
        // Runs on both branches, so a scene object named "IxdalorCommunityButton" must exist; each
        // entry replaces the listener of the menu before it.
        UnityEngine.UI.Button ixdalorCommunityButton = UnityEngine.GameObject.Find ("IxdalorCommunityButton").GetComponent<UnityEngine.UI.Button>();
        ixdalorCommunityButton.onClick.RemoveAllListeners ();
        ixdalorCommunityButton.onClick.AddListener (OnShowCommunityButtonClick);
    }

    /// <summary>
    /// After login, fetches the player's own profile for logging and syncs stored scores with the
    /// leaderboard.
    /// </summary>
    private void loginCompleteHandler (UnityEngine.MonoBehaviour sender, EventArgs args)
    {
        string myUserID = m_CalneVanIxdalorAPI.MyUserID;
        DebugUtils.Log ("My user id: " + myUserID);
        List<string> userIDList = new List<string> ();
        userIDList.Add (myUserID);
        List<string> optionalFields = new List<string> ();
        optionalFields.Add ("id");
        optionalFields.Add ("hasApp");
        optionalFields.Add ("displayName");

        CalneVanIxdalorAPI.GetInstance ().GetUsersProfile (userIDList, optionalFields, (CalneVanIxdalorAPIReturnCode returnCode, List<IxdalorUser> userInfoList) => {
            if (returnCode == CalneVanIxdalorAPIReturnCode.SUCCESS) {
                foreach (IxdalorUser userInfo in userInfoList) {
                    DebugUtils.Log (userInfo.id + ' ' + userInfo.displayName);
                }
            } else {}
        });

        GameDataHolder.GetInstance ().SyncIxdalorScoreOnLogin ();
    }
    
    /// <summary>
    /// Logging out wipes all PlayerPrefs, including tutorial and local score state.
    /// </summary>
    private void logoutCompleteHandler (UnityEngine.MonoBehaviour sender, EventArgs args)
    {
        PlayerPrefs.DeleteAll ();
    }
    public override void OnExitSubScene(int sceneID, int transitMode, bool destroyCurrentScene){
        OnExitSubSceneDone(sceneID, transitMode, destroyCurrentScene);
    }
    
    public override void OnExitScreenDestroy()
    {
        base.OnExitScreenDestroy();
    }
    
    public void OnSettingsButtonClick(){
        OnExitSubScene(Constants.SUBSCENE_SETTINGS, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }
    public void OnRankingButtonClick(){
        OnExitSubScene(Constants.SUBSCENE_RANKING, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }
    public void OnPlayButtonClick(){
        OnExitSubScene(Constants.SUBSCENE_DIFFICULTY, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }

    /// <summary>
    /// m_CalneVanIxdalorAPI is set only on the post-tutorial path; an empty user id means no one is
    /// logged in, so no dialog is shown.
    /// </summary>
    public void OnLogoutButtonClick ()
    {
        if(! m_CalneVanIxdalorAPI.MyUserID.Equals(String.Empty))
        {
            m_CalneVanIxdalorAPI.ShowLogoutDialog ();
        }
    }

    public void OnEnquiryButtonClick ()
    {
        if(! m_CalneVanIxdalorAPI.MyUserID.Equals(String.Empty))
        {
            m_CalneVanIxdalorAPI.ShowEnquiry ((CalneVanIxdalorAPIReturnCode returnCode) =>
                    {
                        if(CalneVanIxdalorAPIReturnCode.DISMISS == returnCode){
                            DebugUtils.Log("[DEBUG] enquiry dismiss");
                        }
                    }
                        );
        }
    }
    
    public void OnShowCommunityButtonClick()
    {
        m_CalneVanIxdalorAPI.ShowCommunity(() => {});
    }
}
