/*
 * Shows a fading text message. Init sets the text and full opacity and places the object under the
 * camera's message container. Each enable plays the animation and starts a fade that recycles the
 * object when it is done.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Torvotor.Utils;

namespace Torvotor.Guitar
{

	public class UIMessage : MonoBehaviour
	{

		Text text;
		string fretName;
		Color color;

		public void Init(string message)
		{
			text.text = message;
			transform.parent = Camera.main.transform.FindChild("UIMessageContainer");
			color.a = 1.0f;
			text.color = color;
		}

		void Awake()
		{
			name = "UIMessaneInfo";
			text = GetComponentInChildren<Text>();
			GetComponent<Animation>().clip.legacy = true;
			color = new Color(0.96f, 0.58f, 0.12f, 1f);
		}

		void OnEnable()
		{
			GetComponent<Animation>().Play();
			StopAllCoroutines();
			StartCoroutine(DestroyDelay());
		}

		IEnumerator DestroyDelay()
		{
			// Each frame lowers alpha by 0.01 and starts a new coroutine, so a full fade from 1
			// takes about 100 frames.
			yield return 0f;

			if (color.a > 0)
			{ 
				color.a -= 0.01f;
				text.color = color;
				StartCoroutine(DestroyDelay());
			}
			else
			{
				gameObject.Recycle();
			}
	


		}


	}
}
