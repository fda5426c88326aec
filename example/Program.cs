// Starts level N (default 1), plays it to its end, prints what the player sees, then presses
// the next-level button when it shows.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

var player = Level.Build(args.Length > 0 ? args[0] : "1");
Level.Play(player);
var panels = player.gameController;
Console.WriteLine("Panel shown: " + (panels.levelCompletedPanel.activeSelf ? "level completed" : panels.crashPanel.activeSelf ? "crash" : "none"));
Console.WriteLine("Credits: " + player.creditsCountPlus.text + " " + player.creditsAll.text);
if (!player.nextLevelButton.gameObject.activeSelf)
{
    Console.WriteLine("Game over text: " + player.gameOverText.text);
    return;
}
Console.WriteLine("Next level: " + player.nextLevelNumber.text);
player.NextLevelLoad();
Console.WriteLine("Scene loaded: " + SceneManager.GetActiveScene().name);
