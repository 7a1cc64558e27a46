/*
 * Shows the note name of a played fret and fades it out. Init sets the text and restores full
 * opacity. Each enabling restarts FadeOut, which lowers alpha by 0.02 per frame, about 50 frames,
 * and then recycles the object.
 */
using System.Collections;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Guitar
{
    /// <summary>
    /// Shows the name of a played fret's note where it was spawned, fades it out and recycles itself.
    /// </summary>
    public class FretNameInfo : MonoBehaviour
    {
        private const float fadeStep = 0.02f;

        private Text text;
        private Color color;

        public void Init(FretTouchResult fretTouchResult)
        {
            text.text = GuitarSounds.GetFretSoundName(fretTouchResult);
            color.a = 1f;
            text.color = color;
        }

        private void Awake()
        {
            text = GetComponentInChildren<Text>();
            color = text.color;
        }

        private void OnEnable()
        {
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        private IEnumerator FadeOut()
        {
            // Waits one frame, so Init, called after the object is enabled, has set the text and
            // full alpha before fading begins.
            yield return null;
            while (color.a > 0f)
            {
                color.a -= fadeStep;
                text.color = color;
                yield return null;
            }
            gameObject.Recycle();
        }
    }
}
