/*
 * Lets the player turn music and sound effects on and off. It finds the two OnOffButton children
 * in Awake, copies the current SoundConfiguration values into them in Start, and writes each later
 * change back to SoundConfiguration. Entering reports readiness to the scene manager at once. The
 * menu button returns to the menu with the clockwise transition and destroys this scene.
 */
using UnityEngine;

using Calnevan.HitTower;
using Calnevan.HitTower.Engine;
using Calnevan.HitTower.Data;
using Calnevan.HitTower.UI;
using Calnevan.Sound;

public class SettingsSubSceneObject : SubSceneObject
{
    private OnOffButton m_MusicToggleButton;
    private OnOffButton m_SFXToggleButton;

    /// <summary>
    /// The handlers are attached in Awake, before Start pushes the stored values into the buttons,
    /// so whether that first assignment raises ValueChanged depends on OnOffButton.
    /// </summary>
    void Awake()
    {
        // Get toggle buttons
        m_MusicToggleButton = GetChildGameObject("MusicOnOffButton").GetComponent<OnOffButton>();
        m_MusicToggleButton.ValueChanged += OnMusicOnOffValueChanged;

        m_SFXToggleButton = GetChildGameObject("SoundEffectOnOffButton").GetComponent<OnOffButton>();
        m_SFXToggleButton.ValueChanged += OnSFXOnOffValueChanged;
    }

    private void Start()
    {
        // Awake has already found both buttons, so they can be set here.
        m_MusicToggleButton.IsOn = SoundConfiguration.IsMusicEnabled;
        m_SFXToggleButton.IsOn = SoundConfiguration.IsSoundEffectEnabled;
    }

    private void OnMusicOnOffValueChanged(MonoBehaviour sender, System.EventArgs args)
    {
        // Reads the button's current state, not the event arguments.
        SoundConfiguration.IsMusicEnabled = m_MusicToggleButton.IsOn;
    }

    private void OnSFXOnOffValueChanged(MonoBehaviour sender, System.EventArgs args)
    {
        SoundConfiguration.IsSoundEffectEnabled = m_SFXToggleButton.IsOn;
    }

    public override void OnEnterSubScene()
    {
        OnEnterSubSceneDone();
    }

    public override void OnEnterSubSceneDone()
    {
        // Lets the manager accept the next switch right away.
        RaiseEnableSceneTransit();
    }

    public override void OnExitSubScene(int sceneID, int transitMode, bool destroyCurrentScene)
    {
        OnExitSubSceneDone(sceneID, transitMode, destroyCurrentScene);
    }

    public void OnMenuButtonClicked()
    {
        OnExitSubScene(Constants.SUBSCENE_MENU, SubSceneManager.TRANSITION_ROTATE_CLOCKWISE, true);
    }
}
