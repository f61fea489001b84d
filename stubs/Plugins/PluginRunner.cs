// Stand-in for the hidden update objects the real plug-ins create ([DOTween], the Android plug-in's and BestHTTP's managers): runs tweens and delivers queued results on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PluginRunner : MonoBehaviour
{
    private static PluginRunner runner;
    private static bool created;
    private static readonly object queueLock = new object();
    private static readonly List<Action> queued = new List<Action>();

    /// <summary>
    /// Creates the runner when it is missing. A runner that existed and is gone means the engine was reset:
    /// the tweens and results of that world are dropped.
    /// </summary>
    internal static void Ensure()
    {
        if (runner != null)
            return;
        if (created)
        {
            lock (queueLock)
                queued.Clear();
            DG.Tweening.DOTween.Clear();
        }
        GameObject go = new GameObject("[Plugins]");
        DontDestroyOnLoad(go);
        runner = go.AddComponent<PluginRunner>();
        created = true;
    }

    /// <summary>
    /// Runs the action on the runner's next Update, never inside the caller.
    /// </summary>
    internal static void Later(Action action)
    {
        Ensure();
        lock (queueLock)
            queued.Add(action);
    }

    /// <summary>
    /// Same as Later, for background threads (no engine call here).
    /// </summary>
    internal static void LaterFromThread(Action action)
    {
        lock (queueLock)
            queued.Add(action);
    }

    internal static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    void Update()
    {
        Action[] now;
        lock (queueLock)
        {
            now = queued.ToArray();
            queued.Clear();
        }
        for (int i = 0; i < now.Length; i++)
            Run(now[i]);
        DG.Tweening.DOTween.Update(Time.deltaTime);
    }
}
