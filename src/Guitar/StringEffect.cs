/*
 * Shows a particle effect on a guitar string: Touch places it at one of the string's points, then
 * a coroutine drifts it toward the string's last visible moving point until it arrives and the
 * particles stop.
 */
using UnityEngine;
using System.Collections;

namespace Torvotor.Guitar
{
    public class StringEffect : MonoBehaviour
    {

        ParticleSystem particleSystem;
        Transform transform;
        Vector3 position;
        GuitarString guitarString;

        bool isRunning;
        float speed;

        public void Start()
        {
            particleSystem = GetComponentInChildren<ParticleSystem>();
            transform = GetComponent<Transform>();
            guitarString = GetComponentInParent<GuitarString>();
        }

        public void Touch(int pointIndex)
        {
            // Effects run only at the AllOn or GuitarOn level, and out-of-range point indices are
            // ignored.
            if (FxSettingsManager.FxLevel == FxSettingsManager.FxLevels.AllOn || FxSettingsManager.FxLevel == FxSettingsManager.FxLevels.GuitarOn)
            {
                if (pointIndex < guitarString.Points.Count)
                {
                    position = guitarString.Points[pointIndex];
                    position.z = -7f;
                    transform.position = position;
                    if (!particleSystem.isPlaying)
                    {
                        particleSystem.Play();
                    }
                    particleSystem.emissionRate = 70f;
                    // isRunning allows one Move coroutine at a time; later touches only reposition
                    // the effect.
                    if (!isRunning)
                    {
                        isRunning = true;
                        StartCoroutine(Move());
                    }
                }
            }
        }

        IEnumerator Move()
        {
            speed = 0.33f;
            // Only the x distance ends the loop, once it is within 0.1 units.
            while (Mathf.Abs(transform.position.x - guitarString.Points[guitarString.lastVisibleMovingPointIndex()].x) > 0.1f)
            {
                position = guitarString.Points[guitarString.lastVisibleMovingPointIndex()];
                position.z = -7f;
                yield return new WaitForSeconds(0.1f);
                particleSystem.emissionRate = 150f;
                // speed grows by 1.2 before each step, giving 0.396, 0.475 and 0.570 units per 0.1
                // s, so the effect accelerates.
                transform.position = Vector3.MoveTowards(transform.position, position, speed *= 1.2f);
            }
            isRunning = false;
            particleSystem.Stop();
        }
    }
}
