using UnityEngine;

public class NPCManager : MonoBehaviour
{
    public GameObject[] npcPrefab;
    public GameObject[] followers;

    public void FollowerActive(bool active)
    {
        foreach (var f in followers) f.SetActive(active);
    }

    // Turns an NPC into a still prop (its movement and physics off); false turns it back.
    public void NPCtoObj(GameObject npc, bool toObj)
    {
        var move = npc.GetComponent<CommonStates>().nMove;
        move.enabled = !toObj;
        move.RBState(!toObj);
    }
}
