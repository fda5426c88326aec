/*
 * Drives the level from Level.Build through whole engine frames and checks the ball's movement,
 * its contacts with switch, checkpoint, killer and finish, the credit and level rules, skins, the
 * camera and turning obstacles. Both classes derive from EngineTest, and parallel runs are off
 * because the engine, Input and PlayerPrefs are static. Time moves only through Engine.Run, 0.02 s
 * a frame, so frame counts below are spans of game time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and empty PlayerPrefs.</summary>
public abstract class EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one;
    /// SoundScript.instance is static and Reset leaves it alone.
    /// </summary>
    protected EngineTest()
    {
        Engine.Reset();
        SoundScript.instance = null;
    }
}

public class LevelTests : EngineTest
{
    readonly Player_Movement player;

    /// <summary>
    /// Each test gets a fresh level 1: ball at the origin, switch at (-6, 0), trigger checkpoint at
    /// (-6, 5), finish at (-6, 10).
    /// </summary>
    public LevelTests()
    {
        player = Level.Build("1");
    }

    [Fact]
    public void BallWaitsForStartThenSpeedsUpAndBrakes()
    {
        var body = player.GetComponent<Rigidbody2D>();
        player.startGame = false;
        body.velocity = new Vector2(1, 1);
        Engine.Run(3);
        Assert.Equal(Vector2.zero, body.velocity);

        player.startGame = true;
        // With max_speed 1 the x speed reads -0.5 after two frames and -1 after ten, with the ball
        // turned to 10 degrees.
        player.max_speed = 1;
        Engine.Run(2);
        Assert.Equal(-0.5f, body.velocity.x);
        Engine.Run(8);
        Assert.Equal(-1, body.velocity.x);
        Assert.Equal(10, player.transform.rotation.eulerAngles.z, 3);
        Assert.True(player.transform.position.x < -0.1f);

        Input.mouseHeld = true;
        Engine.Run(2);
        Assert.Equal(-0.5f, body.velocity.x);
        Engine.Run(5);
        Assert.Equal(0, body.velocity.x);
    }

    [Fact]
    public void SwitchTurnsBallToItsUpAndSavesRespawn()
    {
        // Within 50 frames (1 s) the ball reaches x = -6; radius-0.5 colliders touch once centres
        // are under 1 apart, and it must then travel up with the switch saved as respawn.
        Engine.Run(50);
        Assert.Equal(1, player.moveDirection.y, 3);
        Assert.Equal(-6, player.transform.position.x, 3);
        Assert.Equal(new Vector2(-6, 0), player.lastCheckPoint);
    }

    [Fact]
    public void CheckPointSavesRespawnOnceAndRespawnStopsThere()
    {
        Engine.Run(68);
        Assert.Equal(new Vector2(-6, 5), player.lastCheckPoint);
        Assert.Null(GameObject.Find("CheckPoint"));

        player.SwitchPosistion();
        Input.mouseHeld = true;
        Engine.Run();
        Assert.Equal(new Vector3(-6, 5, 0), player.transform.position);
    }

    [Fact]
    public void KillerCrashesBallAndParticleReturnsAfterOneSecond()
    {
        Level.Place("Killer", -3, 0);
        foreach (var ui in new Component[] { player.creditsCountPlus, player.creditsPlusImage, player.nextLevelButton })
            ui.gameObject.SetActive(true);
        Engine.Run(40);
        var particle = player.particleDestroy;
        Assert.False(player.gameObject.activeSelf);
        Assert.True(player.gameController.crashPanel.activeSelf);
        Assert.False(player.creditsCountPlus.gameObject.activeSelf || player.creditsPlusImage.gameObject.activeSelf || player.nextLevelButton.gameObject.activeSelf);
        // A particle left under the inactive ball would not be active in the hierarchy, so it must
        // be detached and active.
        Assert.Null(particle.transform.parent);
        Assert.True(particle.activeSelf);
        Assert.Equal(270, particle.transform.rotation.eulerAngles.z, 3);

        // Fifty more frames add one second (50 × 0.02 s); the particle must then be back under the
        // ball and hidden.
        Engine.Run(50);
        Assert.Same(player.transform, particle.transform.parent);
        Assert.False(particle.activeSelf);
    }

    [Fact]
    public void FinishPaysCreditsAndOffersNextLevel()
    {
        Level.Play(player);
        Assert.True(player.gameController.levelCompletedPanel.activeSelf);
        Assert.Equal("+150", player.creditsCountPlus.text);
        Assert.Equal("(150)", player.creditsAll.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.True(player.nextLevelButton.gameObject.activeSelf);
        Assert.Equal("2", player.nextLevelNumber.text);
    }

    [Fact]
    public void NextLevelLoadsNextScene()
    {
        Level.Play(player);
        // Loading removes every root object not kept on load, so the level's Game_Controller must
        // be gone.
        player.NextLevelLoad();
        Assert.Equal("2", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Game_Controller"));
    }

    [Theory, InlineData(0), InlineData(2)]
    public void StoredSkinDressesBall(int skin)
    {
        // Skin 0 keeps the renderer's own sprite; skin 2 picks skins[1], so stored numbers count
        // from 1.
        PlayerPrefs.SetInt("Skin", skin);
        var renderer = player.GetComponent<SpriteRenderer>();
        var standard = renderer.sprite = new Sprite();
        player.skins = new[] { new Sprite(), new Sprite() };
        Engine.Run();
        Assert.Same(skin == 0 ? standard : player.skins[skin - 1], renderer.sprite);
    }

    [Fact]
    public void CameraFollowsBallOnceRightOfIt()
    {
        // The camera starts at x = 3, right of the ball at 0, and after 30 frames must match its x
        // and y with z still -10.
        Engine.Run(30);
        var camera = GameObject.Find("Camera").transform.position;
        Assert.Equal(player.transform.position.x, camera.x);
        Assert.Equal(player.transform.position.y, camera.y);
        Assert.Equal(-10, camera.z);
    }

    [Fact]
    public void ObstaclesTurnEachFrame()
    {
        var rotator = new GameObject("Rotator").AddComponent<Rotator>();
        rotator.speed = 3;
        var rings = new GameObject("Rings").AddComponent<HalfCircleRotate>();
        rings.bigCircle = new GameObject("Big").transform;
        rings.miniCircle = new GameObject("Mini").transform;
        var triangles = new GameObject("Triangles").AddComponent<Triangle_Circle_Script>();
        triangles.triangles = new List<Transform>();
        for (int i = 0; i < 4; i++) new GameObject("Triangle").transform.parent = triangles.transform;
        // Over two frames the rotator turns 3 a frame to 6, the rings +1 and -1 a frame (-2 wraps
        // to 358), the holder 2 a frame to 4.
        Engine.Run(2);
        Assert.Equal(6, rotator.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(2, rings.bigCircle.rotation.eulerAngles.z, 3);
        Assert.Equal(358, rings.miniCircle.rotation.eulerAngles.z, 3);
        Assert.Equal(4, triangles.transform.rotation.eulerAngles.z, 3);
        // Child angles add the holder's 4 to their own, so 8 and 356 mean alternate triangles
        // turned +4 and -8 locally; the empty list must end with all four.
        Assert.Equal(new[] { 8f, 356, 8, 356 }, triangles.triangles.ConvertAll(t => t.rotation.eulerAngles.z));
    }
}

public class FinishRuleTests : EngineTest
{
    static Player_Movement Finish(string level)
    {
        var player = Level.Build(level);
        Level.Play(player);
        return player;
    }

    [Theory, InlineData("7", 200), InlineData("14", 250)]
    public void CreditsFollowLevelBand(string level, int credit)
    {
        Assert.Equal("+" + credit, Finish(level).creditsCountPlus.text);
        Assert.Equal(credit, PlayerPrefs.GetInt("Credits"));
    }

    [Fact]
    public void ReplayPaysNothingAndKeepsLevel()
    {
        // Stored progress 5 is past level 3, so finishing 3 pays +0, keeps 40 credits and level 5.
        PlayerPrefs.SetInt("Level", 5);
        PlayerPrefs.SetInt("Credits", 40);
        var player = Finish("3");
        Assert.Equal("+0", player.creditsCountPlus.text);
        Assert.Equal("(40)", player.creditsAll.text);
        Assert.Equal(5, PlayerPrefs.GetInt("Level"));
    }

    [Theory, InlineData("En", "Game Over"), InlineData("Rus", "Игра закончена")]
    public void LastLevelShowsGameOverInLanguage(string language, string text)
    {
        PlayerPrefs.SetString("Language", language);
        var player = Finish("21");
        Assert.Equal(text, player.gameOverText.text);
        Assert.False(player.nextLevelButton.gameObject.activeSelf);
    }

    [Fact]
    public void NextLevelNumberStopsAt35()
    {
        Assert.Equal("35", Finish("35").nextLevelNumber.text);
    }

    [Fact]
    public void AngleOfPointStraightBelowIs270()
    {
        Assert.Equal(270, Player_Movement.Angle(Vector3.zero, new Vector3(0, -1, 0)));
    }
}
