using UnityEngine;

// Shakes the camera by shakeForce while it is enabled.
public class CameraShake : MonoBehaviour
{
    public float shakeForce;
    float sign = 1;

    void Update()
    {
        sign = -sign;
        transform.localPosition = Vector3.up * (shakeForce * sign);
    }

    void OnDisable() => transform.localPosition = Vector3.zero;
}
