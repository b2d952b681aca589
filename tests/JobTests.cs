/*
 * Each test rebuilds the game from the menu and plays it purely by text commands that Do passes to
 * Program.Run, then reads the result back from live objects, PlayerPrefs, Engine fields and the
 * captured console. The stubbed sound device and OpenURL print to the console, so the tests check
 * sound and links by searching the text in output. Storage, input and the console are static and
 * shared across tests, which is why the constructor clears them and parallel runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game anew at the menu with empty storage and plays it through the player's
/// commands; what the sound device and OpenURL print is kept in output.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Collects every line the stubs print, such as "sound: shoot" or "open: ...", so a test can
    /// count or search them.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        Console.SetOut(output);
        Scenes.Register();
        // DeleteAll also rewrites the playerprefs file, so no saved coins, planes or nickname
        // carry over from a previous test.
        PlayerPrefs.DeleteAll();
        // Scenes must be registered before Engine.Start loads scene 0, the menu.
        Engine.Start(0);
    }

    /// <summary>
    /// Commands run one after another in the given order, so "hold Fire", "wait 1.2" means the
    /// button is held for the whole wait.
    /// </summary>
    private static void Do(params string[] commands)
    {
        Array.ForEach(commands, Program.Run);
    }

    private static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    private static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// Counts every live object with that exact name, so clones are counted under their "(Clone)"
    /// name.
    /// </summary>
    private static int Count(string name)
    {
        return Engine.Live().Count(o => o.name == name);
    }

    /// <summary>
    /// Index 0 of the spawner's bugs is Bug1, so kind 3 is Bug4; the bug appears at height 6 with z
    /// 0.
    /// </summary>
    private static GameObject Spawn(int kind, float x)
    {
        return UnityEngine.Object.Instantiate(Find<BugSpawning>("Bug Spawn Point").bugs[kind], new Vector3(x, 6), Quaternion.identity);
    }

    [Fact]
    public void Menu()
    {
        Assert.Equal(1, PlayerPrefs.GetInt("normal"));
        Assert.Equal("0", Find<Text>("Coins").text);
        Assert.Equal("normal", Find<Image>("Plane View").sprite.name);
        // The "normal" plane is owned from the start and the menu music has played once the menu
        // is up.
        Assert.Contains("sound: menu music", output.ToString());

        Do("click Customize");
        Assert.Equal(2, Engine.sceneIndex);
        // The menu's background music is expected to keep playing in the Customize scene.
        Assert.True(MenuHandler.backgroundAudioSource.isPlaying);
        Do("click Back", "click Info");
        Assert.Equal(3, Engine.sceneIndex);
        Do("click Back", "click Stats");
        Assert.True(Shown("Stats Panel"));
        Do("click Play");
        Assert.Equal(1, Engine.sceneIndex);

        Engine.Start(0);
        // Cancel on the menu goes through Application.Quit, which in the stub only sets
        // Engine.quitRequested.
        Do("press Cancel");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void Nickname()
    {
        Assert.True(Shown("Nickname Panel"));
        // "Bob" is refused: the message is still up after 1.9 seconds and nothing is stored.
        Do("type Nickname Bob", "click Ok", "wait 1.9");
        Assert.True(Shown("Nickname Message"));
        Assert.False(PlayerPrefs.HasKey("nickname"));
        // At 2.0 seconds in total the message is gone.
        Do("wait 0.1");
        Assert.False(Shown("Nickname Message"));

        Do("type Nickname Alice", "click Ok");
        Assert.Equal("Alice", PlayerPrefs.GetString("nickname"));
        Assert.False(Shown("Nickname Panel"));
        Engine.Start(0);
        Assert.False(Shown("Nickname Panel"));
    }

    /// <summary>
    /// Seeds the saved stats, restarts at the menu, and returns the seven labels plus the level
    /// slider as "value of max".
    /// </summary>
    private static string[] Stats(int totalPoints, int gamesPlayed)
    {
        PlayerPrefs.SetString("nickname", "Alice");
        PlayerPrefs.SetInt("totalPoints", totalPoints);
        PlayerPrefs.SetInt("highscore", 12);
        PlayerPrefs.SetInt("gamesPlayed", gamesPlayed);
        Engine.Start(0);
        Do("click Stats");
        var slider = Find<Slider>("Next Level Slider");
        var labels = new[] { "Nickname Label", "Level", "Points To Next Level", "Total Points", "Highscore", "Games Played", "Average Score" };
        return labels.Select(label => Find<Text>(label).text).Append(slider.value + " of " + slider.maxValue).ToArray();
    }

    [Fact]
    public void Statistics()
    {
        // With 30 points and 4 games: level 2, 10 points to go, average 30 / 4 shown as 7, and the
        // slider at 10 of 20.
        Assert.Equal(new[] { "Alice", "2", "10", "30", "12", "4", "7", "10 of 20" }, Stats(30, 4));
    }

    [Fact]
    public void LevelThresholdsAndAverageWithNoGames()
    {
        var twenty = Stats(20, 0);
        // Exactly 20 points is still level 1 with 20 to go, and zero games played gives an average
        // of 0 instead of failing.
        Assert.Equal(("1", "20", "0", "0 of 20"), (twenty[1], twenty[2], twenty[6], twenty[7]));
        var forty = Stats(40, 1);
        // 40 points reaches level 3, where the slider restarts at 0 of 40.
        Assert.Equal(("3", "40", "0 of 40"), (forty[1], forty[2], forty[7]));
    }

    [Fact]
    public void Playing()
    {
        Do("click Play");
        Assert.Equal("normal", Find<SpriteRenderer>("Plane").sprite.name);
        Assert.Equal(4, Find<Slider>("Health Bar").value);

        Spawn(0, 0);
        Do("hold Fire", "wait 1.2");
        // After 1.2 seconds of fire, the Bug1 health bar is expected at half scale.
        Assert.Equal(0.5f, GameObject.Find("Bug Health(Clone)").transform.localScale.x);
        Assert.True(Shown("Instruction"));
        Do("wait 0.5", "release Fire");
        Assert.False(Shown("Bug1(Clone)"));
        Assert.Equal("1", Find<Text>("Points").text);
        Assert.True(Shown("New Highscore"));
        // Split gives one more piece than there are matches, so Length - 1 counts how often each
        // sound played: 3 shots and 2 explosions.
        Assert.Equal(3, output.ToString().Split("sound: shoot").Length - 1);
        Assert.Equal(2, output.ToString().Split("sound: explosion").Length - 1);

        // 3.5 seconds later the hints are gone, and the spawner has brought in exactly one new
        // Bug1 with its health bar.
        Do("wait 3.5");
        Assert.False(Shown("Instruction"));
        Assert.False(Shown("New Highscore"));
        Assert.Equal(1, Count("Bug1(Clone)"));
        Assert.Equal(1, Count("Bug Health(Clone)"));

        // A further 6.5 seconds lets a bug reach the plane, so health drops from 4 to 3 and the
        // hit sound plays.
        Do("wait 6.5");
        Assert.Equal(3, Find<Slider>("Health Bar").value);
        Assert.Contains("sound: hit", output.ToString());
    }

    [Fact]
    public void SpawnCountBringsInHarderBugs()
    {
        Do("click Play");
        var spawner = Find<BugSpawning>("Bug Spawn Point");
        // spawnCount and PickBug are private, so they are reached by reflection.
        var spawnCount = typeof(BugSpawning).GetField("spawnCount", BindingFlags.Instance | BindingFlags.NonPublic);
        var pickBug = typeof(BugSpawning).GetMethod("PickBug", BindingFlags.Instance | BindingFlags.NonPublic);
        // Pairs of spawn count and number of bug kinds: for example, at 25 spawns only Bug1 to
        // Bug3 can be picked, and at 100 all six.
        var kindsAtCount = new[] { (0, 1), (9, 1), (10, 2), (24, 2), (25, 3), (49, 3), (50, 4), (74, 4), (75, 5), (99, 5), (100, 6) };
        foreach (var (count, kinds) in kindsAtCount)
        {
            spawnCount.SetValue(spawner, count);
            // 500 picks per count is enough to draw every kind allowed, and the sorted distinct
            // tags must match Bug1..BugN exactly.
            var picked = Enumerable.Range(0, 500).Select(i => ((GameObject)pickBug.Invoke(spawner, null)).tag).Distinct().OrderBy(tag => tag);
            Assert.Equal(Enumerable.Range(1, kinds).Select(kind => "Bug" + kind), picked);
        }
    }

    [Fact]
    public void WarningSignThenRowOfFive()
    {
        Do("click Play");
        var spawner = Find<BugSpawning>("Bug Spawn Point");
        // bugs[5] is Bug6, the kind that comes as a row after a warning sign.
        spawner.StartCoroutine("InstanciateDeathAngel", spawner.bugs[5]);
        Do("wait 0.9");
        Assert.True(Shown("Attention Sign(Clone)"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bug6"));
        Do("wait 0.2");
        // Between 0.9 and 1.1 seconds the five Bug6 appear one unit apart, at x from -2 to 2.
        Assert.Equal(new[] { -2f, -1f, 0f, 1f, 2f }, GameObject.FindGameObjectsWithTag("Bug6").Select(bug => bug.transform.position.x));
        Do("wait 0.5");
        Assert.False(Shown("Attention Sign(Clone)"));
    }

    [Fact]
    public void Bug4SlowsThePlane()
    {
        Do("click Play", "tilt 0.2", "wait 0.1");
        // A tilt of 0.2 gives the plane a sideways velocity of 1.5.
        Assert.Equal(1.5f, Find<Rigidbody2D>("Plane").velocity.x, 3);
        Spawn(3, 2);
        Do("wait 0.1");
        // With a Bug4 alive the same tilt gives 0.9, which is 0.6 of the normal speed.
        Assert.Equal(0.9f, Find<Rigidbody2D>("Plane").velocity.x, 3);
    }

    [Fact]
    public void TiltStopsAtTheEdges()
    {
        Do("click Play", "tilt 1", "wait 1");
        var plane = GameObject.Find("Plane").transform;
        // Full tilt for a second takes the plane to the right edge, between 2.5 and 2.7, and it
        // stays there.
        Assert.InRange(plane.position.x, 2.5f, 2.7f);
        var edge = plane.position.x;
        Do("wait 1");
        Assert.Equal(edge, plane.position.x);
        Do("tilt -1", "wait 2");
        Assert.InRange(plane.position.x, -2.7f, -2.5f);
    }

    [Fact]
    public void Background()
    {
        Do("click Play", "wait 10");
        var background = Find<Image>("Background");
        // After 10 seconds the blue has dropped by 0.0001 for each of 500 steps.
        Assert.Equal(1 - 500 * 0.0001f, background.color.b, 3);
        Assert.InRange(Count("Cloud(Clone)"), 3, 6);

        background.color = new Color(0.3f, 0.3f, 0.3f, 1);
        Do("wait 4.1");
        Assert.Equal(CloudSpawning.Spawn.Asteroids, Find<CloudSpawning>("Colud Spawn Point").spawn);
        Assert.StartsWith("asteroid", Engine.Live().Last(o => o.name == "Cloud(Clone)").GetComponent<SpriteRenderer>().sprite.name);
        // Once the colour is set to 0.3, the spawner switches to asteroids, and blue is expected
        // to be just one 0.0001 step below 0.3.
        Assert.Equal(0.3f - 0.0001f, background.color.b, 5);
    }

    [Fact]
    public void GameOverCreditsOnce()
    {
        Do("click Play");
        Spawn(0, 0);
        Do("hold Fire", "wait 1.7", "release Fire", "wait 25");
        // 25 seconds without shooting the next bugs ends the game and freezes time.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("1", Find<Text>("Game Over Points").text);
        Assert.Contains("sound: game over", output.ToString());
        Assert.False(AudioManager.instance.backgroundSource.isPlaying);
        Do("wait 1");
        // One second later, coins, total points, games played and highscore are each saved as 1
        // from the single point.
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "coins", "totalPoints", "gamesPlayed", "highscore" }.Select(key => PlayerPrefs.GetInt(key)));

        Do("click Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Game Over"));
        // A second game over, then Menu, restores normal time and counts a second game.
        Do("wait 25", "click Menu");
        Assert.Equal(0, Engine.sceneIndex);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, PlayerPrefs.GetInt("gamesPlayed"));
    }

    [Fact]
    public void Pause()
    {
        // While paused, pressing Fire launches no missile.
        Do("click Play", "click Pause", "press Fire");
        Assert.True(Shown("Pause Panel"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown("Missile(Clone)"));

        Do("click Resume");
        Assert.False(Shown("Pause Panel"));
        Assert.Equal(1, Time.timeScale);
        Do("press Cancel");
        Assert.True(Shown("Pause Panel"));

        Do("click Quit");
        Assert.Equal(0, Engine.sceneIndex);
        // Quitting from the pause panel still counts the game as played.
        Assert.Equal(1, PlayerPrefs.GetInt("gamesPlayed"));
    }

    [Fact]
    public void ResumingLetsThePlaneShootAtOnce()
    {
        // A second press right after the first fires nothing, so only one missile is live.
        Do("click Play", "press Fire", "press Fire");
        Assert.Equal(1, Count("Missile(Clone)"));
        // A suspend and resume lets the next press fire at once.
        Do("suspend", "resume", "press Fire");
        Assert.Equal(2, Count("Missile(Clone)"));
    }

    [Fact]
    public void Shop()
    {
        PlayerPrefs.SetInt("coins", 150);
        Do("click Customize");
        Assert.Equal(3, Count("Tile(Clone)"));
        // Only the two planes still to buy show a price: 100 and 250.
        Assert.Equal(new[] { "100", "250" }, Engine.Live().Where(o => o.name == "Price").Select(o => o.GetComponent<Text>().text));
        Assert.Equal("Speed: 5", Find<Text>("Speed").text);

        // The number picks which of the three tiles to click; tile 2 is the fighter.
        Do("click Tile(Clone) 2");
        Assert.Equal("6", Find<Text>("Buy Speed").text);
        Assert.Contains("100 coins", Find<Text>("Buy Label").text);
        Do("click Buy");
        Assert.Equal("50", Find<Text>("Coins").text);
        Assert.Equal(1, PlayerPrefs.GetInt("fighter"));
        Assert.Equal("fighter", PlayerPrefs.GetString("currentPlane"));
        // After the purchase only one lock is left, on the third plane.
        Assert.Equal(1, Count("Lock(Clone)"));
        Assert.False(Shown("Buy Panel"));

        Do("click Tile(Clone) 1");
        Assert.Equal("normal", PlayerPrefs.GetString("currentPlane"));
        Assert.Equal("Hitpoints: 4", Find<Text>("Hitpoints").text);
        Do("click Back");
        Assert.Equal(0, Engine.sceneIndex);
        Do("click Customize", "press Cancel");
        Assert.Equal(0, Engine.sceneIndex);
    }

    [Fact]
    public void RefusedPurchaseAndRepeatedBuy()
    {
        PlayerPrefs.SetInt("coins", 100);
        // With 100 coins the jet on tile 3 is refused; coins and ownership are unchanged and a
        // message shows for under 2 seconds.
        Do("click Customize", "click Tile(Clone) 3", "click Buy");
        Assert.True(Shown("Shop Message"));
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("jet"));
        Do("wait 2");
        Assert.False(Shown("Shop Message"));

        Do("click Tile(Clone) 2");
        var buy = Find<Button>("Buy");
        Do("click Buy");
        // Clicking Buy a second time leaves coins at 0, so the fighter is not charged twice.
        buy.onClick.Invoke();
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void Help()
    {
        Do("click Info");
        // Every divider in the Info scene is expected to be 880 wide, with the stub's screen width
        // of 1080.
        Assert.All(Engine.Live().Where(o => o.name == "Divider"), divider => Assert.Equal(880, divider.GetComponent<RectTransform>().sizeDelta.x));
        Do("click How To Play");
        Assert.Equal(4, Engine.sceneIndex);
        Do("click Back", "click Bugs");
        Assert.Equal(5, Engine.sceneIndex);
        Do("press Cancel", "click Planes");
        Assert.Equal(6, Engine.sceneIndex);
        Do("click Back", "click Contact", "click Rate");
        Assert.Contains("open: mailto:", output.ToString());
        Assert.Contains("open: https://play.google.com/store/", output.ToString());
        Do("click Back");
        Assert.Equal(0, Engine.sceneIndex);
        // A held Cancel counts as a press only in the frame it went down, so holding it goes back
        // one scene, from Bugs to Info, and no further.
        Do("click Info", "click Bugs", "hold Cancel", "wait 0.1");
        Assert.Equal(3, Engine.sceneIndex);
        // Releasing and pressing again goes from Info to the menu, and the same press does not
        // also quit the game.
        Do("release Cancel", "hold Cancel", "wait 0.1");
        Assert.Equal(0, Engine.sceneIndex);
        Assert.False(Engine.quitRequested);
    }
}
