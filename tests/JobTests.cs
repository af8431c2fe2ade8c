/*
 * Checks the game's behaviour one job per test, advancing game time with Engine.Frame for a single
 * frame and Engine.Run for a span of seconds. Most tests begin from Scene.Open or Scene.Play, some
 * with an action that seeds PlayerPrefs first. Physics and visibility events are not simulated:
 * the tests send messages such as OnTriggerEnter2D by name, then read state back from scripts,
 * components and PlayerPrefs. Destroyed objects are checked with == null rather than Assert.Null,
 * because a destroyed object equals null only through the engine's overloaded operator.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of ../shared/jobs.md, through GameScene as the start builds it.</summary>
public class JobTests
{
    [Fact]
    public void Job01_SceneStart_OneGameManager_SavedScoreAndCurrencyLoaded_MenuMusicAt075()
    {
        // The manager must come out with the seeded 50 and 7, so the seeding has to take effect
        // before it loads its prefs.
        var game = Scene.Open(() =>
        {
            PlayerPrefs.SetInt("highScore", 50);
            PlayerPrefs.SetInt("currency", 7);
        });
        Assert.Equal(50, game.highScore);
        Assert.Equal(7, game.currency);
        var menu = Scene.Get<AudioSource>("Menu");
        Assert.True(menu.isPlaying);
        Assert.Equal(0.75f, menu.volume);

        // A second GameManager added at runtime must neither replace Instance nor remain, leaving
        // exactly one in the scene.
        new GameObject("Second").AddComponent<GameManager>();
        Assert.Same(game, GameManager.Instance);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }

    [Fact]
    public void Job02_Play_ShowsScore_SpawnsAnEasyCluster_SwitchesTheMusic()
    {
        Scene.Play();
        Assert.False(Scene.Get<Canvas>("MainMenuCanvas").enabled);
        Assert.True(Scene.Get<Canvas>("ScoreCanvas").enabled);
        // The spawner's first cluster is a child of the set for the current difficulty, so that
        // parent's name tells which set is in use.
        Assert.Equal("EasyClusters", Scene.Get<ClusterSpawner>("ObjectSpawner").clusters[0].transform.parent.name);
        var cluster = Scene.Find("Cluster(Clone)").transform;
        Assert.Equal("SpawnedObjectsHolder", cluster.parent.name);
        // The cluster is expected at the spawn point's x of 20, with up to 0.2 of leftward
        // movement allowed.
        Assert.InRange(cluster.position.x, 19.8f, 20);
        Assert.False(Scene.Get<AudioSource>("Menu").isPlaying);
        // All seven layers, Layer0 to Layer6, play at once, and only their volumes decide which
        // are heard; layers 0 and 1 start at the full 0.75.
        Assert.All(Enumerable.Range(0, 7), i => Assert.True(Scene.Get<AudioSource>("Layer" + i).isPlaying));
        Assert.Equal(0.75f, Scene.Get<AudioSource>("Layer0").volume);
        Assert.Equal(0.75f, Scene.Get<AudioSource>("Layer1").volume);
    }

    [Fact]
    public void Job03_Score_RisesAtMostEvery005s_HighScoreFollowsAndIsSaved_TextsShowIt()
    {
        var game = Scene.Play(() => PlayerPrefs.SetInt("highScore", 10));
        // If the score can rise at most once every 0.05 s, one second gives at most 1 / 0.05 = 20
        // points; 15 leaves room for frame timing. The score passes the saved 10, so the high
        // score must track it and be saved.
        Engine.Run(1);
        Assert.InRange(game.score, 15, 20);
        Assert.Equal(game.score, game.highScore);
        Assert.Equal(game.score, PlayerPrefs.GetInt("highScore"));
        Assert.Equal(game.score.ToString(), game.scoreText.text);
        Assert.Equal(game.score.ToString(), game.highScoreText.text);
        Assert.Equal("Currency: 0", game.currencyText.text);

        // With increaseScore off, another second must leave the score unchanged.
        game.increaseScore = false;
        var score = game.score;
        Engine.Run(1);
        Assert.Equal(score, game.score);
    }

    [Fact]
    public void Job04_Difficulty_RisesAtEachTargetScore_SwitchesClustersMusicAndSpeed_BossFromLevelSix()
    {
        var game = Scene.Play();
        var spawner = Scene.Get<ClusterSpawner>("ObjectSpawner");
        var levels = new[] { "Average", "Medium", "Hard", "Extreme" };
        for (var i = 0; i < levels.Length; i++)
        {
            // Scores of 100, 200, 300 and 400 give levels 2 to 5. The scroll speed starts at -4.5
            // and grows 0.5 faster at each level, so level 5 gives -6, the value the spawned
            // cluster holds after the loop.
            game.score = 100 * (i + 1);
            Engine.Frame();
            Assert.Equal(i + 2, game.GetDifficultyLevel());
            Assert.Equal(-4.5f - 0.5f * i, game.scrollSpeed);
            Assert.Equal(levels[i] + "Clusters", spawner.clusters[0].transform.parent.name);
            // 1.1 s covers the music fade, after which that level's layer (Layer2 at level 2, up
            // to Layer5 at level 5) is at full volume.
            Engine.Run(1.1f);
            Assert.Equal(0.75f, Scene.Get<AudioSource>("Layer" + (i + 2)).volume);
        }
        Assert.Equal(-6f, Scene.Get<ScrollingObjectController>("Cluster(Clone)").scrollSpeed);

        // A score of 500 is level 6, the boss level, where the spawner's first cluster becomes
        // Mammoth.
        game.score = 500;
        Engine.Frame();
        Assert.True(game.bossLevel);
        Assert.Equal("Mammoth", spawner.clusters[0].name);
    }

    [Fact]
    public void Job05_EndlessTerrain_EndPointSpawnsTheNext_GroupsGetIds_OldClustersGo()
    {
        var game = Scene.Play();
        var holder = Scene.Find("SpawnedObjectsHolder").transform;
        var first = holder.GetChild(0).gameObject;
        // The player reaching the end point spawns the next cluster into the holder. Its Enemies
        // groups are numbered from 1 in child order, and every part of a group carries that number
        // as its collision id.
        Scene.Send(Scene.Find("EndPoint"), "OnTriggerEnter2D", Scene.Find("player"));
        Assert.Equal(2, Scene.Count("Cluster(Clone)"));
        var groups = holder.GetChild(1).Find("Enemies");
        for (var id = 1; id <= 2; id++)
        {
            foreach (Transform part in groups.GetChild(id - 1))
            {
                Assert.Equal(id, part.GetComponent<CollisionId>().collisionId);
            }
        }

        // On the boss level the end point spawns nothing, so the count stays at 2.
        game.bossLevel = true;
        Scene.Send(Scene.Find("EndPoint"), "OnTriggerEnter2D", Scene.Find("player"));
        Assert.Equal(2, Scene.Count("Cluster(Clone)"));

        // After the end point leaves the view, the old cluster is destroyed about 5 s later: it is
        // still there at 4.8 s and gone by 5.1 s.
        Scene.Send(Scene.Find("EndPoint"), "OnBecameInvisible");
        Engine.Run(4.8f);
        Assert.True(first != null);
        Engine.Run(0.3f);
        Assert.True(first == null);
        Assert.Equal(1, Scene.Count("Cluster(Clone)"));

        // A Fly that leaves the view must be gone at once, without another frame.
        Scene.Send(Scene.Find("Fly"), "OnBecameInvisible");
        Assert.Null(Scene.Find("Fly"));
    }

    [Fact]
    public void Job06_Scrolling_ObjectsFollowTheScrollSpeed_BackgroundLeapfrogs_CameraFollowsX()
    {
        var game = Scene.Play();
        var cluster = Scene.Find("Cluster(Clone)").transform;
        var x = cluster.position.x;
        // A cluster moves with the scroll speed: about -4 per second at level 1 and -4.5 at level
        // 2.
        Engine.Run(1);
        Assert.InRange(cluster.position.x - x, -4.1f, -3.9f);
        Scene.ReachLevel(game, 2);
        x = cluster.position.x;
        Engine.Run(1);
        Assert.InRange(cluster.position.x - x, -4.6f, -4.4f);

        // A background tile pushed past -32 jumps forward by about 64 to near +32. On the boss
        // level, where the scroll runs the other way, a tile past +32 jumps back to near -32.
        var tile = Scene.Find("Background0").transform;
        tile.position = new Vector3(-32.1f, 0);
        Engine.Frame();
        Assert.InRange(tile.position.x, 31.7f, 32.1f);
        game.bossLevel = true;
        tile.position = new Vector3(32.1f, 0);
        Engine.Frame();
        Assert.InRange(tile.position.x, -32.1f, -31.7f);

        // The camera follows only the player's x, 10 to its right: a player at (-7, 4) puts the
        // camera at (3, 0), with y left at 0.
        Scene.Find("player").transform.position = new Vector3(-7, 4);
        Engine.Frame();
        Assert.Equal(new Vector3(3, 0).ToString(), Scene.Find("Main Camera").transform.position.ToString());
    }

    [Fact]
    public void Job07_AmbientPlants_SpawnEverySecond_OnlyWhereNoColliderIsNear_NoneAfterGameOver()
    {
        var game = Scene.Play();
        var plants = Scene.Find("Plants").transform;
        // Plants spawn about once a second, so three seconds yield between 1 and 4. After that, a
        // plant moves by about scrollSpeed in one second.
        Engine.Run(3);
        Assert.InRange(plants.childCount, 1, 4);
        var plant = plants.GetChild(0);
        var x = plant.position.x;
        Engine.Run(1);
        Assert.Equal(x + game.scrollSpeed, plant.position.x, 0.1f);

        // A 40 by 40 collider at the spawn point covers the place where plants would appear, so
        // three more seconds add none.
        var wall = new GameObject("Wall");
        wall.transform.position = Scene.Find("ObjectSpawnPoint").transform.position;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
        var count = plants.childCount;
        Engine.Run(3);
        Assert.Equal(count, plants.childCount);

        // A player standing in a pit ends the game. From then on no plant spawns even with the
        // wall gone, and the existing plant stops moving.
        Object.Destroy(wall);
        Scene.Send(Scene.Find("Pitfall"), "OnTriggerStay2D", Scene.Find("player"));
        Engine.Run(3);
        Assert.Equal(count, plants.childCount);
        x = plant.position.x;
        Engine.Run(1);
        Assert.Equal(x, plant.position.x);
    }

    [Fact]
    public void Job08_Drag_StormGrabsARock_MovesAndReleases_RocksShake_PitsLightUp_TreeHit()
    {
        var game = Scene.Play();
        var rock = Scene.Find("Rock");
        // The centre pixel (960, 540) maps to world (0, 0), where the pressed pointer spawns a
        // Storm. Within 0.05 s, rocks are flagged active for their shake.
        Input.SetMouse(new Vector3(960, 540), TouchPhase.Began);
        Engine.Run(0.05f);
        var storm = Scene.Find("Storm(Clone)");
        Assert.Equal(new Vector3(0, 0).ToString(), storm.transform.position.ToString());
        Assert.True(game.isTouching);
        Assert.True(rock.GetComponent<Animator>().GetBool("active"));

        // When the storm touches the rock it holds it on a spring joint. The rock moves to layer
        // 13, becomes dynamic and plays its sound, its shake stops, and the pit is flagged active.
        Scene.Send(storm, "OnTriggerEnter2D", rock);
        Assert.Equal(13, rock.layer);
        Assert.Same(rock.GetComponent<Rigidbody2D>(), storm.GetComponent<SpringJoint2D>().connectedBody);
        Assert.Equal(RigidbodyType2D.Dynamic, rock.GetComponent<Rigidbody2D>().bodyType);
        Assert.True(rock.GetComponent<AudioSource>().isPlaying);
        Engine.Run(0.05f);
        Assert.False(rock.GetComponent<Animator>().GetBool("active"));
        Assert.True(Scene.Get<Animator>("Pitfall").GetBool("active"));

        // The corner pixel (1920, 1080) maps to (15.56, 8.75): 8.75 units from centre to top, and
        // 8.75 × 16/9 ≈ 15.56 from centre to side.
        Input.SetMouse(new Vector3(1920, 1080), TouchPhase.Moved);
        Engine.Frame();
        Assert.Equal(new Vector3(15.56f, 8.75f).ToString(), storm.transform.position.ToString());

        // Releasing destroys the storm within the frame, drops the rock onto layer 14 with no
        // drag, plays the swipe sound and clears all three touch flags. The pit stops being active
        // 0.05 s later.
        Input.SetMouse(new Vector3(1920, 1080), TouchPhase.Ended);
        Engine.Frame();
        Assert.True(storm == null);
        Assert.Equal(14, rock.layer);
        Assert.Equal(0, rock.GetComponent<Rigidbody2D>().drag);
        Assert.True(Scene.Get<SoundEffects>("SoundEffects").swipeSound.isPlaying);
        Assert.False(game.isTouching || game.isDragging || game.isDraggingPitfallObject);
        Engine.Run(0.05f);
        Assert.False(Scene.Get<Animator>("Pitfall").GetBool("active"));

        var tree = Scene.Find("Tree");
        // TreeHit hides the tree and turns off its collider at once, plays its sound, and destroys
        // the tree after about a second.
        tree.SendMessage("TreeHit");
        Assert.False(tree.GetComponent<BoxCollider2D>().enabled || tree.GetComponent<SpriteRenderer>().enabled);
        Assert.True(tree.GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.05f);
        Assert.True(tree == null);
    }

    [Fact]
    public void Job09_Bridge_ARockOnAPitBuildsARockBridge_ThePlayerCrossesIt()
    {
        var game = Scene.Play();
        var pit = Scene.Find("Pitfall");
        var rock = Scene.Find("Rock");
        Input.SetMouse(new Vector3(960, 540), TouchPhase.Began);
        Engine.Frame();
        Scene.Send(Scene.Find("Storm(Clone)"), "OnTriggerEnter2D", rock);
        // A carried rock that hits the pit is destroyed and becomes a RockBridge child of the pit.
        // Both pit colliders turn off and the pit moves to layer 17. A release afterwards must
        // leave no drag in progress.
        Scene.Send(pit, "OnCollisionEnter2D", rock);
        Assert.True(rock == null);
        Input.SetMouse(new Vector3(960, 540), TouchPhase.Ended);
        Engine.Frame();
        Assert.False(game.isDragging || game.isDraggingPitfallObject);
        Assert.Equal("RockBridge(Clone)", pit.transform.GetChild(0).name);
        Assert.False(pit.GetComponent<BoxCollider2D>().enabled || pit.GetComponent<EdgeCollider2D>().enabled);
        Assert.Equal(17, pit.layer);

        // With the bridge in place, a player standing in the pit does not end the game.
        Scene.Send(pit, "OnTriggerStay2D", Scene.Find("player"));
        Assert.True(game.startedGame);
    }

    [Fact]
    public void Job10_BridgeExplode_TappedBridgeThrowsItsPieces_RestoresThePit()
    {
        var game = Scene.Play();
        var pit = Scene.Find("Pitfall");
        // A tree hitting the pit builds a wood bridge. While a sabretooth is about, the bridge is
        // flagged active within 0.05 s.
        Scene.Send(pit, "OnCollisionEnter2D", Scene.Find("Tree"));
        var bridge = Scene.Find("WoodBridge(Clone)");
        game.hasSabretooth = true;
        Engine.Run(0.05f);
        Assert.True(bridge.GetComponent<Animator>().GetBool("active"));

        // Tapping the bridge destroys it at once and reopens the pit on layer 15 with both
        // colliders. It also plays the explosion sound and throws a detached BridgePiece upward at
        // 15 to 20 units per second.
        Scene.Send(bridge, "OnMouseUpAsButton");
        Assert.True(bridge == null);
        Assert.False(pit.GetComponent<PitfallController>().hasBridge);
        Assert.Equal(15, pit.layer);
        Assert.True(pit.GetComponent<BoxCollider2D>().enabled && pit.GetComponent<EdgeCollider2D>().enabled);
        Assert.True(Scene.Get<SoundEffects>("SoundEffects").bridgeExplode.isPlaying);
        var piece = Scene.Find("BridgePiece");
        Assert.Null(piece.transform.parent);
        Assert.InRange(piece.GetComponent<Rigidbody2D>().velocity.y, 15, 20);

        // A piece that falls to y -16 is removed on the next frame.
        piece.transform.position = new Vector3(0, -16);
        Engine.Frame();
        Assert.True(piece == null);
    }

    [Fact]
    public void Job11_EnemyArchers_SeenEnemyShootsTwoAimedArrows_DiesToARock_IgnoresOtherFloors_FallsAway()
    {
        Scene.Play();
        var enemy = Scene.Enemy();
        var player = Scene.Find("player");
        // Seeing the enemy makes it the player's visible enemy; frames then run until its first
        // arrow exists.
        Scene.Send(enemy, "OnBecameVisible");
        Assert.Same(enemy, player.GetComponent<PlayerController>().visibleEnemy);
        GameObject arrow;
        while ((arrow = Scene.Find("Projectile(Clone)")) == null)
        {
            Engine.Frame();
        }
        // Under a gravity of 9.81, one second of flight drops 9.81 / 2 = 4.905 below the straight
        // path. Start plus velocity plus (0, -4.905) must therefore be the player's position: the
        // shot is aimed to arrive in one second.
        var aim = arrow.transform.position + (Vector3)arrow.GetComponent<Rigidbody2D>().velocity + new Vector3(0, -4.905f);
        Assert.Equal(player.transform.position.ToString(), aim.ToString());
        // Four more seconds bring the arrows to two.
        Engine.Run(4);
        Assert.Equal(2, Scene.Count("Projectile(Clone)"));

        var group = enemy.transform.parent;
        var otherFloor = Scene.Find("Enemies").transform.GetChild(1).Find("enemyFloor").gameObject;
        // An enemy touching another group's floor ignores collisions with that floor from then on,
        // while its own group's floor stays solid.
        Scene.Send(enemy, "OnCollisionStay2D", otherFloor);
        Scene.Send(enemy, "OnCollisionStay2D", group.Find("enemyFloor").gameObject);
        Assert.True(Physics2D.GetIgnoreCollision(otherFloor.GetComponent<Collider2D>(), enemy.GetComponent<BoxCollider2D>()));
        Assert.False(Physics2D.GetIgnoreCollision(group.Find("enemyFloor").GetComponent<Collider2D>(), enemy.GetComponent<BoxCollider2D>()));

        var rock = Scene.Find("Rock");
        // A rock hitting the enemy is destroyed and kills it. The enemy and its group move to
        // layer 24, the group's animator stops, and the player's visible enemy is cleared.
        Scene.Send(enemy, "OnCollisionEnter2D", rock);
        Assert.True(rock == null);
        Assert.False(enemy.GetComponent<EnemyController>().isAlive);
        Assert.True(enemy.layer == 24 && group.gameObject.layer == 24);
        Assert.False(group.GetComponent<Animator>().enabled);
        Assert.Null(player.GetComponent<PlayerController>().visibleEnemy);

        // A group that falls to y -11 is removed on the next frame.
        var fallen = otherFloor.transform.parent.gameObject;
        fallen.transform.position = new Vector3(0, -11);
        Engine.Frame();
        Assert.True(fallen == null);
    }

    [Fact]
    public void Job12_Arrows_DropOffRocks_GetAnIndicatorAbove_KillSabertooths_HurtThePlayer()
    {
        Scene.Play();
        var arrow = Scene.Arrow();
        var rock = Scene.Find("Rock");
        // An arrow hitting a rock ignores that rock from then on, turns off its own collider and
        // plays the second audio source among its children.
        Scene.Send(arrow, "OnCollisionEnter2D", rock);
        Assert.True(Physics2D.GetIgnoreCollision(arrow.GetComponent<BoxCollider2D>(), rock.GetComponent<BoxCollider2D>()));
        Assert.False(arrow.GetComponent<BoxCollider2D>().enabled);
        Assert.True(arrow.GetComponentsInChildren<AudioSource>()[1].isPlaying);

        // An arrow leaving the view above the screen gets an ArrowIndicator child, which is
        // removed when the arrow is seen again. Leaving below destroys the arrow.
        arrow.transform.position = new Vector3(0, 5);
        Scene.Send(arrow, "OnBecameInvisible");
        Assert.Equal("ArrowIndicator(Clone)", arrow.transform.GetChild(0).name);
        Scene.Send(arrow, "OnBecameVisible");
        Assert.Equal(0, arrow.transform.childCount);
        arrow.transform.position = new Vector3(0, -5);
        Scene.Send(arrow, "OnBecameInvisible");
        Assert.True(arrow == null);

        var player = Scene.Find("player");
        // The player entering the spawner brings a sabretooth. An arrow striking it is destroyed
        // and sets the sabretooth's speed to -4, its dying speed.
        Scene.Send(Scene.Find("SaberSpawner"), "OnTriggerEnter2D", player);
        var sabertooth = Scene.Find("Sabertooth(Clone)");
        arrow = Scene.Arrow();
        Scene.Send(arrow, "OnCollisionEnter2D", sabertooth);
        Assert.True(arrow == null);
        Assert.Equal(-4, sabertooth.GetComponent<SabertoothController>().speed);

        // One arrow on a player without helmet or immunity leaves health at 0 and plays the hit
        // sound.
        Scene.Send(Scene.Arrow(), "OnCollisionEnter2D", player);
        Assert.Equal(0, player.GetComponent<PlayerController>().GetHealth());
        Assert.True(Scene.Get<SoundEffects>("SoundEffects").arrowHit.isPlaying);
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
        // The saved helmet and immunity give health 2. The first arrow takes the helmet: health 1,
        // its sprite hidden, its pref cleared and one Helmet dropped. The second uses up the
        // immunity: health stays 1, that pref is cleared and no second Helmet drops. The third
        // arrow brings health to 0.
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
        // Within 0.1 s of health 0, the game-over canvas shows, the player's animator stops and
        // the body turns dynamic as a ragdoll.
        Engine.Run(0.1f);
        Assert.Equal(0, player.GetHealth());
        Assert.True(Scene.Get<Canvas>("GameOverCanvas").enabled);
        Assert.False(Scene.Get<Animator>("player").enabled);
        Assert.Equal(RigidbodyType2D.Dynamic, hit.transform.Find("Body").GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void Job14_Spear_PickedUp_ThrownAtTheSeenEnemy_KillsIt_DroppedAgainWhenTouched()
    {
        var game = Scene.Play();
        var player = Scene.Get<PlayerController>("player");
        var pickup = Scene.Find("SpearPickup");
        // Touching the pickup destroys it and arms the player, showing the spear sprite.
        Scene.Send(pickup, "OnTriggerEnter2D", player.gameObject);
        Assert.True(pickup == null);
        Assert.True(player.GetHasSpear());
        Assert.True(Scene.Get<SpriteRenderer>("Spear").enabled);

        var enemy = Scene.Enemy();
        var target = enemy.transform.position;
        // Seeing an enemy while armed throws the spear at once. The player loses both the spear
        // and the visible enemy, and the thrown spear sits on layer 22 and does not scroll.
        Scene.Send(enemy, "OnBecameVisible");
        var spear = Scene.Find("Spear(Clone)");
        Assert.False(player.GetHasSpear() || Scene.Get<SpriteRenderer>("Spear").enabled);
        Assert.Null(player.visibleEnemy);
        Assert.Equal(22, spear.layer);
        Assert.False(spear.GetComponent<ScrollingObjectController>().enabled);
        // Traced for one second from the player, the spear must end at the enemy's y and at its x
        // shifted by scrollSpeed × 1.7, for example -4 × 1.7 = -6.8 at level 1, within 0.01.
        var aim = player.transform.position + (Vector3)spear.GetComponent<Rigidbody2D>().velocity + new Vector3(0, -4.905f);
        Assert.InRange(aim.x - (target.x + game.scrollSpeed * 1.7f), -0.01f, 0.01f);
        Assert.InRange(aim.y - target.y, -0.01f, 0.01f);

        var enemySpear = enemy.transform.Find("ArmRightTop/ArmRightBottom/Spear").GetComponent<SpriteRenderer>();
        // A hit kills the enemy and shows the enemy's own spear sprite. The thrown spear is gone
        // about a second later.
        Scene.Send(spear, "OnTriggerEnter2D", enemy);
        Assert.False(enemy.GetComponent<EnemyController>().isAlive);
        Assert.True(enemySpear.enabled);
        Engine.Run(1.05f);
        Assert.True(spear == null);

        // A storm grabbing the speared enemy drops a new Spear on layer 26, hides the enemy's
        // spear again and clears diedFromSpear.
        Input.SetMouse(new Vector3(960, 540), TouchPhase.Began);
        Engine.Run(0.05f);
        Scene.Send(Scene.Find("Storm(Clone)"), "OnTriggerEnter2D", enemy);
        Assert.Equal(26, Scene.Find("Spear(Clone)").layer);
        Assert.False(enemySpear.enabled || enemy.GetComponent<EnemyController>().diedFromSpear);
    }

    [Fact]
    public void Job15_Sabertooth_SpawnsBehindThePlayer_Runs_DiesInAnOpenPitGivingOneHelmet_OrToARock_KillsOnContact()
    {
        var game = Scene.Play();
        var player = Scene.Get<PlayerController>("player");
        var spawner = Scene.Find("SaberSpawner");
        var pit = Scene.Find("Pitfall");
        // The sabretooth appears at x -25, give or take 0.2, and moves about 6 to the right in one
        // second.
        Scene.Send(spawner, "OnTriggerEnter2D", player.gameObject);
        var sabertooth = Scene.Find("Sabertooth(Clone)");
        var x = sabertooth.transform.position.x;
        Assert.InRange(x, -25.2f, -24.8f);
        Engine.Run(1);
        Assert.InRange(sabertooth.transform.position.x - x, 5.9f, 6.1f);
        Assert.True(game.hasSabretooth);

        // An open pit kills the sabretooth. It gives the player the helmet (health 2, helmet
        // sprite shown), clears hasSabretooth, sets the speed to -4 and is gone within three
        // seconds.
        Scene.Send(pit, "OnTriggerStay2D", sabertooth);
        Assert.Equal(2, player.GetHealth());
        Assert.True(Scene.Get<SpriteRenderer>("Saber_Helmet").enabled);
        Assert.False(game.hasSabretooth);
        Assert.Equal(-4, sabertooth.GetComponent<SabertoothController>().speed);
        Engine.Run(3);
        Assert.True(sabertooth == null);

        // A second pit death gives no further helmet: health stays at 2.
        Scene.Send(spawner, "OnTriggerEnter2D", player.gameObject);
        Scene.Send(pit, "OnTriggerStay2D", Scene.Find("Sabertooth(Clone)"));
        Assert.Equal(2, player.GetHealth());
        Engine.Run(3);

        Scene.Send(spawner, "OnTriggerEnter2D", player.gameObject);
        sabertooth = Scene.Find("Sabertooth(Clone)");
        var rock = Scene.Find("Rock");
        // A rock also kills the sabretooth, and the rock is destroyed.
        Scene.Send(sabertooth, "OnCollisionEnter2D", rock);
        Assert.True(rock == null);
        Assert.Equal(-4, sabertooth.GetComponent<SabertoothController>().speed);
        Engine.Run(3);

        Scene.Send(spawner, "OnTriggerEnter2D", player.gameObject);
        sabertooth = Scene.Find("Sabertooth(Clone)");
        // Reaching the player, the sabretooth pounces. It is destroyed at once, the game ends and
        // the pounce sound plays.
        Scene.Send(sabertooth, "OnCollisionEnter2D", player.gameObject);
        Assert.True(sabertooth == null);
        Assert.False(game.startedGame);
        Assert.True(Scene.Get<SoundEffects>("SoundEffects").saberPounce.isPlaying);
    }

    [Fact]
    public void Job16_Boss_StopsAndTurnsTheScroll_ItsBarShrinksWithHits_APitPushesItBack_ItsDeathTurnsBack()
    {
        var game = Scene.Play();
        // Level 5 followed by a score of 500 starts the boss. Scoring stops and the scroll halts,
        // the mammoth sound plays, enemies die, enemy floors disappear and rocks turn dynamic.
        Scene.ReachLevel(game, 5);
        game.score = 500;
        Engine.Frame();
        var player = Scene.Find("player").transform;
        var spawnPoint = Scene.Find("ObjectSpawnPoint").transform;
        Assert.True(game.bossLevel && !game.increaseScore);
        Assert.Equal(0, game.scrollSpeed);
        Assert.True(Scene.Get<SoundEffects>("SoundEffects").mammothSpawn.isPlaying);
        Assert.False(Scene.Enemy().GetComponent<EnemyController>().isAlive);
        Assert.Null(Scene.Find("enemyFloor"));
        Assert.Equal(RigidbodyType2D.Dynamic, Scene.Get<Rigidbody2D>("Rock").bodyType);

        // About a second later the scroll turns: speed becomes +4, the spawn point moves to x -50
        // and the player faces the other way. A half turn about y is (0, 1, 0, 0), so |rotation.y|
        // is near 1. Two seconds after that, no cluster remains.
        Engine.Run(1.05f);
        Assert.Equal(4, game.scrollSpeed);
        Assert.Equal(-50, spawnPoint.position.x);
        Assert.InRange(System.Math.Abs(player.rotation.y), 0.99f, 1);
        Engine.Run(2);
        Assert.Equal(0, Scene.Count("Cluster(Clone)"));
        var boss = Scene.Find("Boss");

        // Seeing the boss shows its health bar. A pit it runs into pushes it back at about -4
        // units per second within 0.05 s.
        Scene.Send(boss, "OnBecameVisible");
        Assert.True(Scene.Get<Canvas>("BossHealthCanvas").enabled);
        Scene.Send(boss, "OnTriggerEnter2D", Scene.Find("Pitfall"));
        Engine.Run(0.05f);
        Assert.InRange(boss.GetComponent<Rigidbody2D>().velocity.x, -4, -3.9f);
        // In the marker area the player gets a pit indicator 7 units behind, at y -0.5, flagged
        // active; leaving the area removes it. With a second area overlapping, leaving one and
        // entering the other must still leave exactly one indicator.
        Scene.Send(Scene.Find("PitfallMarkerArea"), "OnTriggerStay2D", player.gameObject);
        var marker = Scene.Find("PitfallIndicator(Clone)");
        Assert.Equal(new Vector3(player.position.x - 7, -0.5f).ToString(), marker.transform.position.ToString());
        Assert.True(marker.GetComponent<Animator>().GetBool("active"));
        Scene.Send(Scene.Find("PitfallMarkerArea"), "OnTriggerExit2D", player.gameObject);
        Assert.True(marker == null);
        var second = Object.Instantiate(Scene.Find("PitfallMarkerArea"), new Vector3(), Quaternion.identity);
        Scene.Send(second, "OnTriggerStay2D", player.gameObject);
        Scene.Send(Scene.Find("PitfallMarkerArea"), "OnTriggerExit2D", player.gameObject);
        Scene.Send(Scene.Find("PitfallMarkerArea"), "OnTriggerStay2D", player.gameObject);
        Assert.Equal(1, Scene.Count("PitfallIndicator(Clone)"));

        // A rock halves the boss's bar to a scale x of 0.5. The next hit, from the tree, destroys
        // the boss together with the indicator and the mammoth, adds 1000 to the score (the range
        // allows one more point), returns to ExtremeClusters and ends the boss level.
        Scene.Send(boss, "OnTriggerEnter2D", Scene.Find("Rock"));
        Assert.Equal(0.5f, Scene.Get<Image>("BossHealth").rectTransform.localScale.x);
        var score = game.score;
        Scene.Send(boss, "OnTriggerEnter2D", Scene.Find("Tree"));
        Assert.True(boss == null);
        Assert.Null(Scene.Find("PitfallIndicator(Clone)"));
        Assert.Null(Scene.Find("Mammoth(Clone)"));
        Assert.InRange(game.score, score + 1000, score + 1001);
        Assert.Equal("ExtremeClusters", Scene.Get<ClusterSpawner>("ObjectSpawner").clusters[0].transform.parent.name);
        Assert.False(game.bossLevel);
        // A second later the scroll is back at -4, the spawn point at x 20 and the player faces
        // forward. One more second fades Layer6 to 0.
        Engine.Run(1);
        Assert.Equal(-4, game.scrollSpeed);
        Assert.Equal(20, spawnPoint.position.x);
        Assert.InRange(System.Math.Abs(player.rotation.y), 0, 0.01f);
        Engine.Run(1.05f);
        Assert.Equal(0, Scene.Get<AudioSource>("Layer6").volume);

        // Scores of 1600 and then 1700 bring the boss back within a few seconds, and the marker
        // area again gives an indicator.
        game.score = 1600;
        Engine.Run(1.05f);
        game.score = 1700;
        Engine.Run(3.05f);
        Assert.True(game.bossLevel);
        Scene.Send(Scene.Find("PitfallMarkerArea"), "OnTriggerStay2D", player.gameObject);
        Assert.NotNull(Scene.Find("PitfallIndicator(Clone)"));
    }

    [Fact]
    public void Job17_GameOver_ClearsAndStopsEverything_ShowsTheFinalScore()
    {
        var game = Scene.Play();
        Engine.Run(1);
        // A player in a pit ends the game. Spawned objects are cleared, all scrolling stops, the
        // game-over canvas shows the final score, and the spawner spawns nothing more.
        Scene.Send(Scene.Find("Pitfall"), "OnTriggerStay2D", Scene.Find("player"));
        Assert.Equal(0, Scene.Find("SpawnedObjectsHolder").transform.childCount);
        Assert.Equal(0, game.scrollSpeed);
        Assert.Equal(0, Scene.Get<ScrollingObjectController>("Background0").scrollSpeed);
        Assert.True(Scene.Get<Canvas>("GameOverCanvas").enabled);
        Assert.False(Scene.Get<Canvas>("ScoreCanvas").enabled);
        Assert.Equal(game.score.ToString(), game.gameOverScoreText.text);
        Scene.Get<ClusterSpawner>("ObjectSpawner").SpawnRandomCluster();
        Assert.Equal(0, Scene.Find("SpawnedObjectsHolder").transform.childCount);
    }

    [Fact]
    public void Job18_Restart_ResetAndEscapeBuildTheSceneAnew_TheHighScoreStays()
    {
        var game = Scene.Play();
        Engine.Run(1);
        var highScore = game.highScore;
        // Reset rebuilds the scene at the frame's end, so the old manager is destroyed and a new
        // one starts at score 0 with the saved high score kept. A key-down of Escape does the
        // same.
        Scene.Buttons.ResetGame();
        Engine.Frame();
        Assert.True(game == null);
        Assert.Equal(0, GameManager.Instance.score);
        Assert.Equal(highScore, GameManager.Instance.highScore);
        Assert.True(Scene.Get<Canvas>("MainMenuCanvas").enabled);

        game = GameManager.Instance;
        Input.SetKeyDown(KeyCode.Escape);
        Engine.Frame();
        Assert.True(game == null);
        Assert.Equal(highScore, GameManager.Instance.highScore);
    }

    [Fact]
    public void Job19_Tutorial_OpensOnSlide1_ShowsOnlySlideN_ReturnsToTheMenu()
    {
        Scene.Open();
        // The expected arrays also fix the order in which the enabled canvases are found.
        string[] Shown() => Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.name).ToArray();
        Scene.Buttons.OpenTutorial();
        Assert.Equal(new[] { "TutorialCanvas", "Tut1" }, Shown());
        Scene.Buttons.LoadTutorialSlide(3);
        Assert.Equal(new[] { "TutorialCanvas", "Tut3" }, Shown());
        Scene.Buttons.Return();
        Assert.Equal(new[] { "MainMenuCanvas" }, Shown());
    }

    [Fact]
    public void Job20_Quit_EndsTheStart()
    {
        // Console input gives quit and then play. The program must end on quit, writing two
        // non-empty lines and never mentioning ScoreCanvas, so the later play is never acted on.
        System.Console.SetIn(new System.IO.StringReader("quit\nplay\n"));
        var screen = new System.IO.StringWriter();
        var output = System.Console.Out;
        System.Console.SetOut(screen);
        try
        {
            Program.Main();
        }
        finally
        {
            System.Console.SetOut(output);
        }
        Assert.Equal(2, screen.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.DoesNotContain("ScoreCanvas", screen.ToString());
    }

    [Fact]
    public void Job21_MusicFades_InTo075AndOutTo0_InTheFadeTime()
    {
        // Layers 0 and 1 start at 0.75 while Layer2 waits at 0. At level 2 it fades in: halfway
        // through, at 0.5 s, it lies between 0.3 and 0.45, around half of 0.75 = 0.375, and after
        // 1.05 s it is full. RotateScroll fades Layer6 out the same way.
        var game = Scene.Play();
        Assert.Equal(0.75f, Scene.Get<AudioSource>("Layer0").volume);
        var fadingIn = Scene.Get<AudioSource>("Layer2");
        Assert.Equal(0f, fadingIn.volume);

        game.score = 100;
        Engine.Frame();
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

    [Fact]
    public void Job22_RandomSprites_APieceTakesASpriteFromTheSheetNamedAfterItsParent()
    {
        Scene.Play();
        // The Grass_ prefix shows the piece took its sprite from the sheet matching its parent.
        Assert.StartsWith("Grass_", Scene.Get<SpriteRenderer>("GrassPiece").sprite.name);
    }

    [Fact]
    public void Job23_Currency_ChangesByTheValue_IsSavedAndShown()
    {
        var game = Scene.Play(() => PlayerPrefs.SetInt("currency", 10));
        // The seeded 10 minus 3 gives 7, saved at once and shown within 0.1 s.
        game.ChangeCurrencyByValue(-3);
        Assert.Equal(7, game.GetCurrency());
        Assert.Equal(7, PlayerPrefs.GetInt("currency"));
        Engine.Run(0.1f);
        Assert.Equal("Currency: 7", game.currencyText.text);
    }
}
