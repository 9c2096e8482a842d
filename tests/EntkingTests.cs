/*
 * Tests the Entking event end to end: each test builds a Scene from NAME=VALUE quest progress,
 * drives it with WalkIn, RunUntil or Play, and checks its state and the spoken lines in Host.log.
 * Expected speech is written as speaker=key pairs that Lines expands through the story's own line
 * table, so the tests follow the text file rather than fixed wording. Host, Input, Time and
 * GameManager keep static state, which is why test parallelization is turned off.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EntkingTests
{
    /// <summary>
    /// Every cast shares these lines before and after its quest-dependent middle; the spaces at the
    /// joins let the three strings be concatenated and split again.
    /// </summary>
    const string Opening = "Reika=00_00 Yona=00_01 Reika=00_02 Nami=00_03 Yona=00_04 Entking=00_05 Reika=00_06 ";
    const string Close = " Yona=00_20 Reika=00_21 Yona=00_22";
    Scene scene;

    void Start(string quests) => scene = new Scene(quests.Split(' '));

    /// <summary>
    /// A log line counts as speech when it holds ": ", the form the text stub writes as object
    /// name, colon, line.
    /// </summary>
    static string[] Said() => Host.log.Where(l => l.Contains(": ")).ToArray();

    /// <summary>
    /// For example, "Reika=00_00" becomes "Reika: " plus lines["Entking/Entking_00_00"].
    /// </summary>
    string[] Lines(string said) => said.Split(' ').Select(s => s.Split('='))
        .Select(p => p[0] + ": " + scene.mn.story.lines["Entking/Entking_" + p[1]]).ToArray();

    [Fact]
    public void CutscenePlaysItsLinesAndArmsTheBattle()
    {
        Start("Sub_Prison=1 Sub_Giant=1");
        Assert.True(scene.WalkIn());
        Assert.False(scene.mn.uiMN.mainCanvas.activeSelf || scene.mn.gameMN.controlable);
        Assert.True(scene.RunUntil(() => GameManager.eventBattle));
        Assert.Equal(Lines(Opening + "Keigo=00_07_k Takumi=00_08_00_t Takumi=00_08_01_t Otoko=00_08_05 Otoko=00_14 "
            + "Yona=00_14_05 Giant=00_15_g Entking=00_16_g Otoko=00_17 Keigo=00_18_k Takumi=00_18_t" + Close), Said());
        Assert.True(scene.boss.activated && GameObject.Find("Block_L").activeSelf && GameObject.Find("Block_R").activeSelf);
        Assert.True(scene.mn.gameMN.controlable && scene.mn.uiMN.mainCanvas.activeSelf);
    }

    [Fact]
    public void WonBattleEndsWithTheVictoryLinesAndGivesEverythingBack()
    {
        Start("Sub_Prison=1");
        Assert.True(scene.Play(true, false));
        Assert.Equal(1, scene.mn.story.bossBattleState);
        // Three lines, then Reika=01_00 repeated 24 times, must be the last 27 spoken lines.
        var won = "Reika=01_00 Reika=01_01 Entking=01_00" + string.Concat(Enumerable.Repeat(" Reika=01_00", 24));
        Assert.Equal(Lines(won), Said().TakeLast(27));
        Assert.Null(GameObject.Find("Keigo") ?? GameObject.Find("Reika") ?? GameObject.Find("Ent"));
        Assert.True(scene.mn.cam.follow && scene.mn.cam.control && scene.mn.uiMN.mainCanvas.activeSelf);
    }

    [Fact]
    public void LostBattleWaitsForNextThenRevivesThePlayerAndTheEventReplays()
    {
        Start("");
        Assert.True(scene.WalkIn() && scene.RunUntil(() => !GameManager.eventBattle && scene.mn.story.bossBattleState == 2));
        // This bounded run must end without GAME OVER being logged.
        Assert.False(scene.RunUntil(() => Host.log.Contains("Canvas: GAME OVER"), false, false, 10));
        Assert.True(scene.RunUntil(() => scene.mn.gameMN.controlable));
        Assert.Equal(scene.yona.maxLife, scene.yona.life);
        Assert.False(scene.starter.trigged || scene.boss.activated);
        Assert.Equal(scene.boss.common.maxLife, scene.boss.common.life);
        // Cleared so that Said holds only what the replay says.
        Host.log.Clear();
        Assert.True(scene.WalkIn() && scene.RunUntil(() => Said().Any()));
        Assert.Equal(Lines("Reika=00_00"), Said());
    }

    [Fact]
    public void LinesWaitForNextUnlessSkipIsPressed()
    {
        Start("");
        // Without Skip, this bounded run must end before a second line is spoken.
        Assert.False(scene.WalkIn() && scene.RunUntil(() => Said().Length > 1, false, false, 30));
        Start("");
        Assert.True(scene.WalkIn());
        Input.Press("Skip");
        Assert.True(scene.RunUntil(() => GameManager.eventBattle, false));
    }

    [Theory]
    [InlineData("", "Keigo=00_07_k Otoko=00_08_05 Takumi=00_09_td Yona=00_10_td Yona=00_12_z Otoko=00_14 Yona=00_14_05 Otoko=00_17 Keigo=00_18_ko")]
    [InlineData("Sub_Keigo=4 Main_Takumi1=1", "Otoko=00_08_05 Takumi=00_09_td Yona=00_10_td Keigo=00_11_kd Reika=00_12_kd Yona=00_12_z "
        + "Reika=00_13_kdl Otoko=00_14 Yona=00_14_05 Otoko=00_17")]
    [InlineData("Sub_Keigo=5 Sub_Prison=1 Sub_Giant=4", "Takumi=00_08_00_t Takumi=00_08_01_t Otoko=00_08_05 Keigo=00_11_kd Reika=00_12_kdl "
        + "Yona=00_12_z Reika=00_13_kdl Otoko=00_14 Yona=00_14_05 Giant=00_15_gl Entking=00_16_g Otoko=00_17 Takumi=00_18_to")]
    public void CastFollowsQuestProgress(string quests, string cast)
    {
        Start(quests);
        Assert.True(scene.WalkIn() && scene.RunUntil(() => GameManager.eventBattle));
        Assert.Equal(Lines(Opening + cast + Close), Said());
    }

    [Fact]
    public void EventCopiesWearTheResidentsEquipOrTheirOwnWhenNoneIsThere()
    {
        Start("Sub_Prison=1");
        var reika = GameObject.Find("Reika");
        // With the resident Keigo gone, his event copy must fall back to its own equip; Reika's
        // copy takes the resident's, and the resident is hidden.
        Object.Destroy(GameObject.Find("Keigo"));
        Assert.True(scene.WalkIn() && scene.RunUntil(() => GameManager.eventBattle));
        Assert.Equal(new[] { "keigo_body_0", "keigo_cloth_0" }, GameObject.Find("Keigo").GetComponent<CommonStates>().equip);
        Assert.Equal(new[] { "reika_armor" }, GameObject.Find("Reika").GetComponent<CommonStates>().equip);
        Assert.False(reika.activeSelf);
    }
}
