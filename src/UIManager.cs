using UnityEngine;

public class UIManager : MonoBehaviour
{
    public GameObject mainCanvas;

    // Shows or hides the main HUD.
    public void MainCanvasView(bool view) => mainCanvas.SetActive(view);
}
