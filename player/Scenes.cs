/*
 * Fills Engine.scenes with one builder per build index: 0 the menu, 1 the game, 2 the shop, 3 the
 * help menu, and 4 to 6 help pages sharing HelpPage. Each builder makes GameObjects through Make,
 * which adds them live to the current scene, sets script fields and button listeners directly, and
 * finally hides the panels that start inactive. Objects passed to Engine.Prefab leave the scene
 * and serve only as templates to copy. Builders run inside Engine.Load, after the old scene's
 * objects are gone and before Awake and Start, so scripts find every field already set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's seven scenes in code, as the editor's scene files would hold them: the objects,
/// every field the scripts read and each button's onClick. Sprites and clips are named blank
/// placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Game;
        Engine.scenes[2] = Shop;
        Engine.scenes[3] = HelpMenu;
        // The lambdas defer building until the scene is loaded; the three pages differ only in
        // title and text.
        Engine.scenes[4] = () => HelpPage("How to play", "Tilt the phone to steer and press Fire to shoot. A bug that gets past costs a hitpoint.");
        Engine.scenes[5] = () => HelpPage("Bugs", "Harder bugs give more points. Bug4 slows the plane, and a warning sign comes before a row of five.");
        Engine.scenes[6] = () => HelpPage("Planes", "Spend the coins you win in the shop on faster, stronger or quicker-firing planes.");
    }

    private static void Menu()
    {
        // The PlaneLister arrays are parallel, with index i describing one plane across all six:
        // index 1 is fighter, costing 100, with speed 6, 5 hitpoints and a 0.6 second cooldown.
        var lister = Make<PlaneLister>("Plane Lister");
        lister.planeNames = new[] { "normal", "fighter", "jet" };
        lister.planeSprites = lister.planeNames.Select(name => new Sprite(name)).ToArray();
        lister.planePrices = new[] { 0, 100, 250 };
        lister.planeSpeeds = new[] { 5f, 6f, 7f };
        lister.planeHitpoints = new[] { 4, 5, 6 };
        lister.planeCooldowns = new[] { 0.75f, 0.6f, 0.5f };

        var menu = Make<MenuHandler>("Menu");
        menu.coins = Make<Text>("Coins");
        menu.planeView = Make<Image>("Plane View");
        menu.backgroundSource = Make<AudioSource>("Menu Music");
        menu.backgroundClip = new AudioClip("menu music");
        Button("Play", null, menu.Play);
        Button("Customize", null, menu.Customize);
        Button("Info", null, menu.ShowInfo);
        Button("Stats", null, menu.ShowStats);

        // Children are parented to the panel, so hiding the panel takes them out of Live as well,
        // through activeInHierarchy.
        menu.nicknamePanel = new GameObject("Nickname Panel");
        var nickname = Make<Text>("Nickname", menu.nicknamePanel);
        // The closure captures the Nickname Text, so Ok passes whatever the console's type
        // Nickname command wrote into it.
        Button("Ok", menu.nicknamePanel, () => menu.OnOkPressed(nickname));
        menu.messagePanel = Label("Nickname Message", "A nickname needs at least 4 characters");

        // The StatsHandler sits on the panel object itself, so it counts as live only while the
        // panel is shown.
        var stats = Make<StatsHandler>("Stats Panel");
        menu.statsPanel = stats.gameObject;
        stats.nicknameLabel = Make<Text>("Nickname Label", menu.statsPanel);
        stats.levelLabel = Make<Text>("Level", menu.statsPanel);
        stats.pointsToNextLevelSlider = Make<Slider>("Next Level Slider", menu.statsPanel);
        stats.pointsToNextLevelLabel = Make<Text>("Points To Next Level", menu.statsPanel);
        stats.totalPointsLabel = Make<Text>("Total Points", menu.statsPanel);
        stats.highscoreLabel = Make<Text>("Highscore", menu.statsPanel);
        stats.gamesPlayedLabel = Make<Text>("Games Played", menu.statsPanel);
        stats.averageScoreLabel = Make<Text>("Average Score", menu.statsPanel);
        Button("Close", menu.statsPanel, () => menu.statsPanel.SetActive(false));

        // Hidden objects are not live, so the scripts on them get Awake and Start only once they
        // are first shown.
        Hide(menu.nicknamePanel, menu.messagePanel, menu.statsPanel);
    }

    private static void Game()
    {
        var audio = Make<AudioManager>("Audio Manager");
        // Two AudioSources on one object: GetComponent would find only the first, so both fields
        // are set here.
        audio.effectsSource = audio.gameObject.AddComponent<AudioSource>();
        audio.backgroundSource = audio.gameObject.AddComponent<AudioSource>();
        audio.shoot = new AudioClip("shoot");
        audio.explosion = new AudioClip("explosion");
        audio.gameOver = new AudioClip("game over");
        audio.hitted = new AudioClip("hit");
        // Play On Awake.
        audio.backgroundSource.clip = new AudioClip("game music");
        // Started here, since no editor setting starts it.
        audio.backgroundSource.Play();

        var canvas = new GameObject("Canvas");
        // Pause, restart and quit handlers share the Canvas object, and the buttons below call
        // into them.
        var pause = canvas.AddComponent<PauseHandler>();
        var restart = canvas.AddComponent<RestartHandler>();
        var quit = canvas.AddComponent<QuitHandler>();
        Button("Pause", null, pause.OnButtonClick);
        pause.pausePanel = new GameObject("Pause Panel");
        Button("Resume", pause.pausePanel, pause.OnResumeButtonClick);
        Button("Quit", pause.pausePanel, pause.OnQuitButtonClick);
        // Both BackgroundHandler and PlaneController are given this object and its points text.
        var gameOver = new GameObject("Game Over");
        var gameOverPoints = Make<Text>("Game Over Points", gameOver);
        Button("Restart", gameOver, restart.OnButtonClicked);
        Button("Menu", gameOver, quit.OnButtonClick);

        var background = Make<Image>("Background").gameObject.AddComponent<BackgroundHandler>();
        background.startingColor = new Color(1, 1, 1, 1);
        background.gameOverLabel = gameOver;
        background.pointsText = gameOverPoints;
        background.pauseHandler = pause;

        var clouds = Make<CloudSpawning>("Colud Spawn Point");
        clouds.transform.position = new Vector3(0, 6);
        // Prefab returns the same object, now outside the scene, as the template for clouds.
        clouds.cloud = Engine.Prefab(Make<SpriteRenderer>("Cloud").gameObject);
        clouds.cloudSprites = new[] { new Sprite("cloud 1"), new Sprite("cloud 2"), new Sprite("cloud 3") };
        clouds.asteroidSprites = new[] { new Sprite("asteroid 1"), new Sprite("asteroid 2") };

        var spawner = Make<BugSpawning>("Bug Spawn Point");
        spawner.transform.position = new Vector3(0, 6);
        var healthBar = Make<SpriteRenderer>("Bug Health");
        // A y of 0.6 for the health bar template.
        healthBar.transform.position = new Vector3(0, 0.6f);
        healthBar.sprite = new Sprite("health bar");
        Engine.Prefab(healthBar.gameObject);
        (int health, float speed)[] kinds = { (2, 2f), (3, 2.5f), (4, 2.5f), (3, 1.5f), (6, 2f), (1, 3f) };
        spawner.bugs = kinds.Select((kind, i) => Bug("Bug" + (i + 1), kind.health, kind.speed, healthBar.gameObject)).ToArray();
        spawner.attentionSign = Make<SpriteRenderer>("Attention Sign").gameObject;
        spawner.attentionSign.GetComponent<SpriteRenderer>().sprite = new Sprite("attention");
        Engine.Prefab(spawner.attentionSign);

        var missile = Make<MissileControl>("Missile");
        missile.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite("missile");
        missile.rb = missile.gameObject.AddComponent<Rigidbody2D>();
        // The engine fires a trigger when twice the centre distance is below the summed sizes;
        // against a bug's 0.8 box, this missile touches while |dx| < 0.5 and |dy| < 0.6.
        missile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.4f);
        // Taken out only after its components are added, so the template carries them.
        Engine.Prefab(missile.gameObject);

        var plane = Make<PlaneController>("Plane");
        plane.transform.position = new Vector3(0, -4);
        plane.planeImage = plane.gameObject.AddComponent<SpriteRenderer>();
        plane.rb = plane.gameObject.AddComponent<Rigidbody2D>();
        plane.shootingPoint = new GameObject("Shooting Point").transform;
        plane.shootingPoint.SetParent(plane.transform, false);
        // Set after parenting: with the plane at y -4, a world y of -3.4 leaves a local offset of
        // 0.6 above the plane.
        plane.shootingPoint.position = new Vector3(0, -3.4f);
        plane.missile = missile.gameObject;
        plane.healthBar = Make<Slider>("Health Bar");
        plane.instruction = Label("Instruction", "Tilt the phone to steer, press Fire to shoot");
        plane.gameOverLabel = gameOver;
        plane.pointsText = gameOverPoints;
        var points = plane.gameObject.AddComponent<PointsHandler>();
        points.pointsLabel = Make<Text>("Points");
        points.newHighscoreNotice = Label("New Highscore", "New highscore!");

        Hide(pause.pausePanel, gameOver, plane.instruction, points.newHighscoreNotice);
    }

    private static GameObject Bug(string kind, int health, float speed, GameObject healthBar)
    {
        var bug = Make<BugControl>(kind);
        // The tag equals the kind name, so tag lookups such as FindGameObjectsWithTag("Bug3") find
        // every bug of that kind.
        bug.gameObject.tag = kind;
        bug.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite(kind);
        bug.rb = bug.gameObject.AddComponent<Rigidbody2D>();
        bug.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        bug.health = health;
        bug.moveSpeed = speed;
        bug.healthBarTemplate = healthBar;
        return Engine.Prefab(bug.gameObject);
    }

    private static void Shop()
    {
        var shop = Make<CustomizerHandler>("Customizer");
        shop.planesLayout = new GameObject("Planes Layout", typeof(RectTransform));
        // Passing RectTransform at construction replaces the plain Transform, so the tile has a
        // size and no second transform.
        shop.planeObject = Engine.Prefab(new GameObject("Tile", typeof(RectTransform), typeof(Image), typeof(Button)));
        shop.lockObject = new GameObject("Lock", typeof(Image));
        shop.lockObject.GetComponent<Image>().sprite = new Sprite("lock");
        Make<Text>("Price", shop.lockObject);
        // Prefab recurses over children, so calling it after the Price label is made removes that
        // label from the scene too.
        Engine.Prefab(shop.lockObject);

        shop.coinsText = Make<Text>("Coins");
        shop.planeView = Make<Image>("Plane View");
        shop.speed = Make<Text>("Speed");
        shop.hitpoints = Make<Text>("Hitpoints");
        shop.shootCooldown = Make<Text>("Shoot Cooldown");
        Button("Back", null, shop.Back);

        shop.buyOuterPanel = new GameObject("Buy Panel");
        shop.buyThumb = Make<Image>("Buy Thumb", shop.buyOuterPanel);
        shop.buyLabel = Make<Text>("Buy Label", shop.buyOuterPanel);
        shop.buySpeed = Make<Text>("Buy Speed", shop.buyOuterPanel);
        shop.buyHitpoints = Make<Text>("Buy Hitpoints", shop.buyOuterPanel);
        shop.buyShootCooldown = Make<Text>("Buy Shoot Cooldown", shop.buyOuterPanel);
        shop.buyButton = Make<Button>("Buy", shop.buyOuterPanel);
        Button("Cancel", shop.buyOuterPanel, () => shop.buyOuterPanel.SetActive(false));
        shop.messagePanel = Label("Shop Message", "Not enough coins");

        Hide(shop.buyOuterPanel, shop.messagePanel);
    }

    private static void HelpMenu()
    {
        var help = Make<HelpHandler>("Help");
        // Four RectTransforms, all named Divider and all at the root.
        help.dividers = Enumerable.Range(0, 4).Select(i => Make<RectTransform>("Divider")).ToArray();
        var topics = new[] { "How To Play", "Bugs", "Contact", "Planes", "Rate" };
        for (int i = 0; i < topics.Length; i++)
        {
            // A for loop shares one variable across iterations, so without this copy every topic
            // button would pass 5 once the loop ends; here How To Play passes 0 and Rate passes 4.
            var index = i;
            Button(topics[i], null, () => help.OnButtonClick(index));
        }
        Button("Back", null, help.Back);
    }

    private static void HelpPage(string title, string text)
    {
        var page = Make<HelpPageHandler>("Help Page");
        Label("Title", title);
        Label("Help Text", text);
        Button("Back", null, page.Back);
    }

    /// <summary>
    /// T is added at construction, so a RectTransform replaces the plain Transform; a null parent
    /// leaves the object at the root, and worldPositionStays false keeps its local position at
    /// zero.
    /// </summary>
    private static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var o = new GameObject(name, typeof(T));
        o.transform.SetParent(parent?.transform, false);
        return o.GetComponent<T>();
    }

    private static GameObject Label(string name, string text)
    {
        var label = Make<Text>(name);
        label.text = text;
        return label.gameObject;
    }

    private static void Button(string name, GameObject parent, UnityAction onClick)
    {
        // Each button made here gets exactly one listener.
        Make<Button>(name, parent).onClick.AddListener(onClick);
    }

    private static void Hide(params GameObject[] panels)
    {
        // Setting a panel inactive also takes its children out of Live.
        Array.ForEach(panels, panel => panel.SetActive(false));
    }
}
