// The start: builds GameScene through the engine stand-in and plays the engine's part. It reads
// the player's actions from standard input, one a line, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    private const string Help = "actions: play, tutorial, slide N, back, reset, quit, down X Y, move X Y, up X Y, esc, wait S, send OBJECT MESSAGE [OTHER]";

    public static void Main()
    {
        // This makes numbers in the screen line, such as the scroll speed, print with a dot
        // whatever the host's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var quit = false;
        // The lambda only sets the flag, so the loop ends after the action that quit, once its
        // line is printed.
        Application.quitting += () => quit = true;
        GameScene.Register();
        Engine.Load("GameScene");
        // One frame runs before the first screen line so that Start has run on every enabled
        // script.
        Engine.Frame();
        Console.WriteLine(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            var error = Act(words);
            Console.WriteLine(error ?? Screen());
        }
    }

    /// <summary>Carries out one action and plays a frame; returns why it can't, or null.</summary>
    private static string Act(string[] words)
    {
        // The first ButtonController in the scene, which GameScene puts on MainMenuCanvas.
        var buttons = UnityEngine.Object.FindObjectsOfType<ButtonController>().FirstOrDefault();
        // A missing or unreadable number gives NaN, which fails every guard below and sends the
        // action to the default case. So "wait" alone or "slide x" prints the usage text.
        float Number(int i) => i < words.Length && float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN;
        switch (words[0])
        {
            case "play": buttons.PlayGame(); break;
            case "tutorial": buttons.OpenTutorial(); break;
            case "back": buttons.Return(); break;
            case "quit": buttons.QuitGame(); break;
            // Reset plays two frames in all: this one and the one every action gets at the end.
            case "reset": buttons.ResetGame(); Engine.Frame(); break;
            // Frame clears Input at its end, so the key is down in this frame only, and the common
            // frame after it sees it released.
            case "esc": Input.SetKeyDown(KeyCode.Escape); Engine.Frame(); break;
            case "slide" when !float.IsNaN(Number(1)):
                // The cast truncates toward zero, so "slide 2.9" loads slide 2.
                buttons.LoadTutorialSlide((int)Number(1));
                break;
            case "wait" when Number(1) >= 0:
                // Run plays Round(S × 60) frames, so "wait 0.5" plays 30. It returns at once, so
                // no extra frame is played.
                Engine.Run(Number(1));
                return null;
            // The sum is NaN when either coordinate is, and the guard covers all three action
            // words.
            case "down" or "move" or "up" when !float.IsNaN(Number(1) + Number(2)):
                var phase = words[0] == "down" ? TouchPhase.Began : words[0] == "move" ? TouchPhase.Moved : TouchPhase.Ended;
                Input.SetMouse(new Vector3(Number(1), Number(2)), phase);
                break;
            case "send" when words.Length is 3 or 4:
                var target = GameObject.Find(words[1]);
                var other = words.Length == 4 ? GameObject.Find(words[3]) : null;
                var collider = other?.GetComponent<Collider2D>();
                if (target == null || (words.Length == 4 && collider == null))
                {
                    return target == null ? "no object named " + words[1] + " in the scene" : words[3] + " is not an object with a collider in the scene";
                }
                // Start runs before the message, as it would in a frame where the physics sends
                // it.
                Engine.StartPending();
                // Messages named OnCollision… get a Collision2D around the collider. Others get
                // the collider itself, which is null when there is no fourth word.
                target.SendMessage(words[2], words[2].StartsWith("OnCollision") ? new Collision2D(collider) : collider);
                break;
            default:
                return "can't read: " + string.Join(" ", words) + " (" + Help + ")";
        }
        Engine.Frame();
        return null;
    }

    /// <summary>One line of what the screen shows.</summary>
    private static string Screen()
    {
        // The line shows the GameManager's Text fields, the enabled canvases, the player's health
        // ("-" once the object named player is gone), the Plants child count and the names of
        // SpawnedObjectsHolder's children.
        var game = GameManager.Instance;
        var player = GameObject.Find("player");
        var shown = UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.name);
        var spawned = GameObject.Find("SpawnedObjectsHolder").transform.Cast<Transform>().Select(t => t.name);
        return $"score {game.scoreText.text} | high {game.highScoreText.text} | {game.currencyText.text} | game over {game.gameOverScoreText.text}"
            + $" | shown: {string.Join(", ", shown)} | level {game.GetDifficultyLevel()} | speed {game.scrollSpeed}"
            + $" | health {(player == null ? "-" : player.GetComponent<PlayerController>().GetHealth().ToString())}"
            + $" | plants {GameObject.Find("Plants").transform.childCount} | spawned: {string.Join(", ", spawned)}";
    }
}
