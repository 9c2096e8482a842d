/*
 * Builds a whole game scene in code, then plays the boss event by stepping frames and faking
 * input. The constructor resets Host and the static GameManager fields, wires every subsystem into
 * one Manager, and lays out the HUD, camera rig, bubble, inactive prefabs, party, town residents
 * cloned from those prefabs, the event trigger and its markers, and the hidden boss arena.
 * RunUntil is the one frame loop that WalkIn and Play build on.
 */
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The host's part: the scene's objects, the player's input and the frames. The tests use it too.
public class Scene
{
    public Manager mn;
    public EventStarter starter;
    public BoxCollider trigger;
    public AttackEntking boss;
    public CommonStates yona;

    /// <summary>
    /// Positions are world coordinates with y fixed at 0, set after parenting; a null parent leaves
    /// the object at the root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    /// <summary>
    /// Each character gets the Name/Scale/Anim chain that the story's Rot finds by "Scale" and
    /// Serif climbs with parent.parent, plus the NPC tag that FindUniqueNPC searches.
    /// </summary>
    static CommonStates Character(string name, GameObject parent, float x = 0, float z = 0)
    {
        var g = Obj(name, parent, x, z);
        var anim = Obj("Anim", Obj("Scale", g)).AddComponent<SkeletonAnimation>();
        anim.gameObject.AddComponent<MeshRenderer>();
        var c = g.AddComponent<CommonStates>();
        c.anim = anim;
        c.nMove = g.AddComponent<NPCMove>();
        c.nMove.rb = g.AddComponent<Rigidbody>();
        g.AddComponent<BoxCollider>();
        g.tag = "NPC";
        return c;
    }

    /// <summary>
    /// The array is indexed by id, so it is one longer than the largest id: Clips("bgm", 27, 29)
    /// has 30 slots with only 27 and 29 filled; Max throws when no id is given.
    /// </summary>
    static AudioClip[] Clips(string kind, params int[] ids)
    {
        var clips = new AudioClip[ids.Max() + 1];
        foreach (var id in ids) clips[id] = new AudioClip { name = kind + "_" + id };
        return clips;
    }

