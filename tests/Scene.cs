using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static and shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays GameScene as the start does: built by its builder, driven through the menu's
/// buttons, input, frames and the engine's messages.</summary>
public static class Scene
{
    /// <summary>A fresh GameScene from empty prefs (or the prefs that <paramref name="prefs"/> sets), one frame in.</summary>
    public static GameManager Open(Action prefs = null)
    {
        arrows = 0;
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        prefs?.Invoke();
        GameScene.Register();
        Engine.Load("GameScene");
        Engine.Frame();
        return GameManager.Instance;
    }

    /// <summary>Opens GameScene and presses Play.</summary>
    public static GameManager Play(Action prefs = null)
    {
        var game = Open(prefs);
        Buttons.PlayGame();
        Engine.Frame();
        return game;
    }

    /// <summary>Raises the score to each next target until the difficulty reaches the level.</summary>
    public static void ReachLevel(GameManager game, int level)
    {
        for (var current = game.GetDifficultyLevel(); current < level; current++)
        {
            game.score = 100 * current;
            Engine.Run(1.05f);
        }
    }

    public static ButtonController Buttons => UnityEngine.Object.FindObjectsOfType<ButtonController>()[0];

    public static GameObject Find(string name) => GameObject.Find(name);

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>Sends what the engine's physics or renderer would, with the other object's collider
    /// (or a collision with it), and plays a frame.</summary>
    public static void Send(GameObject target, string message, GameObject other = null)
    {
        var collider = other?.GetComponent<Collider2D>();
        Engine.StartPending();
        target.SendMessage(message, message.StartsWith("OnCollision") ? new Collision2D(collider) : collider);
        Engine.Frame();
    }

    /// <summary>How many objects of that name are in the scene.</summary>
    public static int Count(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>The body of the first archer of the first cluster.</summary>
    public static GameObject Enemy() => Find("Enemy/Body");

    private static int arrows;

    /// <summary>The next archer that has not been seen comes into view and shoots; returns its
    /// arrow. Once every archer has been seen, the player reaching an end point brings more.</summary>
    public static GameObject Arrow()
    {
        if (arrows == UnityEngine.Object.FindObjectsOfType<EnemyController>().Length)
        {
            Send(Find("EndPoint"), "OnTriggerEnter2D", Find("player"));
        }
        Send(UnityEngine.Object.FindObjectsOfType<EnemyController>()[arrows++].gameObject, "OnBecameVisible");
        Engine.Run(0.6f);
        return Find("Projectile(Clone)");
    }
}
