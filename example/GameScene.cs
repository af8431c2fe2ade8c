// GameScene, built in code as Unity's editor would load it from its scene file: the scene
// objects, the prefabs kept out of the scene, and the inspector values the scripts read.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Engine.Load("GameScene") finds Build through this entry and runs it, and Awake runs on the
    /// scene's scripts only after Build returns, so every inspector value set below is in place
    /// before any script reads it.
    /// </summary>
    public static void Register() => Engine.Register("GameScene", Build);

    /// <summary>
    /// Each MakePrefab call comes after its whole tree is built, because it marks only the objects
    /// under the root at the moment of the call; anything attached later would stay in the scene.
    /// </summary>
    private static void Build()
    {
        // The holder goes to PlayerController and GameManager as objectHolder. Program prints its
        // children's names as "spawned" and prints the child count of the "Plants" object, which
        // it finds by name.
        var holder = Make("SpawnedObjectsHolder");
        Make("Plants");
        // At (20, 0) in the world; ClusterSpawner and ObjectSpawner both get it as
        // objectSpawnPoint.
        var spawnPoint = Make("ObjectSpawnPoint", null, 20, 0);

        // It is kept out of the scene, so it is reached only through PlayerController's helmet
        // field.
        var helmet = Prefab("Helmet", typeof(Rigidbody2D), typeof(SpriteRenderer));
        // With no parent it stays in the scene until the MakePrefab call below.
        // ScrollingObjectController goes only on this copy; the SpearPickup objects that Spear
        // makes inside each cluster don't get it.
        var spear = Spear("Spear", null);
        spear.AddComponent<ScrollingObjectController>();
        Engine.MakePrefab(spear);

        // The player stands at (-10, -1). Program finds it by the name "player" to print its
        // health, and prints "-" once it is gone.
        var player = Make("player", null, -10, -1);
        player.tag = "Player";
        player.layer = 9;
        AddAll(player, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator));
        // PlayerController gets two prefabs, the holder and a float 1 for timeTillHit, each set
        // through its field name.
        Add<PlayerController>(player, ("spear", spear), ("helmet", helmet), ("objectHolder", holder), ("timeTillHit", 1f));
        player.AddComponent<RagdollController>();
        // Humanoid returns the rig's Body, and Head is a direct child of Body, so Find("Head") on
        // the body's transform reaches it. The hidden Saber_Helmet sprite is placed at the head's
        // position.
        var head = Humanoid(player, false).transform.Find("Head").gameObject;
        Make("Saber_Helmet", head).AddComponent<SpriteRenderer>().enabled = false;

        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        // 16f / 9 is float division, about 1.78. With orthographicSize 8.75 the stub's projection
        // spans 17.5 units high and about 31.1 wide.
        Add<Camera>(camera, ("orthographicSize", 8.75f), ("aspect", 16f / 9));
        Add<CameraController>(camera, ("player", player));

        var indicator = Prefab("ArrowIndicator", typeof(SpriteRenderer));
        var arrow = Make("Projectile");
        arrow.layer = 18;
        AddAll(arrow, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        // The two AudioSource arguments are added while the argument list is evaluated, left to
        // right. So they sit on the arrow before ProjectileController, with arrowHit the first of
        // the two, and both point to components of the object that becomes the prefab.
        Add<ProjectileController>(arrow, ("player", player), ("arrowIndicator", indicator), ("arrowHit", arrow.AddComponent<AudioSource>()), ("arrowDeflect", arrow.AddComponent<AudioSource>()));
        // It becomes a prefab only after its controller is added, so the whole arrow leaves the
        // scene. EnemyGroup later hands it to each EnemyController as projectile.
        Engine.MakePrefab(arrow);

        var sabertooth = Make("Sabertooth");
        AddAll(sabertooth, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(RagdollController));
        Add<SabertoothController>(sabertooth, ("speed", 6f));
        // The rig is built from Parts: Body, Head with its Jaw, four legs and a Tail.
        var saberBody = Part("Body", sabertooth);
        Part("Jaw", Part("Head", saberBody));
        // Each leg code gives a chain of three parts: the upper part under Body, the lower part
        // under the upper, and the foot under the lower. For example, "FR" makes LegFRT, LegFRB
        // and FootFR.
        foreach (var leg in new[] { "FR", "FL", "BR", "BL" })
        {
            Part("Foot" + leg, Part("Leg" + leg + "B", Part("Leg" + leg + "T", saberBody)));
        }
        Part("Tail", saberBody);
        // The whole rig is marked at once, so SaberSpawner's saber field points to a prefab
        // outside the scene.
        Engine.MakePrefab(sabertooth);

        // Bridge makes each one a prefab. The order matters, because Cluster passes bridges[0] as
        // woodBridge and bridges[1] as rockBridge to every pit.
        var bridges = new[] { Bridge("WoodBridge"), Bridge("RockBridge") };
        // One marker prefab, holding only an Animator, is shared by every cluster's
        // PitfallMarkerArea.
        var marker = Prefab("PitfallIndicator", typeof(Animator));

        var healthCanvas = Canvas("BossHealthCanvas", false);
        // It is made with new GameObject rather than Make so that it carries a RectTransform,
        // which Image.rectTransform casts its transform to. It is attached to the canvas
        // afterwards.
        var health = new GameObject("BossHealth", typeof(RectTransform)).AddComponent<Image>();
        health.transform.parent = healthCanvas.transform;

        // Each name gives one holder object, one cluster built under it, and one ClusterSpawner
        // field: clusterHolderEasy, clusterHolderAverage and so on.
        var difficulties = new[] { "Easy", "Average", "Medium", "Hard", "Extreme" };
        // The list starts with the spawn point and an empty cluster list. The loop adds one holder
        // per difficulty, the boss section adds clusterHolderBoss, and only then is the list
        // turned into the array that Add takes.
        var clusterSpawnerFields = new List<(string, object)> { ("objectSpawnPoint", spawnPoint), ("clusters", new List<GameObject>()) };
        foreach (var difficulty in difficulties)
        {
            // The holder and the cluster both sit at the origin, so the offsets below are world
            // positions at build time, such as the SaberSpawner at (22, -1) and the EndPoint at
            // (30, -1).
            var clusterHolder = Make(difficulty + "Clusters");
            var cluster = Cluster("Cluster", clusterHolder, bridges, marker);
            var group = Make("Enemies", cluster);
            // Two archers stand at x 4 and x 8 from the Enemies object, both given the same arrow
            // prefab.
            EnemyGroup(group, arrow, 4);
            EnemyGroup(group, arrow, 8);
            // The return value is not kept; the pickup stays a child of the cluster and leaves the
            // scene with its holder.
            Spear("SpearPickup", cluster);
            Add<SaberSpawner>(Make("SaberSpawner", cluster, 22, -1), ("player", player), ("saber", sabertooth), ("distanceToPlayer", 15f));
            AddAll(Make("EndPoint", cluster, 30, -1), typeof(SpriteRenderer), typeof(EndPointController));
            var sheet = Make("Grass", cluster, 2, -3);
            AddAll(Make("GrassPiece", sheet), typeof(SpriteRenderer), typeof(RandomSprite));
            AddAll(Make("Fly", cluster, 6, 5), typeof(SpriteRenderer), typeof(DestroyOnBecomeInvisible));
            // The ClusterSpawner field gets the holder's Transform, not its GameObject, and the
            // holder is marked together with everything built under it in this pass.
            clusterSpawnerFields.Add(("clusterHolder" + difficulty, Engine.MakePrefab(clusterHolder).transform));
        }
        // The boss section shares the Cluster parts. In place of archers, pickup, saber spawner
        // and decoration it has an empty Enemies object and the Boss at (-6, 0).
        var bossHolder = Make("BossClusters");
        var mammoth = Cluster("Mammoth", bossHolder, bridges, marker);
        Make("Enemies", mammoth);
        var boss = Make("Boss", mammoth, -6, 0);
        AddAll(boss, typeof(Rigidbody2D), typeof(BoxCollider2D));
        // bossHealth receives the Image built above, not its canvas. speed and speedWhenHit are
        // negative here, -1 and -4.
        Add<BossController>(boss, ("bossHealth", health), ("speed", -1f), ("speedWhenHit", -4f), ("damagePerHit", 50f));
        clusterSpawnerFields.Add(("clusterHolderBoss", Engine.MakePrefab(bossHolder).transform));

        var spawner = Make("ObjectSpawner");
        spawner.tag = "ObjectSpawner";
        // ClusterSpawner and ObjectSpawner share the object tagged "ObjectSpawner".
        Add<ClusterSpawner>(spawner, clusterSpawnerFields.ToArray());
        var plant = Make("Plant");
        // Add sets bodyType by field name like any other value.
        Add<Rigidbody2D>(plant, ("bodyType", RigidbodyType2D.Kinematic));
        AddAll(plant, typeof(SpriteRenderer), typeof(ScrollingObjectController));
        Add<ObjectSpawner>(spawner, ("plant", Engine.MakePrefab(plant)), ("objectSpawnPoint", spawnPoint));

        // The storm prefab's DragController gets the spear prefab, not a scene object.
        var storm = Make("Storm");
        Add<Rigidbody2D>(storm, ("bodyType", RigidbodyType2D.Kinematic));
        storm.AddComponent<BoxCollider2D>();
        Add<DragController>(storm, ("spear", spear));
        Engine.MakePrefab(storm);

        var music = Make("MusicLayers");
        foreach (var layer in new[] { "Menu", "Layer0", "Layer1", "Layer2", "Layer3", "Layer4", "Layer5", "Layer6" })
        {
            // Layers 2 to 6 are silent until their level fades them in.
            Add<AudioSource>(Make(layer, music), ("volume", layer is "Menu" or "Layer0" or "Layer1" ? 1f : 0f)).gameObject.AddComponent<MusicManager>();
        }
        // This must run after the loop. Find returns the music layer named Menu, not
        // MainMenuCanvas, so during the build only the menu layer starts playing.
        GameObject.Find("Menu").GetComponent<AudioSource>().Play();
        var sounds = Make("SoundEffects").AddComponent<SoundEffects>();
        // Every public instance field declared on SoundEffects itself, not inherited ones, gets
        // its own new AudioSource on the SoundEffects object. A declared public field that can't
        // hold an AudioSource makes SetValue throw.
        foreach (var sound in typeof(SoundEffects).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            sound.SetValue(sounds, sounds.gameObject.AddComponent<AudioSource>());
        }

        // Background0 sits at x 0 and Background1 at x 32, each with bounds 32 wide and 17.5 high,
        // so the two tiles lie side by side over 64 units.
        for (var i = 0; i < 2; i++)
        {
            var tile = Make("Background" + i, null, i * 32, 0);
            tile.AddComponent<SpriteRenderer>().bounds = new Bounds { size = new Vector3(32, 17.5f, 0) };
            Add<Rigidbody2D>(tile, ("bodyType", RigidbodyType2D.Kinematic));
            AddAll(tile, typeof(ScrollingObjectController), typeof(RepeatingBackgroundController));
        }

        // Only the main menu canvas starts enabled; Program's screen line lists the canvases whose
        // Canvas component is enabled.
        var menu = Canvas("MainMenuCanvas", true);
        var scoreCanvas = Canvas("ScoreCanvas", false);
        var gameOver = Canvas("GameOverCanvas", false);
        gameOver.tag = "GameOver";
        var tutorial = Canvas("TutorialCanvas", false);
        // Slides Tut1 to Tut3 are each made hidden at the origin, tagged TutorialCanvas, and then
        // put under TutorialCanvas.
        for (var i = 1; i <= 3; i++)
        {
            var slide = Canvas("Tut" + i, false);
            slide.tag = "TutorialCanvas";
            slide.transform.parent = tutorial.transform;
        }
        // This is the ButtonController that Program finds to carry out play, tutorial, back,
        // slide, reset and quit.
        Add<ButtonController>(menu, ("mainMenuCanvas", menu), ("scoreCanvas", scoreCanvas), ("tutorialCanvas", tutorial));

        // Each Text helper makes a child of its canvas with a starting text. Program reads these
        // same four Text fields for its screen line. scoreToReachNextLevel is the only int value
        // here.
        Add<GameManager>(Make("GameManager"),
            ("scrollSpeed", -4f), ("maxScrollSpeed", -8f), ("speedIncrease", 0.5f), ("musicFadeTimer", 1f), ("scoreToReachNextLevel", 100),
            ("scoreText", Text("Score", scoreCanvas, "0")), ("highScoreText", Text("HighScore", scoreCanvas, "0")),
            ("currencyText", Text("Currency", scoreCanvas, "Currency: 0")), ("gameOverScoreText", Text("FinalScore", gameOver, "0")),
            ("objectHolder", holder), ("storm", storm));
    }

    /// <summary>The parts a terrain cluster and the boss's arena share: a scrolling root, a pit
    /// with its marker area, a rock and a tree.</summary>
    private static GameObject Cluster(string name, GameObject holder, GameObject[] bridges, GameObject marker)
    {
        // The root is a kinematic body with ScrollingObjectController. With the cluster at the
        // origin, the pit sits at (18, -3), the marker area at (14, 0), the rock at (14, -1) and
        // the tree at (12, -1).
        var cluster = Make(name, holder);
        Add<Rigidbody2D>(cluster, ("bodyType", RigidbodyType2D.Kinematic));
        cluster.AddComponent<ScrollingObjectController>();
        var pit = Make("Pitfall", cluster, 18, -3);
        pit.layer = 15;
        Add<Rigidbody2D>(pit, ("bodyType", RigidbodyType2D.Kinematic));
        AddAll(pit, typeof(BoxCollider2D), typeof(EdgeCollider2D), typeof(Animator));
        Add<PitfallController>(pit, ("woodBridge", bridges[0]), ("rockBridge", bridges[1]));
        Add<PitfallMarkerArea>(Make("PitfallMarkerArea", cluster, 14, 0), ("pitfallMarker", marker));
        Draggable("Rock", Make("Rocks", cluster), 14).AddComponent<RockController>();
        var tree = Draggable("Tree", Make("Trees", cluster), 12);
        // GetComponent finds the AudioSource that Draggable added, so the TreeController has to be
        // added after Draggable returns.
        Add<TreeController>(tree, ("treeHit", tree.GetComponent<AudioSource>()));
        return cluster;
    }

    /// <summary>A bridge of three pieces; the force that throws them acts at the middle one.</summary>
    private static GameObject Bridge(string name)
    {
        var bridge = Make(name);
        bridge.AddComponent<Animator>();
        // Pieces at x -1, 0 and 1 are added in that order, so GetChild(1) is the piece at 0.
        for (var i = -1; i <= 1; i++)
        {
            var piece = Make("BridgePiece", bridge, i, 0);
            Add<Rigidbody2D>(piece, ("bodyType", RigidbodyType2D.Kinematic));
            piece.AddComponent<BridgePieceController>();
        }
        Add<BridgeController>(bridge, ("forcePoint", bridge.transform.GetChild(1).gameObject));
        return Engine.MakePrefab(bridge);
    }

    /// <summary>A spear lying to be picked up (dropped-spear layer 26), held still.</summary>
    private static GameObject Spear(string name, GameObject parent)
    {
        // The offset (10, -1) is taken from the parent, or is a world position when the parent is
        // null, as for the spear prefab. The caller decides whether the spear becomes a prefab.
        var spear = Make(name, parent, 10, -1);
        spear.layer = 26;
        Add<Rigidbody2D>(spear, ("bodyType", RigidbodyType2D.Kinematic));
        AddAll(spear, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Animator));
        Add<SpearController>(spear, ("spearHit", spear.AddComponent<AudioSource>()));
        return spear;
    }

    /// <summary>
    /// Used for the rock and the tree. The AudioSource it adds is the one TreeController receives
    /// as treeHit; the caller adds the script.
    /// </summary>
    private static GameObject Draggable(string name, GameObject parent, float x)
    {
        var draggable = Make(name, parent, x, -1);
        draggable.tag = "DraggableObject";
        draggable.layer = 11;
        Add<Rigidbody2D>(draggable, ("bodyType", RigidbodyType2D.Kinematic));
        AddAll(draggable, typeof(BoxCollider2D), typeof(Animator), typeof(AudioSource), typeof(SpriteRenderer));
        return draggable;
    }

    private static void EnemyGroup(GameObject enemies, GameObject arrow, float x)
    {
        // The Enemy root at (x, 2) from enemies holds the Animator and RagdollController. The
        // rig's Body gets layer 21 and the EnemyController, and an enemyFloor collider sits 1.5
        // below the root.
        var group = Make("Enemy", enemies, x, 2);
        AddAll(group, typeof(Animator), typeof(RagdollController));
        var body = Humanoid(group, true);
        body.layer = 21;
        AddAll(body, typeof(CollisionId), typeof(AudioSource));
        Add<EnemyController>(body, ("projectile", arrow), ("timeTillHit", 1f), ("projectileOffset", -1f));
        AddAll(Make("enemyFloor", group, 0, -1.5f), typeof(CollisionId), typeof(BoxCollider2D));
    }

    /// <summary>The rig that the player and the archers share; the archer's body is its hit box.</summary>
    private static GameObject Humanoid(GameObject root, bool enemy)
    {
        var body = Part("Body", root);
        // Part has just added a disabled BoxCollider2D, and this turns it back on for archers
        // only; the player's body collider stays off.
        body.GetComponent<BoxCollider2D>().enabled = enemy;
        Part("Head", body);
        Part("ArmLeftBottom", Part("ArmLeftTop", body));
        var hand = Part("ArmRightBottom", Part("ArmRightTop", body));
        // Only archers get the Bow and a hidden Projectile on the right lower arm. Both the player
        // and the archers get the hidden Spear sprite there.
        if (enemy)
        {
            Part("Bow", hand);
            Make("Projectile", hand).AddComponent<SpriteRenderer>().enabled = false;
        }
        Make("Spear", hand).AddComponent<SpriteRenderer>().enabled = false;
        Part("LegLeftBottom", Part("LegLeftTop", body));
        Part("LegRightBottom", Part("LegRightTop", body));
        return body;
    }

    /// <summary>A ragdoll part: held still, its collider and joint off until the ragdoll starts.</summary>
    private static GameObject Part(string name, GameObject parent)
    {
        // Humanoid's GetComponent<BoxCollider2D> on the body finds the collider added here.
        var part = Make(name, parent);
        Add<Rigidbody2D>(part, ("bodyType", RigidbodyType2D.Kinematic));
        part.AddComponent<BoxCollider2D>().enabled = false;
        part.AddComponent<HingeJoint2D>().enabled = false;
        return part;
    }

    private static GameObject Canvas(string name, bool shown)
    {
        var canvas = Make(name);
        // The Canvas component's enabled flag is the shown state that Program reports.
        canvas.AddComponent<Canvas>().enabled = shown;
        return canvas;
    }

    private static Text Text(string name, GameObject canvas, string text)
    {
        var component = Make(name, canvas).AddComponent<Text>();
        component.text = text;
        return component;
    }

    private static GameObject Prefab(string name, params System.Type[] components)
    {
        // The components are added in the given order and the object leaves the scene at once, so
        // the prefab has no children.
        var prefab = Make(name);
        AddAll(prefab, components);
        return Engine.MakePrefab(prefab);
    }

    /// <summary>An object placed at x, y from its parent.</summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        // With a parent, the offset is added to the parent's world position: Make("Pitfall",
        // cluster, 18, -3) with the cluster at (0, 0) gives (18, -3). Without a parent, (x, y) is
        // the world position. The position is set before the parent is attached.
        made.transform.position = parent == null ? new Vector3(x, y) : parent.transform.position + new Vector3(x, y);
        made.transform.parent = parent?.transform;
        return made;
    }

    private static void AddAll(GameObject target, params System.Type[] components)
    {
        foreach (var component in components)
        {
            target.AddComponent(component);
        }
    }

    /// <summary>Adds a component and sets its inspector values, private ones too.</summary>
    private static T Add<T>(GameObject target, params (string name, object value)[] fields) where T : Component
    {
        var component = target.AddComponent<T>();
        foreach (var (name, value) in fields)
        {
            // GetField with these flags finds public fields at any level but private ones only on
            // the type asked, so this walk up the base types is what reaches a private field of a
            // base class. The first type that has the name wins. A name no type has is skipped
            // with nothing set, and a value the field's type can't hold makes SetValue throw.
            for (var type = typeof(T); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(component, value);
                    break;
                }
            }
        }
        // Returning the component lets callers chain on it, as the music loop does with
        // .gameObject.
        return component;
    }
}