    // Quest progress as NAME=VALUE.
    public Scene(string[] input)
    {
        // Host's lists and the static fields outlive a Scene, so each construction resets them
        // first.
        Host.Clear();
        GameManager.selectPlayer = 0;
        GameManager.eventBattle = false;
        var m = Obj("Manager", null);
        mn = m.AddComponent<Manager>();
        mn.uiMN = m.AddComponent<UIManager>();
        mn.gameMN = m.AddComponent<GameManager>();
        mn.eventMN = m.AddComponent<EventManager>();
        mn.npcMN = m.AddComponent<NPCManager>();
        mn.sound = m.AddComponent<SoundManager>();
        mn.randChar = m.AddComponent<RandomCharacter>();
        mn.fxMN = m.AddComponent<FXManager>();
        mn.sound.bgmSource = m.AddComponent<AudioSource>();
        mn.sound.bgm = Clips("bgm", 27, 29);
        mn.sound.se = Clips("se", 119, 213);

        var canvas = Obj("Canvas", null);
        mn.uiMN.mainCanvas = Obj("HUD", canvas);
        mn.eventMN.fade = Obj("Fade", canvas).AddComponent<Image>();
        mn.gameMN.gameOverText = Obj("GameOver", canvas).AddComponent<TextMeshPro>();

        var rig = Obj("CameraRig", null);
        mn.cam = rig.AddComponent<CameraManager>();
        mn.cam.shake = Obj("Camera", rig).AddComponent<CameraShake>();
        mn.cam.shake.enabled = false;

        mn.story = Obj("Story", null).AddComponent<StoryManager>();
        mn.story.bubble = Obj("Bubble", mn.story.gameObject).AddComponent<TextMeshPro>();
        mn.story.bubble.gameObject.SetActive(false);

        var prefabs = Obj("Prefabs", null);
        prefabs.SetActive(false);
        mn.npcMN.npcPrefab = new GameObject[123];
        foreach (var (id, name) in new[] { (5, "Reika"), (7, "Takumi"), (8, "Keigo"), (110, "Giant"), (122, "Ent") })
            mn.npcMN.npcPrefab[id] = Character(name, prefabs).gameObject;
        mn.fxMN.fx = new GameObject[150];
        mn.fxMN.fx[149] = Obj("fx_149", prefabs);

        var party = Obj("Party", null);
        yona = Character("Yona", party, -6);
        yona.attack = 30;
        mn.gameMN.playerCommons = new[] { yona, Character("Otoko", party, -7) };
        // Only arguments holding '=' count: "Q=3" gives Q→3, a value that is not a number throws
        // in int.Parse and a repeated name throws in ToDictionary.
        mn.gameMN.quests = input.Where(a => a.Contains('=')).ToDictionary(a => a.Split('=')[0], a => int.Parse(a.Split('=')[1]));
        mn.npcMN.followers = new[] { Character("Follower", party, -8).gameObject };

        var town = Obj("Town", null, -30);
        foreach (var id in new[] { 5, 7, 8, 110 })
        {
            // Each resident is a copy placed at x = -30 - id (the Giant, 110, at -140); only the
            // copy gets the npcID, so the prefab keeps 0.
            var resident = Object.Instantiate(mn.npcMN.npcPrefab[id], new Vector3(-30 - id, 0, 0), Quaternion.identity);
            resident.transform.SetParent(town.transform);
            var common = resident.GetComponent<CommonStates>();
            common.npcID = id;
            common.equip = new[] { resident.name.ToLower() + "_armor" };
        }

        var boss = Obj("Boss_Entking", Obj("Events", null));
        starter = Obj("event_boss_entking", boss).AddComponent<EventStarter>();
        trigger = starter.gameObject.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(2, 10, 20);
        foreach (var hidden in new[] { "Coll", "Block_L", "Block_R" }) Obj(hidden, boss).SetActive(false);
        int[] x = { 4, 3, 8, 9, 10, 7, 14, 15 }, z = { 0, 0, 1, 0, 1, 3, 0, 1 };
        for (int i = 0; i < 8; i++) Obj("pos_0" + i, boss, x[i], z[i]);
        Obj("ent_L", boss, 16, -3);
        Obj("ent_R", boss, 16, 3);
        var nami = Obj("Nami", boss, 20);
        Obj("Anim", Obj("Scale", nami)).AddComponent<SkeletonAnimation>();
        nami.SetActive(false);

        var arena = Obj("boss_entking_01", Obj("StaticBG", null));
        // The arena starts inactive, so the Entking and its AttackEntking run nothing until it is
        // switched on.
        arena.SetActive(false);
        var entking = Character("Entking", arena, 24);
        // 300 life against Yona's 30 attack takes ten hits, about five seconds of RunUntil's
        // hitting.
        entking.maxLife = entking.life = 300;
        entking.attack = 25;
        this.boss = entking.gameObject.AddComponent<AttackEntking>();
        this.boss.common = entking;
    }

    // Frames until done; the player presses next once a second and, fighting, hits twice a second.
    public bool RunUntil(System.Func<bool> done, bool next = true, bool fight = false, float seconds = 600)
    {
        for (var end = Time.time + seconds; Time.time < end; Host.Frame())
        {
            if (done()) return true;
            // tick holds in the first frame after each half-second mark: with 0.05 s frames, a
            // frame at 2.03 s gives 2.03 % 0.5 = 0.03 < 0.05.
            var tick = Time.time % 0.5f < Time.deltaTime;
            if (next && tick && Time.time % 1 < 0.5f) Input.Press("Next");
            // Hits land only while the player has control, which BossBattleCheck takes away once
            // either side is down.
            if (fight && tick && mn.gameMN.controlable) boss.common.Damage(yona.attack);
        }
        return false;
    }

    public bool WalkIn()
    {
        var dir = starter.transform.position.x < yona.transform.position.x ? -1 : 1;
        Input.SetAxis("Horizontal", dir);
        var entered = RunUntil(() => starter.trigged, false, false, 10);
        Input.SetAxis("Horizontal", 0);
        return entered;
    }

    public bool Play(bool win, bool skip)
    {
        if (!WalkIn()) return false;
        if (skip) Input.Press("Skip");
        // Three phases, each with its own 600 s limit, stopping at the first that times out: the
        // battle begins with Next pressed through the lines, it ends (hits only when winning, so a
        // loss waits for the boss's blows), then control comes back.
        return RunUntil(() => GameManager.eventBattle)
            && RunUntil(() => !GameManager.eventBattle, false, win)
            && RunUntil(() => mn.gameMN.controlable);
    }
}
