/*
 * Checks game rules end to end by playing GameScene through the Scene helper. Each test starts
 * from Scene.Play or Scene.Open, which clear the shared engine state and prefs. It then feeds in
 * input, engine messages or scores, runs frames, and asserts on objects, layers, fields, saved
 * prefs or logged text.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Input_TouchesDriveTheStormAsTheMouseDoes()
    {
        var game = Scene.Play();
        Input.SetTouch(new Vector3(960, 540), TouchPhase.Began);
        Engine.Run(0.05f);
        var storm = Scene.Find("Storm(Clone)");
        Assert.True(game.isTouching);
        Input.SetTouch(new Vector3(0, 0), TouchPhase.Moved);
        Engine.Frame();
        // Comparing ToString output compares the vectors as rounded text, so tiny float error in
        // the computed position does not fail the test.
        Assert.Equal(new Vector3(-15.56f, -8.75f).ToString(), storm.transform.position.ToString());
        Input.SetTouch(new Vector3(0, 0), TouchPhase.Ended);
        Engine.Frame();
        // Unity's overloaded == reports a destroyed object as null, so this checks that the ended
        // touch removed the storm.
        Assert.True(storm == null);
        Assert.False(game.isTouching);
    }

    [Fact]
    public void Drag_AStormHoldsOneDraggable_ArrowsAndSpearsLandOnTheirOwnLayers_ADraggedArrowIsNotIndicated()
    {
        Scene.Play();
        var rock = Scene.Find("Rock");
        var arrow = Scene.Arrow();
        // Each tuple holds the object grabbed, its layer while the storm holds it, and its layer
        // after release: the arrow goes 13 then 22, the spear pickup 27 then 26.
        foreach (var (grabbed, dragging, dragged) in new[] { (arrow, 13, 22), (Scene.Find("SpearPickup"), 27, 26) })
        {
            Input.SetMouse(new Vector3(960, 540), TouchPhase.Began);
            Engine.Run(0.05f);
            var storm = Scene.Find("Storm(Clone)");
            Scene.Send(storm, "OnTriggerEnter2D", Scene.Find("player"));
            Assert.True(storm.GetComponent<DragController>().GetMoveAllowed());
            Scene.Send(storm, "OnTriggerEnter2D", grabbed);
            Scene.Send(storm, "OnTriggerEnter2D", rock);
            Assert.Equal(dragging, grabbed.layer);
            // The rock, sent after the first draggable, keeps layer 11, which shows the storm
            // takes only one object.
            Assert.Equal(11, rock.layer);
            Input.SetMouse(new Vector3(960, 540), TouchPhase.Ended);
            Engine.Frame();
            Assert.Equal(dragged, grabbed.layer);
        }

        arrow.transform.position = new Vector3(0, 5);
        Scene.Send(arrow, "OnBecameInvisible");
        Assert.True(arrow == null);
    }

    [Fact]
    public void Pit_WithABridgeTakesNoSecondRockOrTree()
    {
        Scene.Play();
        var pit = Scene.Find("Pitfall");
        Scene.Send(pit, "OnCollisionEnter2D", Scene.Find("Rock"));
        var tree = Scene.Find("Tree");
        Scene.Send(pit, "OnCollisionEnter2D", tree);
        Assert.True(tree != null);
        // One child means only the first rock went into the pit, and the tree is still in the
        // scene.
        Assert.Equal(1, pit.transform.childCount);
    }

    [Fact]
    public void ScrollSpeed_RisesNoFurtherThanTheMaximum()
    {
        var game = Scene.Play();
        game.scrollSpeed = -7.8f;
        Scene.ReachLevel(game, 3);
        Assert.Equal(-8f, game.scrollSpeed);
    }

    [Fact]
    public void HighScore_AboveTheScoreStaysAsSaved()
    {
        // The high score of 1000 is saved after the prefs are cleared and before the scene is
        // built, so the game can read it at start.
        var game = Scene.Play(() => PlayerPrefs.SetInt("highScore", 1000));
        Engine.Run(1);
        Assert.Equal(1000, game.highScore);
        Assert.Equal("1000", game.highScoreText.text);
        Assert.Equal(1000, PlayerPrefs.GetInt("highScore"));
    }

    [Fact]
    public void RandomSprite_AnEmptySheetIsLoggedNotThrown()
    {
        Scene.Open();
        var log = new System.IO.StringWriter();
        var error = System.Console.Error;
        // Console.Error is redirected to capture the log, and the finally block restores it even
        // if the frame throws.
        System.Console.SetError(log);
        try
        {
            var piece = new GameObject("Piece");
            piece.transform.parent = new GameObject("NoSuchSheet").transform;
            piece.AddComponent<SpriteRenderer>();
            piece.AddComponent<RandomSprite>();
            Engine.Frame();
        }
        finally
        {
            System.Console.SetError(error);
        }
        Assert.Equal("Sprite error: Piece", log.ToString().Trim());
    }

    [Fact]
    public void Boss_KillsThePlayerOnContact_PitMarkersShowOnlyInTheBossLevel()
    {
        var game = Scene.Play();
        var player = Scene.Find("player");
        Scene.Send(Scene.Find("PitfallMarkerArea"), "OnTriggerStay2D", player);
        Assert.Null(Scene.Find("PitfallIndicator(Clone)"));

        // Before this, a pit marker stay made no indicator; ReachLevel now raises the score one
        // target at a time until level 6.
        Scene.ReachLevel(game, 6);
        Scene.Send(Scene.Find("Boss"), "OnTriggerEnter2D", player);
        Assert.True(player == null);
        Assert.True(Scene.Get<Canvas>("GameOverCanvas").enabled);
    }
}
