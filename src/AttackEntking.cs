using UnityEngine;

// The Entking boss: once activated in the event battle, it hits the selected player now and then.
public class AttackEntking : MonoBehaviour
{
    public CommonStates common;
    public bool activated;
    public float interval = 2;
    float next;

    Manager mn => Manager.instance;

    void Update()
    {
        var target = mn.gameMN.playerCommons[GameManager.selectPlayer];
        if (!activated || !GameManager.eventBattle || common.life <= 0 || target.life <= 0 || Time.time < next) return;
        next = Time.time + interval;
        target.Damage(common.attack);
    }

    // The boss as before the battle, for a replay.
    public void Reset()
    {
        common.life = common.maxLife;
        activated = false;
        common.anim.state.SetAnimation(0, "A_wait", true);
    }
}
