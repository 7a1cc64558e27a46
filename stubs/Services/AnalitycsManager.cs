// Stand-in for the maker's analytics wrapper (the analytics service is not rebuilt): each event is logged as a line
// "analytics: <event> <value>".
using UnityEngine;

namespace Torvotor.Utils
{
    public class AnalitycsManager
    {
        public enum CustomEvents
        {
            OtherApp,
            RateUs
        }

        private static AnalitycsManager instance;
        public static AnalitycsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AnalitycsManager();
                }
                return instance;
            }
        }

        public void LogEvent(CustomEvents customEvent, string value)
        {
            Debug.Log("analytics: " + customEvent + " " + value);
        }
    }
}
