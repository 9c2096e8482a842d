/*
 * Moves the selected player from the Horizontal axis at moveSpeed while control is on, and runs
 * the game-over screen. selectPlayer and eventBattle are static, so scripts read them without a
 * reference.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static int selectPlayer;
    public static bool eventBattle;

    public CommonStates[] playerCommons;
    public Dictionary<string, int> quests = new Dictionary<string, int>();
    public bool controlable = true;
    public float moveSpeed = 4;
    public TextMeshPro gameOverText;
    bool gameOver;

    public GameObject player => playerCommons[selectPlayer].gameObject;

    public void Controlable(bool on)
    {
        controlable = on;
        // Turning control off also makes the player's body kinematic through RBState.
        playerCommons[selectPlayer].nMove.RBState(on);
    }

    void Update()
    {
        var p = playerCommons[selectPlayer];
        if (controlable) p.nMove.rb.velocity = Vector3.right * (Input.GetAxis("Horizontal") * moveSpeed);
        // The gameOver flag starts the coroutine only once, since sex stays GameOver through its
        // three-second wait.
        if (p.sex == CommonStates.SexState.GameOver && !gameOver) StartCoroutine(GameOver(p));
    }

    // The game over: its screen, then the player revived to full life.
    IEnumerator GameOver(CommonStates p)
    {
        gameOver = true;
        gameOverText.text = "GAME OVER";
        yield return new WaitForSeconds(3);
        gameOverText.text = "";
        p.life = p.maxLife;
        p.sex = CommonStates.SexState.None;
        gameOver = false;
    }
}
