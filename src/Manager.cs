using UnityEngine;

// The hub that every script reaches as mn (Manager mn => Manager.instance).
public class Manager : MonoBehaviour
{
    public static Manager instance;

    public UIManager uiMN;
    public CameraManager cam;
    public GameManager gameMN;
    public EventManager eventMN;
    public NPCManager npcMN;
    public SoundManager sound;
    public RandomCharacter randChar;
    public FXManager fxMN;
    public StoryManager story;

    void Awake() => instance = this;
}
