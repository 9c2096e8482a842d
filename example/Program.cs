using System.Linq;
using UnityEngine;

// The start: NAME=VALUE quest progress from the save, win or lose, and skip.
var scene = new Scene(args);
if (!scene.Play(args.Contains("win"), args.Contains("skip")))
{
    System.Console.WriteLine("the event did not end");
    return 1;
}
var story = scene.mn.story;
var player = scene.yona;
System.Console.WriteLine($"battle: {(story.bossBattleState == 1 ? "won" : "lost")}; life {player.life}/{player.maxLife}; "
    + $"trigger armed again: {!scene.starter.trigged && scene.trigger.isTrigger}; {Time.time:0.0} s of game time");
return 0;
