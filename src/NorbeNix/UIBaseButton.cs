/*
 * Turns a sprite or UI Image into a button whose state drives its look and whose clicks go out
 * through one static event shared by every button. Setting `state` changes the alpha, the sprite
 * and optionally the scale of this object and a child SpriteRenderer. If the button sits anywhere
 * under a UIBaseListView, its touch handlers pass touches on to that list. Touch-down blocks list
 * scrolling, a move unblocks it and drops the button colliders, and touch-up hands the gesture
 * back to the list. RebuildButton runs on enable and on every orientation change, so the stored
 * base scale and position follow layout changes.
 */
using UnityEngine;
using TouchScript.Hit;
using System;
using Torvotor.NorbeNix;
using Torvotor.Utils;
using UnityEngine.UI;

namespace Torvotor.NorbeNix
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class UIBaseButton : MonoBehaviour
    {
        /// <summary>
        /// When true, ENABLE and DISABLE shrink the button to 90% of InitialScale, and NORMAL
        /// restores it.
        /// </summary>
        public bool scaleDown = true;

        public Sprite defaultIcon;
        public Sprite enabledIcon;
        public Sprite disableIcon;
        public bool changeSpriteInChild;

		public bool sendActionOnDisable;

		public GUIModel.GuiActions buttonClickAction;

        /// <summary>
        /// This is a static event, so one handler hears clicks from every button. Handlers tell
        /// buttons apart through the sender, which is the clicked button.
        /// </summary>
        public static event EventHandler<EventArgs> ButtonClicked
		{
			add {
                buttonClickedInvoker += value;
			}
			remove {
                buttonClickedInvoker -= value;
			}
		}

        /// <summary>
        /// This is the delegate behind ButtonClicked. ButtonClick reads it, and it stays null until
        /// the first handler is added.
        /// </summary>
        public static EventHandler<EventArgs> buttonClickedInvoker;

        public enum BUTTON_STATE
        {
            NORMAL,
            HOVER,
            ENABLE,
            DISABLE
        };

        private SpriteRenderer _spriteRenderer;

        private Image _canvasRenderer;
        private Vector3 _initialScale = Vector3.zero;
        private Vector3 _initialPosition = Vector3.zero;

        private float moveDifference;
        private BoxCollider2D boxCollider;
        private Color tmpColor;

        protected UIBaseListView list;

        protected bool listCanMove = true;
        protected bool wasTouched = false;

        protected BUTTON_STATE _currentState;
        /// <summary>
        /// The setter applies visuals at once for NORMAL, ENABLE and DISABLE. HOVER has no case, so
        /// it only records the value. When both a SpriteRenderer and an Image exist, only the
        /// SpriteRenderer is updated, because of the else-if.
        /// </summary>
        virtual public BUTTON_STATE state
        {
            get
            {
                return _currentState;
            }
            set
            {
                _currentState = value;

                switch (_currentState)
                {
                    case BUTTON_STATE.NORMAL:

                    if(SpriteRenderer)
                    {
                        tmpColor = GetComponent<SpriteRenderer>().color;
                        tmpColor.a = 1;
                        GetComponent<SpriteRenderer>().color = tmpColor;
                        // defaultIcon is assigned even when null. NORMAL therefore relies on it
                        // being set in the Inspector or captured by GetDefaultSprite on a
                        // touch-down.
                        SpriteRenderer.sprite = defaultIcon;
                    }
                    else if(canvasRenderer)
                    {
                        tmpColor = GetComponent<Image>().color;
                        tmpColor.a = 1;
                        GetComponent<Image>().color = tmpColor;
                        canvasRenderer.sprite = defaultIcon;
                    }
                    if (changeSpriteInChild && GetComponentInChildren<SpriteRenderer>())
                    {
                        tmpColor = GetComponentInChildren<SpriteRenderer>().color;
                        tmpColor.a = 1;
                        GetComponentInChildren<SpriteRenderer>().color = tmpColor;

                        GetComponentInChildren<SpriteRenderer>().sprite = defaultIcon;
                    }
                    if (scaleDown)
                    {
                        // Scales are always derived from InitialScale and never from the current
                        // scale. Repeated state changes cannot compound: with a base of (1,1,1),
                        // ENABLE and then DISABLE both give (0.9,0.9,0.9).
                        transform.localScale = InitialScale;
                    }
                    break;
                    case BUTTON_STATE.ENABLE:

                    if (SpriteRenderer)
                    {
                        tmpColor = GetComponent<SpriteRenderer>().color;
                        tmpColor.a = 1;
                        GetComponent<SpriteRenderer>().color = tmpColor;

                        // The enabled and disabled icons are optional. When one is missing, the
                        // current sprite stays and only alpha and scale change.
                        if (enabledIcon)
                        {
                            SpriteRenderer.sprite = enabledIcon;
                        }
                    }
                    else if(canvasRenderer)
                    {
                        tmpColor = GetComponent<Image>().color;
                        tmpColor.a = 1;
                        GetComponent<Image>().color = tmpColor;
                        
                        if (enabledIcon)
                        {
                            canvasRenderer.sprite = enabledIcon;
                        }
                    }

                    if (changeSpriteInChild && GetComponentInChildren<SpriteRenderer>() && enabledIcon)
                    {
                        GetComponentInChildren<SpriteRenderer>().sprite = enabledIcon;
                    }
                    if(scaleDown)
                    {
                        transform.localScale = InitialScale * 0.9f;
                    }
                    break;
                    case BUTTON_STATE.DISABLE:

                    if (SpriteRenderer)
                    {
                        tmpColor = GetComponent<SpriteRenderer>().color;
                        // An alpha of 0.49 fades a disabled button to about half opacity. NORMAL
                        // and ENABLE restore it to 1.
                        tmpColor.a = 0.49f;
                        GetComponent<SpriteRenderer>().color = tmpColor;

                        if (disableIcon)
                        {
                            SpriteRenderer.sprite = disableIcon;
                        }
                    }
                    else if(canvasRenderer)
                    {
                        tmpColor = GetComponent<Image>().color;
                        tmpColor.a = 0.49f;
                        GetComponent<Image>().color = tmpColor;
                        
                        if (disableIcon)
                        {
                            canvasRenderer.sprite = disableIcon;
                        }
                    }

                    if (changeSpriteInChild && GetComponentInChildren<SpriteRenderer>())
                    {
                        if (disableIcon)
                        {
                            GetComponentInChildren<SpriteRenderer>().sprite = disableIcon;

                        }
                        tmpColor = GetComponentInChildren<SpriteRenderer>().color;
                        tmpColor.a = 0.49f;
                        GetComponentInChildren<SpriteRenderer>().color = tmpColor;
                    }

                    if (scaleDown)
                    {
                        transform.localScale = InitialScale * 0.9f;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The getter captures the current localScale on first read while the field is still zero.
        /// A scale of exactly zero is treated as not captured yet.
        /// </summary>
        protected Vector3 InitialScale
        {
            get
            {
                if (_initialScale == Vector3.zero)
                {
                    _initialScale = transform.localScale;
                }
                return _initialScale;
            }
            set
            {
                _initialScale = value;
            }
        }

        protected Vector3 InitialPosition
        {
            get
            {
                return _initialPosition;
            }
            set
            {
                _initialPosition = value;
            }
        }

        /// <summary>
        /// This and canvasRenderer look the component up lazily and retry while it is missing, so a
        /// renderer added later is still found.
        /// </summary>
        protected SpriteRenderer SpriteRenderer
        {            
            get
            {
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                return _spriteRenderer;
            }
            set
            {
                _spriteRenderer = value;
            }
        }

        protected Image canvasRenderer
        {
            get
            {
                if (_canvasRenderer == null)
                {
                    _canvasRenderer = GetComponent<Image>();
                }
                return _canvasRenderer;
            }
            set
            {
                _canvasRenderer = value;
            }
        }

        /// <summary>
        /// StopAllCoroutines halts any coroutine still running on this button before a new press is
        /// handled.
        /// </summary>
        public virtual void TouchDown(ITouchHit2D touch)
        {
            StopAllCoroutines();

            // Inside a list, a touch-down freezes list scrolling (listCanMove false on the list)
            // and marks this button as the touch owner. TouchUp then forwards the release only for
            // touches that began here.
            if(list != null)
            {
                wasTouched = true;
                list.BlockListMoving(touch);

                listCanMove = false;
            }
            // This fills defaultIcon from the current sprite if none was assigned, so a later
            // NORMAL state restores the original look.
            GetDefaultSprite();
        }

        /// <summary>
        /// Any pan over the button lets the list scroll again. The list's UnblockListMoving, with
        /// its default onTouch true, also disables the colliders of all buttons in the list, so the
        /// drag no longer reaches them.
        /// </summary>
        public virtual void TouchMove(ITouchHit2D touch)
        {
            if (list != null)
            {
                list.UnblockListMoving(touch);
            }
        }

        public virtual void TouchUp(ITouchHit2D touch)
        {
            if(list != null && wasTouched)
            {
                wasTouched = false;
                list.TouchUp(touch);
            }
        }

        /// <summary>
        /// The event fires only when handlers exist, and then only for a button that is not
        /// disabled, unless sendActionOnDisable allows disabled clicks through.
        /// </summary>
        protected virtual void ButtonClick()
        {
            if (buttonClickedInvoker != null)
            {
                if (state != BUTTON_STATE.DISABLE || sendActionOnDisable)
                {
                    buttonClickedInvoker(this, new EventArgs());
                }
            }
        }

        public virtual void RebuildButton()
        {
            GetParameters();
        }

        public void EnableCollider()
        {
            boxCollider.enabled = true;
        }

        /// <summary>
        /// The collider is only switched off for buttons inside a list. boxCollider is assigned in
        /// Start only in that case, and EnableCollider uses it without a check.
        /// </summary>
        public void DisableCollider()
        {
            if (list != null)
            {
                StopAllCoroutines();
                boxCollider.enabled = false;
            }
        }

        protected virtual void Start()
        {
            // Only buttons found under a list take part in list scrolling. Other buttons keep list
            // null, so every list call in the touch handlers is skipped.
            if (CheckIfButtonIsInList(gameObject))
            {
                // The search starts at the parent, so a UIBaseListView on the button's own
                // GameObject is ignored.
                list = transform.parent.GetComponentInParent<UIBaseListView>();
                boxCollider = GetComponent<BoxCollider2D>();
                // The button's local z is placed one unit in front of the list's world z, keeping
                // it ahead of the list along the z axis.
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, list.transform.position.z - 1f);
            }
        }

        /// <summary>
        /// The subscription pairs with OnDisable, so only active buttons respond to orientation
        /// changes.
        /// </summary>
        public virtual void OnEnable()
        {
            OrientationListener.OrientationChange += OnOrientationChange;
            RebuildButton();
        }

        public virtual void OnDisable()
        {
            OrientationListener.OrientationChange -= OnOrientationChange;
        }

        void OnOrientationChange(OrientationListener.Orientation orientation)
        {
            RebuildButton();
        }

        /// <summary>
        /// While scaleDown is on and the button is in ENABLE or DISABLE, the transform is currently
        /// shrunk. Recapturing it would make 0.9 the new base, and the next ENABLE would give 0.81.
        /// </summary>
        void GetParameters()
        {
            if (!scaleDown || (_currentState != BUTTON_STATE.ENABLE && _currentState != BUTTON_STATE.DISABLE))
            {
                InitialScale = transform.localScale;
            }
            InitialPosition = transform.localPosition;
        }

        void GetDefaultSprite()
        {
            if (SpriteRenderer)
            {
                if (!defaultIcon)
                {
                    defaultIcon = SpriteRenderer.sprite;
                }
            }
            else if(canvasRenderer)
            {
                if (!defaultIcon)
                {
                    defaultIcon = canvasRenderer.sprite;
                }
            }
        }

        /// <summary>
        /// This walks up the ancestors recursively and returns true at the first one carrying a
        /// UIBaseListView. It returns false once it passes the root.
        /// </summary>
        private bool CheckIfButtonIsInList(GameObject localParent)
        {

            if (localParent.transform.parent != null)
            {
                if (localParent.transform.parent.gameObject.GetComponent<UIBaseListView>() != null)
                {
                    return true;
                }
                else
                {
                    return CheckIfButtonIsInList(localParent.transform.parent.gameObject);
                }
            }
            else
            {
                return false;
            }
        }
    }
}
