/*
 * Spawns a copy of the effect at fx[id] at the given position.
 */
using UnityEngine;

public class FXManager : MonoBehaviour
{
    public GameObject[] fx;

    public void GoFX(int id, Vector3 position) => Instantiate(fx[id], position, Quaternion.identity);
}
