/*
 * Shows or hides this object according to the global effects level in FxSettingsManager. Off hides
 * it, AllOn shows it, and GuitarOn or GuiOn show it only when fxType matches. The state is applied
 * on each enable and again whenever settings change.
 */
namespace Torvotor.Guitar
{
    using UnityEngine;
    public class FxManager : MonoBehaviour
    {
        public FxSettingsManager.FxTypes fxType = FxSettingsManager.FxTypes.Guitar;
        private void Awake()
        {
            // Subscribing in Awake and unsubscribing in OnDestroy keeps the listener alive while
            // the object is inactive. With OnEnable/OnDisable instead, RefreshState hiding the
            // object would also stop any later settings change from showing it again.
            Settings.OnSettingsChange += RefreshState;
        }

        private void OnEnable()
        {
            RefreshState();
        }

        private void OnDestroy()
        {
            Settings.OnSettingsChange -= RefreshState;
        }

        private void RefreshState()
        {
            switch (FxSettingsManager.FxLevel)
            {
                case FxSettingsManager.FxLevels.Off:
                    gameObject.SetActive(false);
                    break;
                case FxSettingsManager.FxLevels.AllOn:
                    gameObject.SetActive(true);
                    break;
                case FxSettingsManager.FxLevels.GuitarOn:
                    if (fxType == FxSettingsManager.FxTypes.Guitar)
                    {
                        gameObject.SetActive(true);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                    break;
                case FxSettingsManager.FxLevels.GuiOn:
                    if (fxType == FxSettingsManager.FxTypes.Gui)
                    {
                        gameObject.SetActive(true);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
