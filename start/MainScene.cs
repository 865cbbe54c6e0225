/*
 * Assembles the playable scene entirely in code: a camera, a 15 by 9 board for eight players, a
 * countdown, music, cheering, result banners and sweep effects, all with blank sprites and clips.
 * Load registers Build under Name, queues it with LoadScene and runs one frame; at the end of that
 * frame the loop destroys any existing objects and calls Build. The pieces the board needs later
 * (tile, players, hearts, buttons, sweeps, banners) are made through Prefab, which takes them out
 * of the scene, so they get no Awake, Start or Update themselves. Only copies made with
 * Instantiate run. Each prefab reaches the scene scripts through their public fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Builds the game's main scene in code, from the real components of src/, with blank art and
/// sounds. Registered under the name that WinnerScript loads again after a result.
/// </summary>
public static class MainScene
{
    public const string Name = "Pelvavio_Scene";

    /// <summary>Registers the scene, loads it and runs the frame that builds it.</summary>
    public static void Load()
    {
        // Register must come before LoadScene, which otherwise logs an error. Build runs only at
        // the end of the Frame call, and its scripts get Start on the following frame.
        SceneManager.Register(Name, Build);
        SceneManager.LoadScene(Name);
        Loop.Frame();
    }

    /// <summary>
    /// Each new GameObject here joins the scene at once, so a script's Awake runs inside
    /// AddComponent, before the fields assigned on the lines after it. All fields are set by the
    /// time Start runs in the next frame.
    /// </summary>
    public static void Build()
    {
        var cameraObject = new GameObject("Main Camera");
        cameraObject.transform.position = new Vector3(0, 0, -10);
        var camera = cameraObject.AddComponent<Camera>();
        // With size 10 and the stub camera's 16:9 aspect, the view spans y from -10 to 10 and x
        // from about -17.78 to 17.78.
        camera.orthographicSize = 10;
        camera.backgroundColor = new Color(0.6f, 0.8f, 0.9f);
        cameraObject.AddComponent<CameraShake>();
        var cameraColor = cameraObject.AddComponent<ChangeCameraBGColor>();
        cameraColor._camera = camera;

        // This one collision-effect prefab is the player-death object of all three sweeps and the
        // object every heart spawns when it is destroyed.
        var collision = Prefab("CollisionEffect");
        collision.AddComponent<CollisionAnimation>()._particleSystem = collision.AddComponent<ParticleSystem>();

        // The button-hit sweeps go to the matching buttons below and the color sweep goes to
        // ColorDropBeat.
        var colorSweep = Sweep(AnimationType.color, 10, collision);
        var lightButtonHit = Sweep(AnimationType.lightbuttonhit, 16, collision);
        var darkButtonHit = Sweep(AnimationType.darkbuttonhit, 16, collision);

        var board = new GameObject("Board");
        var logic = board.AddComponent<BoardLogic>();
        logic.sizeX = 15;
        logic.sizeY = 9;
        // Eight players matches Program, which accepts player numbers 0 to 7 and puts two on each
        // controller.
        logic.numPlayers = 8;
        var visuals = board.AddComponent<BoardVisuals>();
        visuals.boardTiles = new[] { new Sprite() };
        visuals.tileObject = Tile();
        visuals.playerLightObject = Player("LightPlayer");
        visuals.playerDarkObject = Player("DarkPlayer");
        visuals.heartLightObject = Heart(GameColor.light, collision);
        visuals.heartDarkObject = Heart(GameColor.dark, collision);
        visuals.buttonLightObject = Button(GameColor.light, lightButtonHit);
        visuals.buttonDarkObject = Button(GameColor.dark, darkButtonHit);
        visuals.tilePadding = 1;
        var join = board.AddComponent<JoinGame>();
        join.heartTextPrefab = Banner("HeartText");
        join.buttonTextPrefab = Banner("ButtonText");
        join.moveTextPrefab = Banner("MoveText");
        join.introTextPrefab = Banner("IntroText");
        join.leftContPrefab = Banner("LeftController");
        join.rightContPrefab = Banner("RightController");
        // The countdown board is not a prefab: it stays in the scene but is deactivated, so the
        // loop skips its components until it is activated.
        join.countDownPrefab = new GameObject("CountdownBoard");
        Renderer(join.countDownPrefab);
        join.countDownPrefab.SetActive(false);

        var countdown = new GameObject("Countdown").AddComponent<Countdown>();
        countdown._timeBetweenSteps = 1;
        countdown._countdownSprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        countdown._spriteRenderer = Renderer(Child(countdown.gameObject, "Number"));
        countdown._spriteRenderer.enabled = false;
        countdown._goParticle = Child(countdown.gameObject, "Go").AddComponent<ParticleSystem>();

        var music = new GameObject("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicController>();
        var cheer = new GameObject("Cheer");
        cheer.AddComponent<AudioSource>();
        cheer.AddComponent<CheerController>();

        var winner = new GameObject("Winner");
        // Alpha 0 keeps the winner renderer invisible at the start.
        Renderer(winner).color = new Color(0, 0, 0, 0);
        var winnerScript = winner.AddComponent<WinnerScript>();
        // bgm is the same AudioSource that MusicController's object carries.
        winnerScript.bgm = music.GetComponent<AudioSource>();
        winnerScript.draw = Banner("DrawBanner");
        winnerScript.lightwin = Banner("LightWinsBanner");
        winnerScript.darkwin = Banner("DarkWinsBanner");

        var colorDrop = new GameObject("ColorDropBeat").AddComponent<ColorDropBeat>();
        colorDrop._colorTrigger = colorSweep;
        colorDrop.cameraColor = cameraColor;

        var heartSweep = new GameObject("HeartSweep");
        // At scale 1, this radius-2.5 trigger touches a 0.45 tile or player collider when their
        // centres are less than 2.95 apart.
        var sweepCollider = heartSweep.AddComponent<Collider2D>();
        sweepCollider.isTrigger = true;
        sweepCollider.radius = 2.5f;
        var sweep = heartSweep.AddComponent<HeartSweep>();
        // The start and end markers are plain scene objects at x = -10 and x = 10, both inside the
        // view's 17.78 half-width.
        sweep._startPosition = new GameObject("SweepStart").transform;
        sweep._startPosition.position = new Vector3(-10, 0, 0);
        sweep._endPosition = new GameObject("SweepEnd").transform;
        sweep._endPosition.position = new Vector3(10, 0, 0);
        sweep._randomSweepTime = new Vector2(4, 8);
    }

    /// <summary>
    /// AsPrefab removes the object from the scene roots, so AddComponent on it calls no Awake and
    /// the loop never runs it.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var prefab = new GameObject(name).AsPrefab();
        prefab.tag = tag;
        return prefab;
    }

    /// <summary>
    /// Setting parent moves the object out of the roots and into the parent's children, so a child
    /// of a prefab is also out of the scene and follows its parent's active state.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static SpriteRenderer Renderer(GameObject go)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite();
        return renderer;
    }

    /// <summary>
    /// A non-trigger circle of radius 0.45. Contacts are tested only from triggers, so two of these
    /// colliders never report each other.
    /// </summary>
    static Collider2D Collider(GameObject go)
    {
        var collider = go.AddComponent<Collider2D>();
        collider.radius = 0.45f;
        return collider;
    }

    static GameObject Banner(string name)
    {
        var banner = Prefab(name);
        Renderer(banner);
        return banner;
    }

    static GameObject Sweep(AnimationType type, float endScale, GameObject playerDeath)
    {
        // The name is the enum value's text plus "Sweep", for example colorSweep.
        var sweep = Prefab(type + "Sweep");
        var collider = sweep.AddComponent<Collider2D>();
        collider.isTrigger = true;
        // With radius 1, the trigger's reach equals its x scale plus the other collider's radius;
        // at x scale 16 it meets tile centres less than 16.45 away.
        collider.radius = 1;
        var tileSweep = sweep.AddComponent<TileSweep>();
        tileSweep._animationType = type;
        tileSweep._endScale = endScale;
        tileSweep._lightButtonPressedColor = new Color(1, 0.9f, 0.6f);
        tileSweep._darkButtonPressedColor = new Color(0.3f, 0.1f, 0.4f);
        tileSweep.playerDeath = playerDeath;
        return sweep;
    }

    static GameObject Tile()
    {
        // Tagged "Tile". The pillar renderer on the child is shared by TileChangeColor and
        // TilePillarOrderer.
        var tile = Prefab("Tile", "Tile");
        Collider(tile);
        var color = tile.AddComponent<TileChangeColor>();
        color._tileSpriteRenderer = Renderer(tile);
        color._pillarSpriteRenderer = Renderer(Child(tile, "Pillar"));
        tile.AddComponent<TileShake>()._tileAnimator = tile.AddComponent<Animator>();
        tile.AddComponent<TilePillarOrderer>()._spriteRenderer = color._pillarSpriteRenderer;
        tile.AddComponent<UseRandomSprite>().possibleSprites = new[] { new Sprite(), new Sprite() };
        return tile;
    }

    static GameObject Player(string tag)
    {
        // The argument serves as both name and tag: LightPlayer or DarkPlayer.
        var player = Prefab(tag, tag);
        Collider(player);
        player.AddComponent<AudioSource>();
        player.AddComponent<PlayerVisuals>().grunts = new[] { new AudioClip(), new AudioClip() };
        var body = player.AddComponent<PlayerBody>();
        body._bodySprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        body._spriteRenderer = Renderer(Child(player, "Body"));
        var eye = Child(player, "Eye");
        Renderer(eye);
        // The eye tracks the Body child, which holds the body's renderer.
        eye.AddComponent<EyeBodyTracker>()._trackPosition = body._spriteRenderer.transform;
        player.AddComponent<AnimateOnBeat>()._beatAnimator = player.AddComponent<Animator>();
        return player;
    }

    static GameObject Heart(GameColor color, GameObject collision)
    {
        // The name comes from the color (lightHeart, darkHeart), while both hearts share the tag
        // "Heart".
        var heart = Prefab(color + "Heart", "Heart");
        Collider(heart);
        heart.AddComponent<AudioSource>();
        var destroy = heart.AddComponent<HeartDestroy>();
        destroy._color = color;
        destroy._spawnOnDestroy = new List<GameObject> { collision };
        destroy._heartBreakParticle = heart.AddComponent<ParticleSystem>();
        destroy._destroyAnimation = heart.AddComponent<Animator>();
        destroy._clip = new AudioClip();
        var shine = heart.AddComponent<Shine>();
        shine._spriteRenderer = Renderer(heart);
        shine._shineSprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
        var pulse = heart.AddComponent<AnimationCurveOnBeat>();
        // Both curves rise from 1 to a peak at time 0.5 and fall back. At time 0.25 the minor
        // curve gives 1.05 and the major gives 1.15 under the stub's straight-line Evaluate.
        pulse._scaleOnMinorBeat = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.1f), new Keyframe(1, 1));
        pulse._scaleOnMajorBeat = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.3f), new Keyframe(1, 1));
        pulse._animationTime = 0.3f;
        return heart;
    }

    static GameObject Button(GameColor color, GameObject buttonHitSweep)
    {
        // Buttons get no collider and keep the default tag.
        var button = Prefab(color + "Button");
        var press = button.AddComponent<ButtonPress>();
        press._color = color;
        press._spriteRenderer = Renderer(button);
        press._pressedSprite = new Sprite();
        press._dropOnPress = new List<GameObject> { buttonHitSweep };
        // The particles sit on a child, whose world position is the button's position plus its
        // local offset.
        press._pressButtonParticles = Child(button, "ButtonOminousParticle").AddComponent<ParticleSystem>();
        return button;
    }
}
