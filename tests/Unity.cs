// The one scene helper of the tests: a fresh host per test, objects built the way Unity loads a
// scene (inactive, components added, serialized fields set, then activated), and the sound
// manager every menu and task calls.
using System;
using System.Collections.Generic;
using System.IO;
using Obdeto;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class UnityTest : IDisposable
{
    protected readonly List<(string message, LogType type)> Logs = new List<(string, LogType)>();
    readonly string _prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

    protected UnityTest()
    {
        Host.Reset();
        Host.Quiet = true;
        Environment.SetEnvironmentVariable(PlayerPrefs.FolderVariable, _prefs);
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stack, LogType type) => Logs.Add((message, type));

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        var thrown = Host.Exceptions.ToArray();
        Host.Reset();
        if (Directory.Exists(_prefs)) Directory.Delete(_prefs, true);
        if (thrown.Length > 0) throw new AggregateException("Scripts threw during the frames", thrown);
    }

    /// <summary>A new object, inactive until the scene is activated.</summary>
    protected static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        else go.SetActive(false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>A new child object with the component.</summary>
    protected static T Add<T>(GameObject parent, string name, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    protected static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    /// <summary>UISoundManager with its own AudioSource for each channel, active at once.</summary>
    protected static UISoundManager Sounds()
    {
        var go = Obj("UISoundManager");
        var m = go.AddComponent<UISoundManager>();
        foreach (string source in new[] { "commonUISource", "sliderAndScrollSource", "highlightSource", "dialogueActionSource", "answerSource" })
            m.Set(source, go.AddComponent<AudioSource>());
        foreach (string clip in new[] { "buttonHover", "buttonClick", "sliderMove", "menuOpen", "menuClose", "rightAnswer", "wrongAnswer" })
            m.Set(clip, Clip(clip, 0.5f));
        m.Set("sliderPitchCurve", new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 1.5f)));
        m.Set("sliderVolumeCurve", new AnimationCurve(new Keyframe(0, 0f), new Keyframe(1, 1f)));
        m.Set("sliderVolume", 0.8f);
        go.SetActive(true);
        return m;
    }

    protected static AudioSource Source(UISoundManager m, string field) => m.Get<AudioSource>(field);
    /// <summary>The clip the sound manager's common UI source last got.</summary>
    protected static string Heard => Source(UISoundManager.instance, "commonUISource").clip?.name;

    /// <summary>A button whose onClick the scene wires to the given call.</summary>
    protected static UnityEngine.UI.Button Wire(GameObject parent, UnityEngine.Events.UnityAction onClick)
    {
        var button = Obj("Button", parent).AddComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}

public static class SceneExtensions
{
    /// <summary>Sets a serialized field by name, as scene data does.</summary>
    public static T Set<T>(this T target, string field, object value) => Host.SetField(target, field, value);

    /// <summary>Reads a private field by name.</summary>
    public static T Get<T>(this object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new ArgumentException(field);
    }
}
