using Torvotor.NorbeNix;
using Torvotor.Utils;
using UnityEngine;

namespace Torvotor.Guitar
{
	/// <summary>
	/// Class represents button switching between solo mode gui states
	/// </summary>
	public class ChangeSoloModeGUIStateButton: UIAnimatedButtonClick {
		protected override void Start ()
		{
			base.Start ();
			if (FindObjectOfType<SoloModeGUIManager>()
				.CurrentGuiState == SoloModeGUIManager.GUIStates.DefaultState)
			{
				PlayAnimation();
			}
		}
	}
}
