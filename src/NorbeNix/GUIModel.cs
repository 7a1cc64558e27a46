namespace Torvotor.NorbeNix
{
    public class GUIModel
    {
        /// <summary>
        /// The action a button asks its scene's GUI manager to do. None: the button does nothing.
        /// </summary>
        public enum GuiActions
        {
            None,
            MoreApps,
            AboutUs,
            Settings,
            ChangePlayMode,
            Metronome,
            ChordsLibrary,
            Survey,
            DownMenuButton,
            AutoRotation,
            ChangeSoloModeGUIState
        }
    }
}
