/*
 * Fills the per-difficulty ranking panes with leaderboard rows. A tab click raises OnTabClicked,
 * shows that pane's loading animation and destroys rows built earlier. AddContentToDisplay then
 * rebuilds the grid from the RankingRecord prefab using scores and user profiles, hides the
 * animation and starts a thumbnail download per row. m_RecordStack holds every row created so the
 * next tab click can remove them, and m_SelectedTabAnimation tracks the animation of the pane last
 * touched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Calnevan.Events;
using Calnevan.HitTower.Data;
using Calnevan.HitTower.Engine;
using Calnevan.Social.Ixdalor;
using Calnevan.Ui;
using Calnevan.Utils;
using UnityEngine;

/// <summary>
/// Display name and query-free thumbnail URL of one user, looked up by user id when rows are built.
/// </summary>
public class UserRecord {
    public string m_UserDisplayName = string.Empty;
    public string m_ThumbnailURL = string.Empty;
}

public class RankingContentManager : UIComponent
{
    /// <summary>
    /// Raised first in each tab handler; a subscriber must be attached before any tab is clicked,
    /// since raising an event with no handlers throws NullReferenceException.
    /// </summary>
    public delegate void OnTabClickedHandler(Calnevan.HitTower.Data.Difficulty difficultyID);
    public event OnTabClickedHandler OnTabClicked;
    
    private GameObject m_RankingRecordPrefab;

    /// <summary>
    /// Every row created by AddContentToDisplay, across all panes, kept so ClearContent can destroy
    /// them.
    /// </summary>
    private Stack<GameObject> m_RecordStack;

    private GameObject m_SelectedTabAnimation;
    
    void Awake() 
    {
    }

    /// <summary>
    /// Loads the row prefab and starts with the Easy pane's loading animation selected.
    /// </summary>
    void Start(){
        m_RankingRecordPrefab = Resources.Load("Prefab/RankingRecord") as GameObject;
        m_RecordStack = new Stack<GameObject>();
        
        GameObject rankingContentPane = GetRankingContentByDifficulty(Difficulty.EASY);
        GameObject rankRecordGrid = rankingContentPane.transform.Find("ContentGrid").gameObject;

        m_SelectedTabAnimation = rankingContentPane.transform.Find("LoadingAnimation").gameObject;
    }

	// Update is called once per frame
    void Update ()
    {

    }
    
    /// <summary>
    /// ClearContent runs after the event is raised, so it removes every row on the stack at that
    /// moment, including rows a handler adds synchronously; the loading animation stays until
    /// AddContentToDisplay hides it.
    /// </summary>
    public void OnEasyTabClicked(){
        OnTabClicked(Difficulty.EASY);
        m_SelectedTabAnimation = GetRankingContentByDifficulty(Difficulty.EASY).transform.Find("LoadingAnimation").gameObject;
        m_SelectedTabAnimation.SetActive(true);
        ClearContent();
    }
    
    public void OnNormalTabClicked(){
        OnTabClicked(Difficulty.NORMAL);
        m_SelectedTabAnimation = GetRankingContentByDifficulty(Difficulty.NORMAL).transform.Find("LoadingAnimation").gameObject;
        m_SelectedTabAnimation.SetActive(true);
        ClearContent();
    }

    public void OnHardTabClicked(){
        OnTabClicked(Difficulty.HARD);
        m_SelectedTabAnimation = GetRankingContentByDifficulty(Difficulty.HARD).transform.Find("LoadingAnimation").gameObject;
        m_SelectedTabAnimation.SetActive(true);
        ClearContent();
    }

    public void OnHellTabClicked(){
        OnTabClicked(Difficulty.HELL);
        m_SelectedTabAnimation = GetRankingContentByDifficulty(Difficulty.HELL).transform.Find("LoadingAnimation").gameObject;
        m_SelectedTabAnimation.SetActive(true);
        ClearContent();
    }

    public void OnGhostTabClicked(){
        OnTabClicked(Difficulty.GHOST);
        m_SelectedTabAnimation = GetRankingContentByDifficulty(Difficulty.GHOST).transform.Find("LoadingAnimation").gameObject;
        m_SelectedTabAnimation.SetActive(true);
        ClearContent();
    }

    public void AddContentToDisplay(Difficulty difficultyID, List<IxdalorLeaderboardTopScore> scoreList, List<IxdalorUser> userList){

        GameObject rankingContentPane = GetRankingContentByDifficulty(difficultyID);
        GameObject rankRecordGrid = rankingContentPane.transform.Find("ContentGrid").gameObject;
        
        List<Transform> childTransformList = rankRecordGrid.GetComponent<UIGrid>().GetChildList();
        // Destroying the grid's old children immediately, rather than at frame end, keeps them out
        // of the Reposition call at the end.
        if(childTransformList.Count > 0){
            foreach(var childTransform in childTransformList){
                DestroyImmediate(childTransform.gameObject);
            }
        }

        // Maps user id to record; a duplicate id in userList makes Dictionary.Add throw
        // ArgumentException.
        Dictionary<string, UserRecord> userMap = new Dictionary<string, UserRecord>();
        foreach(IxdalorUser user in userList){
            UserRecord record = new UserRecord();
            record.m_UserDisplayName = user.displayName;
            
            // Keeps the part before the first ?, dropping any query string: pic.png?w=64 becomes
            // pic.png.
            var listUrl = user.thumbnailUrl.Split('?');
            record.m_ThumbnailURL = listUrl[0];
            Debug.Log("add user: "+user.id);
            
            userMap.Add(user.id, record);
        }

        // Hides the loading animation of this pane, not of whichever tab was clicked last, and
        // points the selection at it.
        m_SelectedTabAnimation = rankingContentPane.transform.Find("LoadingAnimation").gameObject;
        m_SelectedTabAnimation.SetActive(false);
        // One row per score in list order; a score whose userId is missing from userList throws
        // KeyNotFoundException at the lookup.
        for(int i=0;i<scoreList.Count;i++){
            GameObject rankRecord = NGUITools.AddChild(rankRecordGrid, m_RankingRecordPrefab);
            UILabel rankLabel = rankRecord.transform.Find("RankLabel").GetComponent<UILabel>();
            UILabel nameLabel = rankRecord.transform.Find("NameLabel").GetComponent<UILabel>();
            UILabel scoreLabel = rankRecord.transform.Find("ScoreLabel").GetComponent<UILabel>();
            UISprite frameSprite = rankRecord.transform.Find("ThumbnailFrame").GetComponent<UISprite>();
            UITexture thumbnailSprite = rankRecord.transform.Find("Thumbnail").GetComponent<UITexture>();


            DebugUtils.Log("rank user: "+scoreList[i].userId);
            UserRecord record = userMap[scoreList[i].userId];

                    
            rankLabel.text = scoreList[i].rank.ToString();
            nameLabel.text = record.m_UserDisplayName;
            scoreLabel.text = scoreList[i].displayValue;
            frameSprite.spriteName = GetThumbnailFrameName(difficultyID);
            frameSprite.enabled = true;
            // The row is shown at once, and its texture is set later, when the download coroutine
            // finishes.
            StartCoroutine(LoadImage(record.m_ThumbnailURL, thumbnailSprite));
            rankRecord.SetActive(true);
            m_RecordStack.Push(rankRecord);
        }
        
        rankRecordGrid.GetComponent<UIGrid>().Reposition();
    }
    

    /// <summary>
    /// Destroy is deferred to the end of the frame; the stack is emptied now so the next call does
    /// not destroy the same rows again.
    /// </summary>
    private void ClearContent(){
        foreach(var go in m_RecordStack)
        {
            Destroy(go);
        }
        m_RecordStack.Clear();
    }
    /// <summary>
    /// Frame sprite per difficulty level; a value outside the five cases gives an empty sprite
    /// name.
    /// </summary>
    private string GetThumbnailFrameName(Difficulty gameDifficulty){
        
        string frameName = string.Empty;
        
        switch(gameDifficulty){
            case Difficulty.EASY:
                frameName = "mak_rank_lv1"; 
                break;
            case Difficulty.NORMAL:
                frameName = "mak_rank_lv2"; 
                break;
            case Difficulty.HARD:
                frameName = "mak_rank_lv3"; 
                break;
            case Difficulty.HELL:
                frameName = "mak_rank_lv4"; 
                break;
            case Difficulty.GHOST:
                frameName = "mak_rank_lv5"; 
                break;
            default:
                break;
        }
        return frameName;
    }
    
    /// <summary>
    /// If the WWW constructor throws, loader stays null and reading loader.texture after the yield
    /// throws inside the second try, which only logs. A downloaded texture whose height is exactly
    /// 8 is replaced by the rank_default resource. Any other texture is shown through a new
    /// Unlit/Transparent Colored material and sized pixel-perfect, and is skipped if that shader
    /// cannot be found.
    /// </summary>
    private IEnumerator LoadImage(string imageUrl, UITexture sprite){
        DebugUtils.Log("[DEBUG] image url to load: " + imageUrl);
        WWW loader = null;
        try {
           loader = new WWW(imageUrl);
        } catch (Exception e) {
            DebugUtils.Log ("Error when assigning imageUrl to loader:");
            DebugUtils.Log ("[DEBUG]error message: " + e.Message);
            DebugUtils.Log ("[DEBUG]error source: " + e.Source);
            DebugUtils.Log ("[DEBUG]error stack trace: " + e.StackTrace);
        }
        yield return loader;
        try{
            if(8 != loader.texture.height){
                Texture2D loadedTexture = loader.texture;
                if(loadedTexture != null){
                    Shader unlitShader = Shader.Find("Unlit/Transparent Colored");
                    if (unlitShader != null){
                        Material mat = new Material(unlitShader);
                        mat.mainTexture = loadedTexture;
                        sprite.material = mat;
                        sprite.color = Color.white;
                        sprite.MakePixelPerfect();
                    }
                }
            }else{
                Texture2D defaultTexture = Resources.Load("Materials/rank_default") as Texture2D;
                sprite.mainTexture = defaultTexture;
            }
        }catch(Exception e){
            DebugUtils.Log ("Error when assigning texture to sprite:");
            DebugUtils.Log ("[DEBUG]error message: " + e.Message);
            DebugUtils.Log ("[DEBUG]error source: " + e.Source);
            DebugUtils.Log ("[DEBUG]error stack trace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Maps a difficulty to its pane's child name, ContentEasy through ContentGhost; other values
    /// pass an empty name to GetChildGameObject.
    /// </summary>
    private GameObject GetRankingContentByDifficulty(Difficulty difficultyId){
        GameObject rankingContentByDifficulty = null;
        string contentName = string.Empty;
        switch(difficultyId){
            case Difficulty.EASY:
                contentName = "ContentEasy";
                break;
            case Difficulty.NORMAL:
                contentName = "ContentNormal";
                break;
            case Difficulty.HARD:
                contentName = "ContentHard";
                break;
            case Difficulty.HELL:
                contentName = "ContentHell";
                break; 
            case Difficulty.GHOST:
                contentName = "ContentGhost";
                break;
            default:
                break;
        }
        rankingContentByDifficulty = GetChildGameObject(contentName);
        return rankingContentByDifficulty;
    }
}
