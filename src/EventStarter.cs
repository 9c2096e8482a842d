using UnityEngine;

// Starts its story event on the StoryManager when the player walks into its trigger.
public class EventStarter : MonoBehaviour
{
    public bool trigged;
    public string storyEvent = "BossEntking";

    Manager mn => Manager.instance;

    void OnTriggerEnter(Collider other)
    {
        if (trigged || other.gameObject != mn.gameMN.player) return;
        trigged = true;
        mn.story.StartCoroutine(storyEvent);
    }
}
