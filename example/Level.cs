// The host's part for a level scene: Unity's scenes are not written, so a level is built here
// from plain objects, wired as a scene would wire them, and played frame by frame.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Level
{
    /// <summary>Builds level `scene`: the ball flies left into a switch that turns it up, through a checkpoint, to the finish.</summary>
    public static Player_Movement Build(string scene)
    {
        SceneManager.LoadScene(scene);
        var ball = new GameObject("Ball", typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer));
        var player = ball.AddComponent<Player_Movement>();
        player.particleDestroy = new GameObject("Particle");
        player.particleDestroy.transform.parent = ball.transform;
        player.gameController = new GameObject("Game_Controller").AddComponent<Game_Controller>();
        player.gameController.levelCompletedPanel = UI<Image>("LevelCompletedPanel", false).gameObject;
        player.gameController.crashPanel = UI<Image>("CrashPanel", false).gameObject;
        player.creditsCountPlus = UI<Text>("CreditsCountPlus", false);
        player.creditsPlusImage = UI<Image>("CreditsPlusImage", false);
        player.nextLevelButton = UI<Image>("NextLevelButton", false);
        player.nextLevelNumber = UI<Text>("NextLevelNumber");
        player.creditsAll = UI<Text>("CreditsAll");
        player.gameOverText = UI<Text>("GameOverText");
        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(3, 0, -10);
        camera.AddComponent<Camera_Movement>().player = ball.transform;
        Place("Switch", -6, 0);
        Place("CheckPoint", -6, 5).GetComponent<Collider2D>().isTrigger = true;
        Place("Finish", -6, 10);
        player.startGame = true;
        return player;
    }

    /// <summary>Plays until the ball is gone, holding the mouse (braking) for a stretch.</summary>
    public static void Play(Player_Movement player)
    {
        for (int frame = 0; frame < 1000 && player.gameObject.activeSelf; frame++)
        {
            Input.mouseHeld = frame >= 20 && frame < 40;
            Engine.Run();
        }
    }

    public static GameObject Place(string tag, float x, float y)
    {
        var obj = new GameObject(tag, typeof(Collider2D)) { tag = tag };
        obj.transform.position = new Vector3(x, y, 0);
        return obj;
    }

    public static T UI<T>(string name, bool active = true) where T : Component
    {
        var obj = new GameObject(name, typeof(RectTransform), typeof(T));
        obj.SetActive(active);
        return obj.GetComponent<T>();
    }
}
