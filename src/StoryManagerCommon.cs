using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;

// The helpers that the story events share.
public partial class StoryManager : MonoBehaviour
{
    public TextMeshPro bubble;
    public Dictionary<string, string> lines = new Dictionary<string, string>();
    public int bossBattleState;
    public bool skip;

    WaitForSeconds wait2 = new WaitForSeconds(2);
    WaitForSeconds waitOne = new WaitForSeconds(1);
    WaitForSeconds waitHalf = new WaitForSeconds(0.5f);

    Manager mn => Manager.instance;

    // The lines: one "key<TAB>text" a row.
    void Awake()
    {
        foreach (var row in Resources.Load<TextAsset>("Serif").text.Split('\n'))
        {
            var cols = row.Split('\t');
            if (cols.Length == 2) lines[cols[0]] = cols[1].Trim();
        }
    }

    void Anim(SkeletonAnimation anim, string name, bool loop) => anim.state.SetAnimation(0, name, loop);

    // The face on its own track; null clears it.
    void Facial(SkeletonAnimation anim, string face)
    {
        if (face == null) anim.state.ClearTrack(1);
        else anim.state.SetAnimation(1, face, true);
    }

    IEnumerator AnimWait(SkeletonAnimation anim, string first, string then)
    {
        var entry = anim.state.SetAnimation(0, first, false);
        yield return new WaitUntil(() => entry.IsComplete);
        Anim(anim, then, true);
    }

    // Faces right (1) or left (-1).
    void Rot(GameObject obj, int dir)
    {
        var scale = obj.transform.Find("Scale");
        var s = scale.localScale;
        scale.localScale = new Vector3(dir * Mathf.Abs(s.x), s.y, s.z);
    }

    IEnumerator MovePosition(GameObject obj, Vector3 target, float speed, string anim, bool keepFacing, bool keepAnim)
    {
        var common = obj.GetComponent<CommonStates>();
        if (!keepFacing) Rot(obj, target.x < obj.transform.position.x ? -1 : 1);
        Anim(common.anim, anim, true);
        while (Vector3.Distance(obj.transform.position, target) > 0)
        {
            obj.transform.position = Vector3.MoveTowards(obj.transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        if (!keepAnim) Anim(common.anim, "A_idle", true);
    }

    int QuestProgress(string name) => mn.gameMN.quests.TryGetValue(name, out var progress) ? progress : 0;

    // The resident NPC with that id; the event's own copies are untagged.
    GameObject FindUniqueNPC(int id)
    {
        foreach (var npc in GameObject.FindGameObjectsWithTag("NPC"))
        {
            var common = npc.GetComponent<CommonStates>();
            if (common != null && common.npcID == id) return npc;
        }
        return null;
    }

    // A line in a bubble of that size, that high over its speaker, until the next button.
    IEnumerator Serif(string key, SkeletonAnimation speaker, float size = 1, float height = 2.5f)
    {
        bubble.transform.SetParent(speaker.transform.parent.parent);
        bubble.transform.position = speaker.transform.position + Vector3.up * height;
        bubble.transform.localScale = Vector3.one * size;
        bubble.gameObject.SetActive(true);
        bubble.text = lines[key];
        yield return skip ? null : NextButton();
        bubble.gameObject.SetActive(false);
        bubble.transform.SetParent(transform);
    }

    IEnumerator NextButton()
    {
        yield return null;
        yield return new WaitUntil(() => Input.GetButtonDown("Next"));
    }

    // While the cutscene holds the player's control, a press of skip lets its lines pass.
    IEnumerator SkipCheck()
    {
        skip = false;
        do
        {
            yield return null;
            if (Input.GetButtonDown("Skip")) skip = true;
        } while (!mn.gameMN.controlable);
        skip = false;
    }

    // Waits until the boss (1) or the selected player (2) is down; with takeOver the event holds
    // control, camera and HUD from then on.
    IEnumerator BossBattleCheck(CommonStates boss, bool takeOver)
    {
        bossBattleState = 0;
        var player = mn.gameMN.playerCommons[GameManager.selectPlayer];
        yield return new WaitUntil(() => boss.life <= 0 || player.life <= 0);
        bossBattleState = boss.life <= 0 ? 1 : 2;
        if (!takeOver) yield break;
        mn.gameMN.Controlable(false);
        mn.cam.CameraControl(false);
        mn.cam.CameraFollow(false);
        mn.uiMN.MainCanvasView(false);
    }
}
