using System.Collections.Generic;
using System.Reflection;
using Calnevan.HitTower.Engine;
using Calnevan.Social.Ixdalor;
using Ixdalor.UnitySDK;
using UnityEngine;

/// <summary>
/// Runs the game as example/ joins it. The ApplicationDirector keeps its first instance, so the first
/// Start goes through InitScene and later ones load GameScene through the engine stand-in.
/// </summary>
public static class GameHost
{
    private static bool s_Started;

    /// <summary>Everything printed (logs, sounds, errors) since the last Start.</summary>
    public static readonly List<string> Output = new List<string>();

    /// <summary>A fresh start: prefs wiped, the tutorial done unless asked, the social service and the game's wrapper new.</summary>
    public static void Start(bool tutorialDone = true, string signedInAs = null)
    {
        PlayerPrefs.DeleteAll();
        if (tutorialDone) PlayerPrefs.SetInt("tutorial_finished", 1);
        IxdalorPlatform.Reset();
        if (signedInAs != null) IxdalorPlatform.SignIn(signedInAs, signedInAs + "_name");
        Program.CreateLeaderboards();
        if (s_Started)
        {
            Restart();
            return;
        }
        s_Started = true;
        UnityPlayer.Output = Output.Add;
        Program.Start();
    }

    /// <summary>
    /// The app started again after a Start: the prefs kept (as their file keeps them), the signed-in service as
    /// it is, the game's statics and objects new.
    /// </summary>
    public static void Restart()
    {
        if (!s_Started) throw new System.InvalidOperationException("Restart follows a Start");
        UnityPlayer.Output = Output.Add;
        Time.timeScale = 1;
        NGUITools.soundVolume = 1;
        Object.DestroyImmediate(CalneVanIxdalorAPI.GetInstance().gameObject);
        typeof(GameDataHolder).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Output.Clear();
        UnityPlayer.LoadScene("GameScene");
        UnityPlayer.Run(0.25f);
    }

    /// <summary>Runs commands as typed at the example's prompt.</summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    /// <summary>The newest active sub-scene.</summary>
    public static GameObject Scene
    {
        get
        {
            Transform manager = SubSceneManager.s_Instance.transform;
            for (int i = manager.childCount - 1; i >= 0; i--)
            {
                if (manager.GetChild(i).gameObject.activeInHierarchy) return manager.GetChild(i).gameObject;
            }
            return null;
        }
    }

    /// <summary>The current sub-scene's descendant of that name.</summary>
    public static GameObject Find(string name)
    {
        return Scene.GetComponent<Calnevan.Ui.UIComponent>().GetChildGameObject(name);
    }

    public static string Label(string name)
    {
        return Find(name).GetComponent<UILabel>().text;
    }

    public static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
    }

    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
    }
}
