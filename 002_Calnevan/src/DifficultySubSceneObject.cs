/*
 * Difficulty selection sub-scene: each difficulty button stores its choice in the shared
 * GameDataHolder, where the result screen later reads it, then leaves for the game sub-scene with
 * a counterclockwise rotation, while the menu button goes back with a clockwise one. Entering and
 * exiting do no work of their own: entry reports itself done at once and exit hands its arguments
 * straight to OnExitSubSceneDone.
 */
using UnityEngine;
using Calnevan.HitTower.Engine;
using Calnevan.HitTower.Data;

public class DifficultySubSceneObject : SubSceneObject {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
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

	public void OnEasyButtonClicked()
    {
		// Set before the exit, so the new value is already in place when the next sub-scene
		// starts.
		GameDataHolder.GetInstance().GameDifficulty = Difficulty.EASY;
		OnExitSubScene(Constants.SUBSCENE_GAME, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }

	public void OnNormalButtonClicked()
    {
		GameDataHolder.GetInstance().GameDifficulty = Difficulty.NORMAL;
		OnExitSubScene(Constants.SUBSCENE_GAME, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }

	public void OnHardButtonClicked()
    {
		GameDataHolder.GetInstance().GameDifficulty = Difficulty.HARD;
		OnExitSubScene(Constants.SUBSCENE_GAME, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }
        
	public void OnHellButtonClicked()
    {
		GameDataHolder.GetInstance().GameDifficulty = Difficulty.HELL;
		OnExitSubScene(Constants.SUBSCENE_GAME, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }

	public void OnGhostButtonClicked()
    {
        GameDataHolder.GetInstance().GameDifficulty = Difficulty.GHOST;
        OnExitSubScene(Constants.SUBSCENE_GAME, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
    }

	public void OnMenuButtonClicked()
	{
		OnExitSubScene(Constants.SUBSCENE_MENU, SubSceneManager.TRANSITION_ROTATE_CLOCKWISE, true);
	}

}
