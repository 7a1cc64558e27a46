using UnityEngine;

namespace Torvotor.NorbeNix
{
    /// <summary>
    /// Tells the listeners when the Escape key (the phone's back key) is pressed.
    /// </summary>
    public class UIEscapeAction : MonoBehaviour
    {
        public delegate void EscapeAction();
        public static event EscapeAction OnEscape;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && OnEscape != null)
            {
                OnEscape();
            }
        }
    }
}
