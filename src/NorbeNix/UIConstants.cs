namespace Torvotor.NorbeNix
{
    public static class UIConstants
    {
        /// <summary>
        /// The string a bool is stored as in the settings: "True" or "False".
        /// </summary>
        public static string Bool(bool value)
        {
            return value ? "True" : "False";
        }
    }
}
