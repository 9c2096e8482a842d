/*
 * Holds one NPC's movement settings and body; RBState(true) makes the body non-kinematic so
 * physics moves it, and false freezes it.
 */
using UnityEngine;

public class NPCMove : MonoBehaviour
{
    public enum NPCType { Event, Aggress }
    public enum ActType { Wait, Chase }

    public NPCType npcType;
    public ActType actType;
    public Rigidbody rb;
    public GameObject tmpEnemy;
    public float territoryRad = 10;
    public float searchRadius = 5;
    public float searchAngle = 90;
    public float speed = 3;
    public float reach = 1;

    public void RBState(bool on) => rb.isKinematic = !on;

    // An aggressive NPC in Chase runs at its enemy while that is within its territory.
    void Update()
    {
        if (npcType != NPCType.Aggress || actType != ActType.Chase || tmpEnemy == null) return;
        var to = tmpEnemy.transform.position - transform.position;
        // With an enemy 5 away, reach 1 and territory 10, the velocity is 3 straight at it; at 1
        // or less, or 10 or more, it stops.
        rb.velocity = to.magnitude > reach && to.magnitude < territoryRad ? to.normalized * speed : Vector3.zero;
    }
}
