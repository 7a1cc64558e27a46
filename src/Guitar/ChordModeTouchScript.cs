/*
 * Turns touches on a set of child guitar strings into string plucks sent to the chords controller
 * on the main camera. Start sizes a 2D box collider to cover the strings. The press and pan
 * handlers then turn each hit's y position into a string index through GetCurrentTouchStringIndex,
 * which reads the shared hit2D field, so hit2D must be set before each call. A press plays the
 * touched string and resets tracking. A pan plays a string each time a touch crosses onto a new
 * one, and tracks several touches at once through touchStrings.
 */
using UnityEngine;
using TouchScript.Hit;
using TouchScript.Gestures;
using System;
using TouchScript.Gestures.Simple;
using TouchScript;
using System.Collections.Generic;

namespace Torvotor.Guitar{
	public class ChordModeTouchScript : MonoBehaviour {

		ChordsModeController controller;
		GuitarString[] strings;
		private Vector2 tmpVector2;
		private BoxCollider2D boxCollider2D;
		private float stringsTouchAreaHeight;
		Gesture gesture;
		ITouchHit hit;
		ITouchHit2D hit2D;
		int stringsCount;
		int tmpInt;
		int currentStringTouched;
		/// <summary>
		/// Holds the last string index played by each touch while more than one touch is panning;
		/// it is cleared on every press and when panning drops back to a single touch.
		/// </summary>
		Dictionary<ITouch, int> touchStrings = new Dictionary<ITouch, int>();
		float boxColliderTopY;

		void Awake () {
			controller = Camera.main.GetComponent<ChordsModeController>();
		}

		void Start () {
			GetComponent<PressGesture>().Pressed += PressedHandler;
			GetComponent<SimplePanGesture>().Panned += PannedHandler;

			strings = GetComponentsInChildren<GuitarString>();
			stringsCount = strings.Length;

			InitStrings();

			boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
			tmpVector2 = new Vector2 ();
			tmpVector2.x = strings[0].endPosition.x - strings[0].startPosition.x;
			tmpVector2.y = strings[0].endPosition.y - strings[stringsCount-1].endPosition.y;
			// The height covers one spacing per string: for 6 strings whose ends span 5 units, the
			// spacing is 1 and the height becomes 6.
			tmpVector2.y = tmpVector2.y / (stringsCount-1) * stringsCount;
			boxCollider2D.size = tmpVector2;

			tmpVector2.x = strings[0].endPosition.x - tmpVector2.x/2;
			tmpVector2.y = strings[0].endPosition.y - tmpVector2.y/2 + tmpVector2.y/2 / (stringsCount+1);

			boxCollider2D.offset = tmpVector2;

			// The top edge and band height are captured before the collider grows. The extra 10
			// units of size spread above and below the band, so touches there still hit the
			// collider but map to index -1.
			boxColliderTopY = boxCollider2D.bounds.max.y;
			stringsTouchAreaHeight = boxCollider2D.size.y;
			boxCollider2D.size += Vector2.up*10;
		}

		int GetCurrentTouchStringIndex(){
			if(hit2D.Point.y < boxColliderTopY)
			{
				// Rows are counted down from the top: with a top of 10, a height of 6 and 6
				// strings, a hit at y 7.5 gives (2.5 / 6) * 6 = 2.5, truncated to string 2.
				tmpInt = (int)((boxColliderTopY - hit2D.Point.y) / stringsTouchAreaHeight * stringsCount);
				if(tmpInt < stringsCount){
					return tmpInt;
				} else {
					return -1;
				}
			} else {
				return -1;
			}
		}

		void InitStrings(){
			for(int i=0; i<strings.Length;i++){
				strings[i].Id = i;
			}
		}

		private void PannedHandler(object sender, EventArgs e)
		{
			gesture = sender as SimplePanGesture;
			if (gesture!=null) {
				if (gesture.ActiveTouches.Count == 1) {
					int last;
					// A touch left over from multi-touch panning carries its last string into
					// single-touch mode, so the string it rests on is not replayed.
					if(touchStrings.TryGetValue(gesture.ActiveTouches[0], out last)){
						currentStringTouched = last;
						touchStrings.Clear();
					}
					hit2D = gesture.ActiveTouches[0].Hit as ITouchHit2D;
					if (hit2D!=null) {
						int i = GetCurrentTouchStringIndex();
						if(i>=0 && i != currentStringTouched){
							currentStringTouched = i;
							controller.PlayString(currentStringTouched, hit2D.Point, true, false);
						}
					}
				} else {
					for(int i = 0; i < gesture.ActiveTouches.Count; i++){
						hit2D = gesture.ActiveTouches[i].Hit as ITouchHit2D;
						if (hit2D!=null) {
							int j = GetCurrentTouchStringIndex();
							int last;
							if(!touchStrings.TryGetValue(gesture.ActiveTouches[i], out last)){
								touchStrings[gesture.ActiveTouches[i]] = last = i == 0 ? currentStringTouched : -1;
							}
							if(j>=0 && j != last){
								currentStringTouched = touchStrings[gesture.ActiveTouches[i]] = j;
								controller.PlayString(currentStringTouched, hit2D.Point, true, false);
							}
						}
					}
				}
			}
		}

		private void PressedHandler(object sender, EventArgs e)
		{
			gesture = sender as PressGesture;
			if (gesture!=null) {
				gesture.GetTargetHitResult(out hit);
				hit2D = hit as ITouchHit2D;
				if (hit2D!=null) {
					touchStrings.Clear();
					currentStringTouched = GetCurrentTouchStringIndex();
					if(currentStringTouched >= 0){
						controller.PlayString(currentStringTouched, hit2D.Point, true, true);
					}
				}
			}
		}
	}
}
