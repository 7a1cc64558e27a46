/*
 * Toggles a button's animation on each press, alternating between playing backward from its end
 * and forward from its start, and tracks which way last ran in played. OnEnable must run first: it
 * finds the Animation under the parent and subscribes to presses, and OnDisable undoes that
 * subscription.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

namespace Torvotor.NorbeNix
{
    public class UIAnimatedButtonClick : UIButtonSceneManagerClick
    {
        protected bool played;
        private Animation animation;

        public bool IsOpen
        {
            get { return this.played; }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Searching the parent's children lets the Animation sit on a sibling or on the parent
            // rather than only on this object.
            this.animation = this.transform.parent.GetComponentInChildren<Animation>();
            this.GetComponent<PressGesture>().Pressed += this.Pressed;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            this.GetComponent<PressGesture>().Pressed -= this.Pressed;
        }

        private void Pressed(object sender, EventArgs e)
        {
            this.PlayAnimation();
        }

        public virtual void RewindAnimation()
        {
            if (this.played)
            {
                this.animation[this.animation.clip.name].speed = 1;
                this.animation.Play(PlayMode.StopAll);
                this.played = false;
            }
        }

        public void PlayAnimation()
        {
            if (this.played)
            {
                this.animation[this.animation.clip.name].speed = 1;
                this.animation.Play(PlayMode.StopAll);
                this.played = false;
            }
            else
            {
                // Reversed playback has to start at the clip's end, so time is set to the clip's
                // length and the clip runs back toward zero.
                this.animation[this.animation.clip.name].speed = -1;
                this.animation[this.animation.clip.name].time = this.animation[this.animation.clip.name].length;
                this.animation.Play(PlayMode.StopAll);
                this.played = true;
            }
        }
    }
}
