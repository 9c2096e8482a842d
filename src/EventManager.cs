/*
 * Fades the image's alpha from its current value to 1 (FadeOut) or 0 (FadeIN) over the given
 * seconds, then sets the end value exactly; zero seconds jumps straight there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EventManager : MonoBehaviour
{
    public Image fade;

    public IEnumerator FadeOut(float seconds) => Fade(1, seconds);
    public IEnumerator FadeIN(float seconds) => Fade(0, seconds);

    IEnumerator Fade(float to, float seconds)
    {
        var from = fade.color.a;
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            fade.color = new Color(0, 0, 0, Mathf.Lerp(from, to, t / seconds));
            yield return null;
        }
        fade.color = new Color(0, 0, 0, to);
    }
}
