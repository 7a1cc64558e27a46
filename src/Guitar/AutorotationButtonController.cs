/*
 * Keeps this object's sprite in step with the auto-rotation setting. OnEnable applies the stored
 * value once and then listens for GUISceneManager changes until the object is disabled, so the
 * icon is also correct when the setting changed while the object was inactive.
 */
namespace Torvotor.Guitar
{
    using UnityEngine;
    using Torvotor.NorbeNix;

    public class AutorotationButtonController : MonoBehaviour
    {
        #region Members
        public Sprite OnSprite;
        public Sprite OffSprite;
        #endregion

        #region Methods
        private void OnEnable()
        {
            GUISceneManager_OnAutorotationChange(Settings.Instance.GetBoolValue(Settings.SettingsValuesNames.AutoRotation));
            GUISceneManager.OnAutorotationChange += GUISceneManager_OnAutorotationChange;
        }

        private void OnDisable()
        {
            GUISceneManager.OnAutorotationChange -= GUISceneManager_OnAutorotationChange;
        }

        private void GUISceneManager_OnAutorotationChange(bool value)
        {
            GetComponent<SpriteRenderer>().sprite = value ? OnSprite : OffSprite;
        }
        #endregion
    }
}
