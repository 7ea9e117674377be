using System;
using UnityEngine;
using Xunit;

// The stand-in's engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and builds its objects as a scene would hold them.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        MainMenu.isNewGame = false;
        PauseManager.isPaused = false;
    }

    /// <summary>Adds a component and sets its fields from name and value pairs.</summary>
    protected static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Engine.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    protected static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    protected static GameObject Player(Vector3 position, Action<GameObject> setup = null) => Engine.Build("Player", position, go =>
    {
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        go.AddComponent<CharacterController>();
        setup?.Invoke(go);
    });

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
    }
}
