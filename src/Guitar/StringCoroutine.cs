/*
 * Fades one audio source, chosen by name, to silence by lowering its volume a fixed step each
 * frame. Calling Mute again cancels any fade still pending and starts over.
 */
using UnityEngine;
using System.Collections;
using Torvotor.Audio;

namespace Torvotor.Guitar
{
    public class StringCoroutine : MonoBehaviour
    {
        AudioManager audioManager;
        public AudioSourceNames stringAudioSource;

        void Awake()
        {
            audioManager = AudioManager.Instance;
        }

        public void Mute(float speed)
        {
            StopAllCoroutines();
            StartCoroutine(MuteAudioSource(speed));
        }

        IEnumerator MuteAudioSource(float speed)
        {
            // Waits one frame per step, so speed is volume lost per frame: 0.25 from full volume
            // reaches zero in four frames.
            yield return 0;
            if (audioManager.GetAudioSource(stringAudioSource).volume > 0f)
            {
                audioManager.GetAudioSource(stringAudioSource).volume -= speed;
                // Each step starts a fresh coroutine; StopAllCoroutines in Mute cancels whichever
                // one is pending.
                StartCoroutine(MuteAudioSource(speed));
            }
        }
    }
}
