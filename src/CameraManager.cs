using System.Collections;
using UnityEngine;

// The camera rig: it follows the player, and the player turns it while camera control is on.
public class CameraManager : MonoBehaviour
{
    public enum CameraLayout { CenterFar }

    public CameraShake shake;
    public float zoom = -15;
    public float angle;
    public float[] layoutZoom = { -20 };
    public bool follow = true;
    public bool control = true;

    Manager mn => Manager.instance;

    public void CameraFollow(bool on) => follow = on;
    public void CameraControl(bool on) => control = on;
    public void CamRigBackToPlayer() => transform.position = mn.gameMN.player.transform.position;

    void Update()
    {
        if (follow) CamRigBackToPlayer();
        if (control) angle += Input.GetAxis("Camera") * 90 * Time.deltaTime;
    }

    // Moves the rig onto the target with that zoom and angle; speed 30 is near instant, 0.75 slow.
    public IEnumerator CamZoomFocus(Vector3 target, float toZoom, float speed, float toAngle)
    {
        var from = transform.position;
        float fromZoom = zoom, fromAngle = angle;
        for (float t = 0; t < 1; t += speed * Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, target, t);
            zoom = Mathf.Lerp(fromZoom, toZoom, t);
            angle = Mathf.Lerp(fromAngle, toAngle, t);
            yield return null;
        }
        transform.position = target;
        zoom = toZoom;
        angle = toAngle;
    }

    public IEnumerator CameraZoomLayout(CameraLayout layout, float time)
    {
        var from = zoom;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            zoom = Mathf.Lerp(from, layoutZoom[(int)layout], t / time);
            yield return null;
        }
        zoom = layoutZoom[(int)layout];
    }
}
