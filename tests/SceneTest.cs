using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a cleared scene, cleared prefs, the default camera mode and no sign-in.</summary>
public abstract class SceneTest {
    protected SceneTest() {
        Host.Clear();
        CameraModeManager.cameraMode = CameraModeManager.CameraMode.Swipe;
        CameraModeManager.stereoEffect = -1;
        typeof(GameCenterManager).GetField("authenticated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    protected static T Add<T>(string name = "object") where T : Component {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>An object whose components wake only when it is activated, once their fields are set.</summary>
    protected static GameObject Inactive(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>Sets a serialized field, as the inspector does.</summary>
    protected static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected static string Log(Action action) {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try {
            action();
        } finally {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    protected static float Status(Material material) {
        return material.GetFloat("_StatusPercent");
    }

    /// <summary>The round scene, started; the traveller stays on its first node unless it travels.</summary>
    protected static RoundScene Round(bool travel = false) {
        RoundScene round = new RoundScene();
        if (!travel) {
            round.traveller.globalSpeed = 0;
        }
        round.Start();
        Host.Frame();
        return round;
    }
}
