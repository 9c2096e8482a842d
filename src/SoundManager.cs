/*
 * Plays music and effects by index into bgm and se. GoBGMFade waits for BGMFadeOut to finish, then
 * starts the new clip at full volume; a looping effect gets its own new object and AudioSource.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource bgmSource;
    public AudioClip[] bgm;
    public AudioClip[] se;
    public float fadeTime = 1;

    public IEnumerator GoBGMFade(int id)
    {
        yield return BGMFadeOut();
        bgmSource.clip = bgm[id];
        bgmSource.volume = 1;
        bgmSource.Play();
    }

    public IEnumerator BGMFadeOut()
    {
        while (bgmSource.isPlaying && bgmSource.volume > 0)
        {
            // The fade is linear: with fadeTime 1, a full-volume track reaches zero in about one
            // second of frames.
            bgmSource.volume -= Time.deltaTime / fadeTime;
            yield return null;
        }
        bgmSource.Stop();
    }

    public void GoSound(int id, Vector3 position, bool loop)
    {
        if (!loop)
        {
            AudioSource.PlayClipAtPoint(se[id], position);
            return;
        }
        var source = new GameObject(se[id].name).AddComponent<AudioSource>();
        source.transform.position = position;
        source.clip = se[id];
        source.loop = true;
        source.Play();
    }
}
