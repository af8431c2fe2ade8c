using UnityEngine;
using Xunit;

// The engine's state is static and shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TutorialTests
{
    [Fact]
    public void Tutorial_OpensOnSlideOne_ShowsOnlySlideN_ReturnsToMenu()
    {
        Engine.Clear();
        Engine.Register("GameScene", () =>
        {
            var menu = Canvas("MainMenu", true);
            var tutorial = Canvas("Tutorial", false);
            for (var i = 1; i <= 3; i++)
            {
                Canvas("Tut" + i, false).tag = "TutorialCanvas";
            }
            var buttons = menu.AddComponent<ButtonController>();
            buttons.mainMenuCanvas = menu;
            buttons.tutorialCanvas = tutorial;
        });
        Engine.Load("GameScene");
        var controller = Object.FindObjectsOfType<ButtonController>()[0];

        controller.OpenTutorial();
        Assert.Equal(new[] { "Tutorial", "Tut1" }, Shown());
        controller.LoadTutorialSlide(3);
        Assert.Equal(new[] { "Tutorial", "Tut3" }, Shown());
        controller.Return();
        Assert.Equal(new[] { "MainMenu" }, Shown());
    }

    private static GameObject Canvas(string name, bool shown)
    {
        var canvas = new GameObject(name);
        canvas.AddComponent<Canvas>().enabled = shown;
        return canvas;
    }

    private static string[] Shown() => System.Array.ConvertAll(System.Array.FindAll(Object.FindObjectsOfType<Canvas>(), c => c.enabled), c => c.name);
}
