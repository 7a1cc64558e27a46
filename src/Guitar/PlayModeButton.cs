/*
 * Button that offers the other play mode. In the solo scene it shows the chord sprite and text and
 * targets ChordModeScene, and in the chord scene it does the reverse. In any other scene it leaves
 * the sprite, text and sceneToLoad unchanged.
 */
namespace Torvotor.Guitar
{
    using Torvotor.NorbeNix;
    using Torvotor.Utils.Localization;
    using TouchScript.Gestures;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(PressGesture))]
    public class PlayModeButton : UIButtonSceneManagerClick
    {
        #region Members
        public Sprite soloModeSprite;
        public Sprite chordModeSprite;
        public LocalizedString soloModeString;
        public LocalizedString chordModeString;
        /// <summary>
        /// Set in Start from the current scene rather than in the Inspector, so it is hidden there.
        /// </summary>
        [HideInInspector]
        public GameManager.Scenes sceneToLoad;
        private Text title;
        #endregion

        #region Methods

        public void Start()
        {
            title = GetComponentInChildren<Text>();
            switch (GameManager.Instance.CurrentScene)
            {
                case GameManager.Scenes.SoloModeScene:
                    GetComponent<SpriteRenderer>().sprite = chordModeSprite;
                    sceneToLoad = GameManager.Scenes.ChordModeScene;
                    title.text = chordModeString.Text;
                    break;
                case GameManager.Scenes.ChordModeScene:
                    GetComponent<SpriteRenderer>().sprite = soloModeSprite;
                    sceneToLoad = GameManager.Scenes.SoloModeScene;
                    title.text = soloModeString.Text;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
