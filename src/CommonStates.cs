/*
 * Stats and links that players, NPCs and the boss share; Damage clamps life at 0, so 30 damage on
 * 20 life leaves 0, not -10.
 */
using Spine.Unity;
using UnityEngine;

public class CommonStates : MonoBehaviour
{
    public enum SexState { None, GameOver }

    public SkeletonAnimation anim;
    public NPCMove nMove;
    public int npcID;
    public string[] equip = new string[0];
    public int maxLife = 100;
    public int life = 100;
    public int attack = 10;
    public bool invincible;
    public int groupID;
    public SexState sex;

    // A hit: an invincible one takes none.
    public void Damage(int damage)
    {
        if (!invincible) life = Mathf.Max(0, life - damage);
    }
}
