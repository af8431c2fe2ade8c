using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/jobs.md, through GameScene as the start builds it.</summary>
public class JobTests
{
    [Fact]
    public void Job04_Difficulty_RisesAtEachTargetScore_SwitchesClustersMusicAndSpeed_BossFromLevelSix()
    {
        var game = Scene.Play();
        var spawner = Scene.Get<ClusterSpawner>("ObjectSpawner");
        var levels = new[] { "Average", "Medium", "Hard", "Extreme" };
        for (var i = 0; i < levels.Length; i++)
        {
            game.score = 100 * (i + 1);
            Engine.Frame();
            Assert.Equal(i + 2, game.GetDifficultyLevel());
            Assert.Equal(-4.5f - 0.5f * i, game.scrollSpeed);
            Assert.Equal(levels[i] + "Clusters", spawner.clusters[0].transform.parent.name);
            Engine.Run(1.1f);
            Assert.Equal(0.75f, Scene.Get<AudioSource>("Layer" + (i + 2)).volume);
        }
        Assert.Equal(-6f, Scene.Get<ScrollingObjectController>("Cluster(Clone)").scrollSpeed);

        game.score = 500;
        Engine.Frame();
        Assert.True(game.bossLevel);
        Assert.Equal("Mammoth", spawner.clusters[0].name);
    }

    [Fact]
    public void Job07_AmbientPlants_SpawnEverySecond_OnlyWhereNoColliderIsNear_NoneAfterGameOver()
    {
        Scene.Play();
        var plants = Scene.Find("Plants").transform;
        Engine.Run(3);
        Assert.InRange(plants.childCount, 1, 4);

        var wall = new GameObject("Wall");
        wall.transform.position = Scene.Find("ObjectSpawnPoint").transform.position;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
        var count = plants.childCount;
        Engine.Run(3);
        Assert.Equal(count, plants.childCount);

        Object.Destroy(wall);
        Scene.Send(Scene.Find("Pitfall"), "OnTriggerStay2D", Scene.Find("player"));
        Engine.Run(3);
        Assert.Equal(count, plants.childCount);
    }

    [Fact]
    public void Job13_Player_SavedHelmetAndImmunityEachTakeAHit_HealthZeroIsGameOverWithRagdoll()
    {
        Scene.Play(() =>
        {
            PlayerPrefs.SetInt("isWearingHelmet", 1);
            PlayerPrefs.SetInt("isImmune", 1);
        });
        var player = Scene.Get<PlayerController>("player");
        var hit = Scene.Find("player");
        Assert.Equal(2, player.GetHealth());

        Scene.Send(Scene.Arrow(), "OnCollisionEnter2D", hit);
        Assert.Equal(1, player.GetHealth());
        Assert.False(Scene.Get<SpriteRenderer>("Saber_Helmet").enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("isWearingHelmet"));
        Assert.Equal(1, Scene.Count("Helmet(Clone)"));

        Scene.Send(Scene.Arrow(), "OnCollisionEnter2D", hit);
        Assert.Equal(1, player.GetHealth());
        Assert.Equal(0, PlayerPrefs.GetInt("isImmune"));
        Assert.Equal(1, Scene.Count("Helmet(Clone)"));

        Scene.Send(Scene.Arrow(), "OnCollisionEnter2D", hit);
        Engine.Run(0.1f);
        Assert.Equal(0, player.GetHealth());
        Assert.True(Scene.Get<Canvas>("GameOverCanvas").enabled);
        Assert.False(Scene.Get<Animator>("player").enabled);
        Assert.Equal(RigidbodyType2D.Dynamic, hit.transform.Find("Body").GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void Job21_MusicFades_InTo075AndOutTo0_InTheFadeTime()
    {
        var game = Scene.Play();
        Assert.Equal(0.75f, Scene.Get<AudioSource>("Layer0").volume);

        game.score = 100;
        Engine.Frame();
        var fadingIn = Scene.Get<AudioSource>("Layer2");
        Engine.Run(0.5f);
        Assert.InRange(fadingIn.volume, 0.3f, 0.45f);
        Engine.Run(0.55f);
        Assert.Equal(0.75f, fadingIn.volume);

        var fadingOut = Scene.Get<AudioSource>("Layer6");
        fadingOut.volume = 0.75f;
        game.RotateScroll();
        Engine.Run(0.5f);
        Assert.InRange(fadingOut.volume, 0.3f, 0.45f);
        Engine.Run(0.55f);
        Assert.Equal(0f, fadingOut.volume);
    }
}
