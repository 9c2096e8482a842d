/*
 * Plays a scripted boss encounter as one long coroutine. It locks input and camera, stages the two
 * party characters and freshly spawned NPC copies at named markers under Events/Boss_Entking, then
 * runs a branching dialogue whose branches depend on quest progress. Those same quest checks
 * decide, through the keigoAlive and takumiAlive flags and the giant being null or not, which
 * blockers and pairings exist when control returns for the fight. After BossBattleCheck returns,
 * the shared bossBattleState field selects a win or game-over ending, and the spawned copies are
 * destroyed either way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;

public partial class StoryManager : MonoBehaviour
{
    /// <summary>
    /// Must be run with StartCoroutine. A yield return on another enumerator waits for that step to
    /// finish, while a nested StartCoroutine runs alongside the sequence. The shared waits wait2,
    /// waitOne and waitHalf come from the rest of the partial class.
    /// </summary>
    public IEnumerator BossEntking()
    {
        // SkipCheck is started detached so it runs in parallel with the cutscene. It is started
        // again after the fight for the epilogue.
        StartCoroutine(SkipCheck());
        // These four calls are mirrored with true before the fight and again at the very end. Any
        // new exit path has to restore them too, or the player is left without UI, camera or
        // input.
        mn.uiMN.MainCanvasView(false);
        mn.cam.CameraControl(false);
        mn.gameMN.Controlable(false);
        mn.cam.CameraFollow(false);


        // Every staging object is found by name at runtime. GameObject.Find only sees active
        // objects, so Events must be active, and a renamed child makes Find return null and the
        // chained call throw.
        var eventObj = GameObject.Find("Events").transform.Find("Boss_Entking").gameObject;
        var entEv = eventObj.transform.Find("event_boss_entking").gameObject;
        var evS = entEv.GetComponent<EventStarter>();
        var evC = entEv.GetComponent<BoxCollider>();
        var coll = eventObj.transform.Find("Coll").gameObject;
        // Turning on Coll and making the event box solid instead of a trigger stops the event
        // firing again while it runs. The game-over branch turns isTrigger back on and clears
        // evS.trigged so the encounter can be retried.
        coll.SetActive(true);
        evC.isTrigger = false;

        // pos00 and pos01 place the party, pos02 to pos05 place reika, keigo, takumi and the
        // giant, and pos06 and pos07 are where keigo and takumi wait hidden when they enter
        // mid-scene. ent_L and ent_R place the two minions.
        var pos00 = eventObj.transform.Find("pos_00").position;
        var pos01 = eventObj.transform.Find("pos_01").position;
        var pos02 = eventObj.transform.Find("pos_02").position;
        var pos03 = eventObj.transform.Find("pos_03").position;
        var pos04 = eventObj.transform.Find("pos_04").position;
        var pos05 = eventObj.transform.Find("pos_05").position;
        var pos06 = eventObj.transform.Find("pos_06").position;
        var pos07 = eventObj.transform.Find("pos_07").position;
        var posEntL = eventObj.transform.Find("ent_L").position;
        var posEntR = eventObj.transform.Find("ent_R").position;


        var player = mn.gameMN.player;
        // Slots 0 and 1 of playerCommons act as the two party characters throughout. Both are
        // forced active and visible even if one was hidden before.
        var yona = mn.gameMN.playerCommons[0].gameObject;
        var otoko = mn.gameMN.playerCommons[1].gameObject;
        var yonaCommon = mn.gameMN.playerCommons[0];
        var otokoCommon = mn.gameMN.playerCommons[1];
        var yonaAnim = yonaCommon.anim;
        var otokoAnim = otokoCommon.anim;

        var yonaMesh = yonaCommon.anim.GetComponent<MeshRenderer>();
        var otokoMesh = otokoCommon.anim.GetComponent<MeshRenderer>();

        yona.SetActive(true);
        otoko.SetActive(true);
        yonaMesh.enabled = true;
        otokoMesh.enabled = true;

        // Event type with Wait action takes them off normal NPC behaviour so only this script
        // moves them. They are switched to Aggress again just before the fight.
        yonaCommon.nMove.npcType = NPCMove.NPCType.Event;
        yonaCommon.nMove.actType = NPCMove.ActType.Wait;
        otokoCommon.nMove.npcType = NPCMove.NPCType.Event;
        otokoCommon.nMove.actType = NPCMove.ActType.Wait;

        // One frame passes before the rigidbodies are switched and velocity zeroed, so the state
        // change is in place. Zero velocity keeps them from sliding after being teleported.
        yield return null;

        yonaCommon.nMove.RBState(false);
        otokoCommon.nMove.RBState(false);
        yonaCommon.nMove.rb.velocity = Vector3.zero;
        otokoCommon.nMove.rb.velocity = Vector3.zero;

        Anim(yonaCommon.anim, "A_idle", true);
        Anim(otokoCommon.anim, "A_idle", true);

        // Everything up to FadeIN happens on a black screen, so detaching, teleporting and
        // spawning are not seen.
        yield return mn.eventMN.FadeOut(1);

        mn.npcMN.FollowerActive(false);

        StartCoroutine(mn.sound.GoBGMFade(27));

        // Detaching makes the positions set next plain world positions that no longer move with a
        // former parent.
        yona.transform.SetParent(null);
        otoko.transform.SetParent(null);
        yona.transform.position = pos00;
        Rot(yona, 1);
        otoko.transform.position = pos01;
        Rot(otoko, 1);

        GameObject keigoEq = null;
        // reglQuest is only read for takumi's condition below.
        var reglQuest = QuestProgress("Sub_Prison");

        //敬語
        var keigoQuest = QuestProgress("Sub_Keigo");
        var keigoAlive = false;
        // keigo is always spawned, whatever the quest state. Clearing tag and layer keeps the copy
        // out of normal NPC handling until its tag is set to NPC before the fight.
        var keigo = Instantiate(mn.npcMN.npcPrefab[8], pos03, Quaternion.identity);
        keigo.tag = "Untagged";
        keigo.layer = 0;

        var keigoCommon = keigo.GetComponent<CommonStates>();
        var keigoAnim = keigoCommon.anim;

        // For any keigoQuest value other than 4 or 5, keigo stands in place from the start with
        // gear copied from the existing unique NPC, which is then hidden. With 4 or 5, variant 3
        // is used with fixed stats of 1600 life and 60 attack, and keigo waits hidden at pos06 to
        // enter later.
        if (keigoQuest != 4 && keigoQuest != 5)
        {
            yield return mn.randChar.SetKeigo(keigoCommon, 0);
            keigoEq = FindUniqueNPC(8);
            if (keigoEq != null)
            {
                mn.randChar.CopyEquip(keigoEq.GetComponent<CommonStates>(), keigoCommon);
                keigoEq.SetActive(false);
            }
            keigoAlive = true;
        }
        else
        {
            yield return mn.randChar.SetKeigo(keigoCommon, 3);
            keigoCommon.maxLife = 1600;
            keigoCommon.life = 1600;
            keigoCommon.attack = 60;
            keigo.transform.position = pos06;
            keigo.SetActive(false);
        }
        Rot(keigo, -1);

        //レイカ
        var reika = Instantiate(mn.npcMN.npcPrefab[5], pos02, Quaternion.identity);
        reika.tag = "Untagged";
        var reikaCommon = reika.GetComponent<CommonStates>();
        yield return mn.randChar.SetReika(reikaCommon, 0);
        var reikaAnim = reikaCommon.anim;
        var reikaEq = FindUniqueNPC(5);
        if (reikaEq != null)
        {
            mn.randChar.CopyEquip(reikaEq.GetComponent<CommonStates>(), reikaCommon);
            reikaEq.SetActive(false);
        }
        Rot(reika, -1);

        //タクミ
        var takumi1Qu = QuestProgress("Main_Takumi1");
        var takumiFeedQu = QuestProgress("Main_TakumiFeed");

        var takumiAlive = false;
        var takumi = Instantiate(mn.npcMN.npcPrefab[7], pos04, Quaternion.identity);
        takumi.tag = "Untagged";

        var takumiCommon = takumi.GetComponent<CommonStates>();
        var takumiAnim = takumiCommon.anim;

        // takumi is present from the start only when all four checks pass. For example, takumi1Qu
        // 0, takumiFeedQu 1 and reglQuest 2 give takumiAlive true. takumi1Qu 1, takumiFeedQu 2 or
        // 4, or reglQuest 0 each lead to the else branch: 1200 life, 30 attack, hidden at pos07.
        if (takumi1Qu != 1 && takumiFeedQu != 2 && takumiFeedQu != 4 && reglQuest != 0)
        {
            yield return mn.randChar.SetTakumi(takumiCommon, 0);
            var eqObj = FindUniqueNPC(7);
            if (eqObj != null)
            {
                mn.randChar.CopyEquip(eqObj.GetComponent<CommonStates>(), takumiCommon);
                eqObj.SetActive(false);
            }
            takumiAlive = true;
        }
        else
        {
            yield return mn.randChar.SetTakumi(takumiCommon, 3);
            takumiCommon.maxLife = 1200;
            takumiCommon.life = 1200;
            takumiCommon.attack = 30;
            takumi.transform.position = pos07;
            takumi.SetActive(false);
        }
        Rot(takumi, -1);

        //ジャイアント
        var giantQuest = QuestProgress("Sub_Giant");
        GameObject giant = null;
        CommonStates giantCommon = null;
        SkeletonAnimation giantAnim = null;
        GameObject giantEq = null;

        // The giant exists only for giantQuest 1 or 4. It spawns 100 units left of pos05 and is
        // hidden, and every later use is guarded by giant != null. Value 1 selects variant 1 and
        // value 4 selects variant 0.
        if (giantQuest == 1 || giantQuest == 4)
        {
            giant = Instantiate(mn.npcMN.npcPrefab[110], pos05 + Vector3.left * 100, Quaternion.identity);
            giant.tag = "Untagged";
            giantCommon = giant.GetComponent<CommonStates>();
            giantAnim = giantCommon.anim;
        }

        if (giant != null)
        {
            if (giantQuest == 1) yield return mn.randChar.SetGiant(giantCommon, 1);
            else if (giantQuest == 4) yield return mn.randChar.SetGiant(giantCommon, 0);

            giantEq = FindUniqueNPC(110);
            if (giantEq != null)
            {
                mn.randChar.CopyEquip(giantEq.GetComponent<CommonStates>(), giantCommon);
                giantEq.SetActive(false);
            }
            Rot(giant, -1);
            giant.SetActive(false);
        }

        //ナミ
        var tiedNami = eventObj.transform.Find("Nami").gameObject;
        tiedNami.SetActive(true);
        var namiAnim = tiedNami.transform.Find("Scale/Anim").GetComponent<SkeletonAnimation>();

        // The boss is a scene object under StaticBG; its CommonStates and animation come through
        // AttackEntking.common. activated stays unset until the fight setup below. Both minions
        // are spawned from the same prefab, face opposite ways and hold in Wait.
        var entkingObj = GameObject.Find("StaticBG").transform.Find("boss_entking_01").gameObject;
        entkingObj.SetActive(true);
        var entking = entkingObj.transform.Find("Entking").gameObject;
        var attackSCEntking = entking.GetComponent<AttackEntking>();
        var entkingCommon = attackSCEntking.common;
        var entkingAnim = attackSCEntking.common.anim;
        var entL = Instantiate(mn.npcMN.npcPrefab[122], posEntL, Quaternion.identity);
        var entLCommon = entL.GetComponent<CommonStates>();
        var entLAnim = entLCommon.anim;
        Anim(entLAnim, "A_wait", true);
        Rot(entL, 1);
        entLCommon.nMove.actType = NPCMove.ActType.Wait;
        var entR = Instantiate(mn.npcMN.npcPrefab[122], posEntR, Quaternion.identity);
        var entRCommon = entR.GetComponent<CommonStates>();
        var entRAnim = entRCommon.anim;
        Anim(entRAnim, "A_wait", true);
        Rot(entR, -1);
        entRCommon.nMove.actType = NPCMove.ActType.Wait;

        // The camera is framed on pos00 before fading in, and yona's walk runs in parallel with
        // the fade.
        yield return mn.cam.CamZoomFocus(pos00 + new Vector3(0, -2, 2), -15, 30, -12);

        StartCoroutine(MovePosition(yona, pos00 + Vector3.forward * 3, 2.5f, "A_walk", false, false));
        yield return mn.eventMN.FadeIN(1);
        yield return wait2;
        Facial(reikaAnim, "hurry");

        yield return Serif("Entking/Entking_00_00", reikaAnim, 1.2f, 2f);
        Rot(yona, 1);
        yield return waitOne;
        Facial(yonaAnim, "surprise");

        yield return Serif("Entking/Entking_00_01", yonaAnim);
        Rot(reika, 1);
        Rot(takumi, 1);
        Rot(keigo, 1);

        yield return waitHalf;
        yield return mn.cam.CamZoomFocus(pos02 + new Vector3(4, 1.5f, 1.5f), -20, 0.75f, 0);
        yield return waitOne;

        yield return Serif("Entking/Entking_00_02", reikaAnim);
        yield return mn.cam.CamZoomFocus(tiedNami.transform.position + Vector3.up * 1.5f, -9, 0.8f, 0);
        yield return waitOne;

        // AnimWait plays the first clip and then switches to the second. A_look is set before the
        // line so Nami keeps looking while she speaks.
        yield return AnimWait(namiAnim, "A_waittoidle", "A_idle");
        yield return waitOne;
        Anim(namiAnim, "A_look", true);
        yield return Serif("Entking/Entking_00_03", namiAnim, 1f, 3.5f);
        yield return mn.cam.CamZoomFocus(pos03 + Vector3.up * 1, -15, 0.8f, 0);
        Facial(yonaAnim, "angry2");
        yield return Serif("Entking/Entking_00_04", yonaAnim);

        // The shake starts at 0.1 force. Later it is reset to 0.04 and disabled, and the BGM
        // crossfade runs while the camera moves to the boss.
        mn.sound.GoSound(213, player.transform.position, false);
        mn.cam.shake.enabled = true;
        mn.cam.shake.shakeForce = 0.1f;
        yield return waitHalf;
        StartCoroutine(mn.sound.GoBGMFade(29));
        yield return mn.cam.CamZoomFocus(entking.transform.position + Vector3.up * 1.5f, -25, 1f, 0);
        yield return waitOne;
        // The three wake-up animations start together, and wait2 gives them time before the shake
        // stops.
        StartCoroutine(AnimWait(entkingAnim, "A_waittoidle", "A_idle"));
        StartCoroutine(AnimWait(entLAnim, "A_waittoidle", "A_idle"));
        StartCoroutine(AnimWait(entRAnim, "A_waittoidle", "A_idle"));
        yield return wait2;
        mn.cam.shake.shakeForce = 0.04f;
        mn.cam.shake.enabled = false;
        yield return wait2;
        yield return Serif("Entking/Entking_00_05", entkingAnim, 1f, 5.5f);
        Rot(reika, -1);
        Rot(keigo, -1);
        Rot(takumi, -1);

        yield return mn.cam.CamZoomFocus(pos00 + Vector3.up * -3.5f, -13, 1f, -22);
        Anim(reikaAnim, "A_idle_weak", true);
        Facial(reikaAnim, "surprise");
        yield return Serif("Entking/Entking_00_06", reikaAnim, 1f, 2f);
        Facial(keigoAnim, "angry");
        // Only a companion present from the start speaks here. Late arrivals get their own
        // entrance blocks further down.
        if (keigoAlive)
        {
            yield return Serif("Entking/Entking_00_07_k", keigoAnim);
        }
        if (takumiAlive)
        {
            Facial(takumiAnim, "surprise");
            yield return Serif("Entking/Entking_00_08_00_t", takumiAnim);
            Facial(takumiAnim, null);
            Anim(takumiAnim, "A_event_cool_idle", true);
            yield return Serif("Entking/Entking_00_08_01_t", takumiAnim);
        }
        Facial(otokoAnim, "worry2");
        yield return Serif("Entking/Entking_00_08_05", otokoAnim, 1f, 2f);
        // When takumi was absent, it now appears with an effect at its hidden spot, pos07. The
        // turn toward keigo happens only if keigo is already present.
        if (!takumiAlive)
        {
            yield return mn.cam.CamZoomFocus(pos02 + new Vector3(2, 1.5f, 1.5f), -20, 0.75f, 0);
            Facial(yonaAnim, "angry2");
            Facial(takumiAnim, "mad");
            mn.fxMN.GoFX(149, takumi.transform.position);
            yield return waitHalf;
            takumi.SetActive(true);
            yield return Serif("Entking/Entking_00_09_td", takumiAnim);
            if (keigoAlive)
            {
                Rot(keigo, 1);
            }
            Rot(reika, 1);
            yield return Serif("Entking/Entking_00_10_td", yonaAnim);
        }
        // Only keigoQuest 4 or 5 can reach this block, and each value picks its own reika line.
        if (!keigoAlive)
        {
            yield return mn.cam.CamZoomFocus(pos02 + new Vector3(2, 1.5f, 1.5f), -20, 0.75f, 0);
            Facial(keigoAnim, "mad");
            mn.fxMN.GoFX(149, keigo.transform.position);
            yield return waitHalf;
            keigo.SetActive(true);
            yield return Serif("Entking/Entking_00_11_kd", keigoAnim);
            Facial(reikaAnim, "surprise");
            if (keigoQuest == 4)
            {
                yield return Serif("Entking/Entking_00_12_kd", reikaAnim);
            }
            else if (keigoQuest == 5)
            {
                yield return Serif("Entking/Entking_00_12_kdl", reikaAnim);
            }
        }
        // A shared reaction plays if either companion entered late. The extra reika line needs
        // keigo to be the late one.
        if (!keigoAlive || !takumiAlive)
        {
            Facial(yonaAnim, "angry");
            yield return Serif("Entking/Entking_00_12_z", yonaAnim);
            if (!keigoAlive)
            {
                Facial(reikaAnim, "cry");
                yield return Serif("Entking/Entking_00_13_kdl", reikaAnim);
            }
        }

        yield return mn.cam.CamZoomFocus(yona.transform.position - Vector3.up * 1, -14, 1f, 0);
        yield return waitHalf;
        Facial(otokoAnim, "doubt2");
        yield return Serif("Entking/Entking_00_14", otokoAnim);
        Facial(yonaAnim, null);
        Facial(reikaAnim, null);
        Rot(reika, -1);
        Rot(keigo, -1);
        Rot(yona, -1);
        Facial(yonaAnim, "worry");
        yield return Serif("Entking/Entking_00_14_05", yonaAnim);

        // The giant is shown at its offset spawn point, plays A_warp and is then moved to pos05
        // with a sound, so it appears to teleport in. The inner check repeats the spawn condition,
        // so it is always true here.
        if (giant != null)
        {
            if (giantQuest == 1 || giantQuest == 4)
            {
                yield return mn.cam.CamZoomFocus(pos05 + new Vector3(0.5f, 1, 0), -14, 1f, 0);
                giant.SetActive(true);
                yield return waitHalf;
                giantAnim.state.SetAnimation(0, "A_warp", false);
                yield return new WaitForSeconds(0f);
                giant.transform.position = pos05;
                mn.sound.GoSound(119, giant.transform.position, false);
                yield return waitHalf;
                Anim(giantAnim, "A_idle", true);
                Facial(giantAnim, "serious");
                if (giantQuest == 1)
                {
                    yield return Serif("Entking/Entking_00_15_g", giantAnim);
                }
                else if (giantQuest == 4)
                {
                    yield return Serif("Entking/Entking_00_15_gl", giantAnim);
                }
                Rot(otoko, -1);
                yield return Serif("Entking/Entking_00_16_g", entkingAnim, 0.5f, 5.5f);
            }
        }

        yield return mn.cam.CamZoomFocus(yona.transform.position, -12, 1, 0);
        Rot(otoko, 1);
        yield return waitHalf;
        yield return Serif("Entking/Entking_00_17", otokoAnim);
        if (giant != null)
        {
            Facial(giantAnim, null);
        }
        if (keigoAlive)
        {
            Facial(keigoAnim, "angry");
            Rot(keigo, 1);
        }

        yield return mn.cam.CamZoomFocus(pos00 + Vector3.up * 1, -15, 1, 0);
        // A joint pair of lines plays when both companions were present from the start, a solo
        // line for whichever one was, and nothing when neither was.
        if (keigoAlive && takumiAlive)
        {
            yield return Serif("Entking/Entking_00_18_k", keigoAnim);
            yield return Serif("Entking/Entking_00_18_t", takumiAnim);
        }
        else
        {
            if (keigoAlive) yield return Serif("Entking/Entking_00_18_ko", keigoAnim);
            if (takumiAlive) yield return Serif("Entking/Entking_00_18_to", takumiAnim);
        }

        Rot(yona, 1);
        yield return Serif("Entking/Entking_00_20", yonaAnim);
        yield return Serif("Entking/Entking_00_21", reikaAnim);
        yield return Serif("Entking/Entking_00_22", yonaAnim);

        // The runs start in parallel. For the pair, their positions are snapped to the same
        // targets after the camera returns, so a run that has not finished still ends in place. A
        // lone keigo only steps 3 right and 2 forward and is not snapped.
        if (keigoAlive && takumiAlive)
        {
            StartCoroutine(MovePosition(keigo, entR.transform.position + new Vector3(0, 0, -0.2f), 4, "A_run", false, false));
            StartCoroutine(MovePosition(takumi, entR.transform.position + new Vector3(0.5f, 0, -0.2f), 4, "A_run", false, false));
        }
        else if (keigoAlive)
        {
            StartCoroutine(MovePosition(keigo, keigo.transform.position + new Vector3(3, 0, 2), 4, "A_run", false, false));
        }

        yield return waitOne;
        yield return waitHalf;
        StartCoroutine(MovePosition(reika, tiedNami.transform.position + new Vector3(-0.5f, 0, -0.1f), 4, "A_run", false, false));
        yield return waitOne;
        yield return waitHalf;
        mn.cam.CamRigBackToPlayer();
        yield return mn.cam.CameraZoomLayout(CameraManager.CameraLayout.CenterFar, 1f);
        // reika is snapped next to Nami in case her run has not finished, then switched by
        // NPCtoObj and left looping the help animation.
        reika.transform.position = tiedNami.transform.position + new Vector3(-0.5f, 0, -0.1f);
        mn.npcMN.NPCtoObj(reika, true);
        Anim(reikaAnim, "A_event_help", true);
        if (keigoAlive)
        {
            if (takumiAlive)
            {
                keigo.transform.position = entR.transform.position + new Vector3(0, 0, -0.2f);
                takumi.transform.position = entR.transform.position + new Vector3(0.5f, 0, -0.2f);
            }
        }

        // Both minions default to chasing the player within radius 50 and a 180-degree view. With
        // a giant present, the left minion and the giant become invincible, target each other, and
        // Block_L stays up; without one, Block_L is removed. The right side does the same with
        // keigo and takumi, but only when both are present.
        var blockL = eventObj.transform.Find("Block_L").gameObject;
        var blockR = eventObj.transform.Find("Block_R").gameObject;
        blockL.SetActive(true);
        blockR.SetActive(true);
        attackSCEntking.activated = true;
        entLCommon.nMove.npcType = NPCMove.NPCType.Aggress;
        entLCommon.nMove.tmpEnemy = player;
        entLCommon.nMove.actType = NPCMove.ActType.Chase;
        entLCommon.nMove.territoryRad = 50;
        entLCommon.nMove.searchAngle = 180;
        if (giant != null)
        {
            entLCommon.nMove.tmpEnemy = giant;
            entLCommon.invincible = true;
            giantCommon.invincible = true;
            giant.transform.position = entL.transform.position + new Vector3(0.5f, 0, -0.2f);
            giantCommon.nMove.tmpEnemy = entL;
            giantCommon.nMove.npcType = NPCMove.NPCType.Aggress;
            giantCommon.nMove.actType = NPCMove.ActType.Chase;
            giantCommon.nMove.territoryRad = 50;
            giantCommon.nMove.searchAngle = 180;
        }
        else
        {
            blockL.SetActive(false);
        }
        entRCommon.nMove.npcType = NPCMove.NPCType.Aggress;
        entRCommon.nMove.tmpEnemy = player;
        entRCommon.nMove.actType = NPCMove.ActType.Chase;
        entRCommon.nMove.territoryRad = 50;
        entRCommon.nMove.searchAngle = 180;
        if (keigoAlive && takumiAlive)
        {
            entRCommon.nMove.tmpEnemy = keigo;
            entRCommon.invincible = true;
            keigoCommon.invincible = true;
            takumiCommon.invincible = true;
            keigoCommon.nMove.tmpEnemy = entR;
            takumiCommon.nMove.tmpEnemy = entR;
        }
        else
        {
            blockR.SetActive(false);
        }
        // keigo and takumi become Aggress and tagged NPC even if they entered late. A late one
        // also gets groupID 1000, while a present one keeps its prefab group.
        keigoCommon.nMove.searchRadius = 10;
        keigoCommon.nMove.searchAngle = 150;
        keigoCommon.nMove.npcType = NPCMove.NPCType.Aggress;
        keigo.tag = "NPC";
        takumiCommon.nMove.searchRadius = 10;
        takumiCommon.nMove.searchAngle = 150;
        takumiCommon.nMove.npcType = NPCMove.NPCType.Aggress;
        takumi.tag = "NPC";
        otokoCommon.nMove.searchRadius = 10;
        otokoCommon.nMove.searchAngle = 180;
        yonaCommon.nMove.searchRadius = 10;
        yonaCommon.nMove.searchAngle = 180;
        otokoCommon.nMove.npcType = NPCMove.NPCType.Aggress;
        yonaCommon.nMove.npcType = NPCMove.NPCType.Aggress;
        if (!keigoAlive)
        {
            keigoCommon.groupID = 1000;
        }
        if (!takumiAlive)
        {
            takumiCommon.groupID = 1000;
        }
        // Control comes back before the fight. The static eventBattle flag is true only while
        // BossBattleCheck is running.
        mn.uiMN.MainCanvasView(true);
        mn.cam.CameraFollow(true);
        mn.cam.CameraControl(true);
        mn.gameMN.Controlable(true);
        mn.npcMN.FollowerActive(true);
        GameManager.eventBattle = true;

        // BossBattleCheck returns once the fight is decided and leaves bossBattleState set. 1 is
        // handled as a win and 2 as a game over; any other value skips straight to the shared
        // cleanup.
        yield return BossBattleCheck(entkingCommon, true);
        GameManager.eventBattle = false;
        StartCoroutine(mn.sound.BGMFadeOut());
        StartCoroutine(SkipCheck());

        mn.npcMN.FollowerActive(false);
        // Coll comes down in both outcomes, while the event box stays solid unless the game-over
        // branch turns it back into a trigger.
        coll.SetActive(false);

        //戦闘を勝利した際
        if (bossBattleState == 1)
        {
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_01", reikaAnim);

            yield return Serif("Entking/Entking_01_00", entkingAnim);


            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
            yield return Serif("Entking/Entking_01_00", reikaAnim);
        }
        //戦闘オーバー
        else if (bossBattleState == 2)
        {
            // After a 2-second pause and NextButton, the sex state goes to None, then to GameOver
            // one frame later. The WaitUntil holds until it is back at None before fading out.
            yield return new WaitForSeconds(2);
            yield return NextButton();

            //UI閉じたらゲームオーバーに
            mn.gameMN.playerCommons[GameManager.selectPlayer].sex = CommonStates.SexState.None;
            //念のための処理。効果音が止まる不具合があったので。
            yield return null;
            mn.gameMN.playerCommons[GameManager.selectPlayer].sex = CommonStates.SexState.GameOver;

            yield return new WaitUntil(() => mn.gameMN.playerCommons[GameManager.selectPlayer].sex == CommonStates.SexState.None);
            yield return mn.eventMN.FadeOut(1);

            // Re-arming the trigger and calling Reset on the boss script lets the encounter start
            // again from the top.
            evS.trigged = false;
            evC.isTrigger = true;
            attackSCEntking.Reset();
        }

        //共通
        Destroy(takumi);
        Destroy(reika);
        Destroy(keigo);
        if (giant != null)
        {
            Destroy(giant);
        }
        Destroy(entL);
        Destroy(entR);
        mn.uiMN.MainCanvasView(true);
        mn.cam.CameraControl(true);
        mn.gameMN.Controlable(true);
        mn.cam.CameraFollow(true);
    }
}
