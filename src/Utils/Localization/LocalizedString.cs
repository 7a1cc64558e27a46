using System;

namespace Torvotor.Utils.Localization
{
    /// <summary>
    /// A text given by its localization key (set in the scene).
    /// </summary>
    [Serializable]
    public class LocalizedString
    {
        public string key;
        private string text;

        public string Text
        {
            get
            {
                if (text == null)
                {
                    Load();
                }
                return text;
            }
        }

        public void Load()
        {
            text = LocalizationManager.Instance.GetStringFromResources(key);
        }
    }
}
