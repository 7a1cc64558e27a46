/*
 * Runs a touch-driven scrolling list whose first child holds the rows. RebuildList resets the
 * touch state, measures the collider, and finds the first and last rows. It adds UIRow to them
 * when missing, or shows a placeholder prefab when there are no rows. A coroutine then reads the
 * outer row bounds every 0.1 seconds for as long as it runs. Touch handlers track the finger start
 * and end, mark a drag once it passes 0.2 units, and work out a release speed. Buttons inside the
 * list can block and unblock scrolling and toggle all button colliders through BlockListMoving and
 * UnblockListMoving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Hit;
using UnityEngine.Events;
using Torvotor.Utils;

namespace Torvotor.NorbeNix
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class UIBaseListView : MonoBehaviour
    {
        public SetupListAt setupListAt;
        /// <summary>
        /// When true, TouchDown, TouchMove and TouchUp ignore input entirely.
        /// </summary>
        public bool ListMovingBlocked = false;
        public GameObject ListEmptyObjectPrefab;

        public enum SetupListAt
        {
            OnEnable,
            Start,
            DoNotSetup
        }

        public enum ListOrientation
        {
            HORIZONTAL,
            VERTICAL
        }

        public ListOrientation orientationState = ListOrientation.VERTICAL;

        /// <summary>
        /// This is the content object's world position, recorded at the start of each rebuild.
        /// </summary>
        [HideInInspector]
        public Vector3 beforeRebuildPosition = new Vector3();

        

        protected float lastRowLocalPositionConst;
        protected float firstRowLocalPositionConst;
        

        protected float speedMultiplier = 0.1f;

        protected System.Collections.IEnumerator BoundsCalculateCoroutine;

        protected Vector2 fingerStartPos;
        protected Vector2 fingerLastPos;
        protected Vector2 listObjectCenter;
        protected float fingerMoveDifferenceX;
        protected float fingerMoveDifferenceY;

        protected float fingerMoveSpeed;

        protected float fingerStartTime;
        protected float fingerMoveTimeDifference;

        protected bool listMoved = false;
        protected bool listCanMove = true;
        protected bool listWasTouched = false;
        protected bool touchUpCalled = false;

        protected Vector2 slideStartPosition;

        protected GameObject listObject;
        private GameObject listEmptyObject;

        protected float listColliderHeight;
        protected float listColliderWidth;

        /// <summary>
        /// Vertical lists use the first row's top (max y) and the last row's bottom (min y).
        /// Horizontal lists use the first row's left (min x) and the last row's right (max x).
        /// </summary>
        protected float firstRowTopOrLeftBounds;
        protected float lastRowBotOrRightBounds;

        protected float listHeight;
        protected int listChildCounts;

        protected Vector2 rowSize;

        private UIBaseButton[] uiButtons;

        protected UIRow firstRowParams;
        protected UIRow lastRowParams;

        /// <summary>
        /// Speed is (start − last) / elapsed × 2 along the list axis. A vertical drag from y 3 to y
        /// 1 over 0.5 s gives (2 / 0.5) × 2 = 8. Speed is positive when the finger moved toward
        /// smaller coordinates.
        /// </summary>
        public virtual void FingerOutOfList()
        {
            float timeNow = Time.time;
            fingerMoveTimeDifference = Mathf.Abs(fingerStartTime - timeNow);

            fingerMoveDifferenceX = fingerStartPos.x - fingerLastPos.x;
            fingerMoveDifferenceY = fingerStartPos.y - fingerLastPos.y;

            EnableCollidersInButtons();

            if (orientationState == ListOrientation.VERTICAL)
            {
                fingerMoveSpeed = (fingerMoveDifferenceY / fingerMoveTimeDifference) * 2;
            }
            else
            {
                fingerMoveSpeed = (fingerMoveDifferenceX / fingerMoveTimeDifference) * 2;
            }

            listWasTouched = false;
        }

        public virtual void TouchDown(ITouchHit2D touch)
        {
            if (!ListMovingBlocked)
            {
                GetStartFingerCoordinates(touch);
            }
        }

        public virtual void TouchMove(ITouchHit2D touch)
        {
            if (!ListMovingBlocked)
            {
                GetLastFingerCoordinates(touch);
                fingerMoveDifferenceX = fingerStartPos.x - fingerLastPos.x;
                fingerMoveDifferenceY = fingerStartPos.y - fingerLastPos.y;

                // A drag only counts as moving the list when no button has blocked it
                // (listCanMove). It must also reach at least 0.2 units on the list's own axis.
                if (listCanMove && !ListMovingBlocked)
                {
                    if (orientationState == ListOrientation.VERTICAL)
                    {
                        if (Mathf.Abs(fingerMoveDifferenceY) >= 0.2f)
                        {
                            listMoved = true;
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(fingerMoveDifferenceX) >= 0.2f)
                        {
                            listMoved = true;
                        }
                    }
                }

                
            }
        }

        public virtual void TouchUp(ITouchHit2D touch)
        {
            if (!ListMovingBlocked)
            {
                touchUpCalled = true;
                GetLastFingerCoordinates(touch);
                FingerOutOfList();
                EnableCollidersInButtons();
                listCanMove = true;
            }
        }

        /// <summary>
        /// ListFirstCalculate always runs, so an empty list still gets its placeholder. The bounds
        /// steps run only when rows exist.
        /// </summary>
        public void RebuildList()
        {
           if(isActiveAndEnabled)
            {
                ListFirstCalculate();

                if (listChildCounts >= 1)
                {
                    ListSecondSetupCalculate();
                    ListLastCalculate();
                }
            }
        }

        public virtual void ListFirstCalculate()
        {
            // This stops the running bounds coroutine before ListLastCalculate starts a new one,
            // so only one polling loop runs.
            StopAllCoroutines();

            listCanMove = true;
            listMoved = false;
            listWasTouched = false;
            touchUpCalled = false;
            firstRowParams = null;
            lastRowParams = null;

            // The rows live under the first child. A placeholder added later is parented after it,
            // so index 0 still points at the content object.
            listObject = transform.GetChild(0).gameObject;
            beforeRebuildPosition = listObject.transform.position;

            listColliderHeight = GetComponent<BoxCollider2D>().bounds.size.y;
            listColliderWidth = GetComponent<BoxCollider2D>().bounds.size.x;

            listChildCounts = listObject.transform.childCount;
            listObjectCenter = transform.position;

            if (listChildCounts >= 1)
            {
                if(listEmptyObject != null)
                {
                    // Destroy takes effect at the end of the frame. Detaching first removes the
                    // placeholder from the hierarchy at once.
                    listEmptyObject.transform.SetParent(null);
                    Destroy(listEmptyObject);
                    listEmptyObject = null;
                }

                // Rows without UIRow get one added, so the bounds coroutine always has first and
                // last row data. A single row serves as both first and last.
                firstRowParams = listObject.transform.GetChild(0).gameObject.GetComponent<UIRow>();
                if (firstRowParams == null)
                    firstRowParams = listObject.transform.GetChild(0).gameObject.AddComponent<UIRow>();
                lastRowParams = listObject.transform.GetChild(listChildCounts - 1).gameObject.GetComponent<UIRow>();
                if (lastRowParams == null)
                    lastRowParams = listObject.transform.GetChild(listChildCounts - 1).gameObject.AddComponent<UIRow>();

                rowSize = firstRowParams.rowSize;
            }
            else
            {
                if (ListEmptyObjectPrefab != null && listEmptyObject == null)
                {
                    listEmptyObject = Instantiate(ListEmptyObjectPrefab);
                    listEmptyObject.transform.SetParent(transform);
                    listEmptyObject.transform.localPosition = new Vector3(0,0,0);

                }
            }
        }

        /// <summary>
        /// This is an empty hook that RebuildList calls between the first and last steps when rows
        /// exist.
        /// </summary>
        public virtual void ListSecondSetupCalculate()
        {
        }

        public virtual void ListLastCalculate()
        {
            BoundsCalculateCoroutine = CalculateFirstAndLastRowsPositionCorountine();
            StartCoroutine(BoundsCalculateCoroutine);
        }

        /// <summary>
        /// Pressing R rebuilds the list and prints a message to the console.
        /// </summary>
        void Update()
        {
            if(Input.GetKeyDown(KeyCode.R))
            {
                RebuildList();
                print("REBUILED");
            }
        }

        public virtual void BlockListMoving(ITouchHit2D touch)
        {
            GetStartFingerCoordinates(touch);
            listCanMove = false;
        }

        /// <summary>
        /// onTouch true disables every button collider under the list so the drag is not read as a
        /// press. false re-enables them. In both cases the finger start moves to the current point.
        /// </summary>
        public virtual void UnblockListMoving(ITouchHit2D touch, bool onTouch = true)
        {
            if(onTouch)
            {
                DisableCollidersInButtons();
            }
            else
            {
                EnableCollidersInButtons();
            }

            GetStartFingerCoordinates(touch);
            listCanMove = true;
        }

        /// <summary>
        /// GetComponentsInChildren also includes a button on this GameObject. By default it skips
        /// inactive objects, so buttons inactive at this moment are not re-enabled.
        /// </summary>
        public void EnableCollidersInButtons()
        {
            uiButtons = gameObject.transform.GetComponentsInChildren<UIBaseButton>();

            foreach (UIBaseButton button in uiButtons)
            {
                button.EnableCollider();
            }
        }

        /// <summary>
        /// This caches the content object before OnEnable or Start can trigger a rebuild.
        /// </summary>
        public virtual void Awake()
        {
            listObject = this.transform.GetChild(0).gameObject;
        }
        
        /// <summary>
        /// DoNotSetup never rebuilds here or in Start, so the list is only laid out when
        /// RebuildList is called from elsewhere.
        /// </summary>
        public virtual void OnEnable()
        {
            OrientationListener.OrientationChange += OnOrientationChange;

            if(setupListAt == SetupListAt.OnEnable)
            {
                RebuildList();
            }
            else if (BoundsCalculateCoroutine != null)
            {
                // coroutines stop while the list is hidden: keep its bounds (and so its bounce) up to date again
                ListLastCalculate();
            }
        }

        public virtual void OnDisable()
        {
            OrientationListener.OrientationChange -= OnOrientationChange;
        }

        void Start()
        {
            if (setupListAt == SetupListAt.Start)
            {
                RebuildList();
            }
        }

        /// <summary>
        /// Each new start point also clears touchUpCalled and listMoved. A gesture restarted by a
        /// button begins with no drag recorded.
        /// </summary>
        protected void GetStartFingerCoordinates(ITouchHit2D touch)
        {
            touchUpCalled = false;
            listWasTouched = true;
            listMoved = false;
            slideStartPosition = touch.Point;
            fingerStartPos = touch.Point;
            fingerStartTime = Time.time;
        }


        /// <summary>
        /// After each 0.1 s wait the bounds are re-read and the coroutine starts itself again. It
        /// keeps running until StopAllCoroutines or disabling the object stops it.
        /// </summary>
        protected IEnumerator CalculateFirstAndLastRowsPositionCorountine()
        {
            yield return new WaitForSeconds(0.1f);

            if (firstRowParams != null)
            {
                if (orientationState == ListOrientation.VERTICAL)
                {
                    firstRowTopOrLeftBounds = firstRowParams.boundsMax.y;
                    lastRowBotOrRightBounds = lastRowParams.boundsMin.y;
                }
                else
                {
                    firstRowTopOrLeftBounds = firstRowParams.boundsMin.x;
                    lastRowBotOrRightBounds = lastRowParams.boundsMax.x;
                }
            }
            BoundsCalculateCoroutine = CalculateFirstAndLastRowsPositionCorountine();
            StartCoroutine(BoundsCalculateCoroutine);
        }

        /// <summary>
        /// This only rebuilds lists that had rows at their last rebuild.
        /// </summary>
        void OnOrientationChange(OrientationListener.Orientation orientation)
        {
            if(listChildCounts >= 1)
            {
                RebuildList();
            }
        }

        private void GetLastFingerCoordinates(ITouchHit2D touch)
        {
            fingerLastPos = touch.Point;
        }

        private void DisableCollidersInButtons()
        {
            uiButtons = gameObject.transform.GetComponentsInChildren<UIBaseButton>();

            foreach (UIBaseButton button in uiButtons)
            {
                button.DisableCollider();
            }
        }
    }
}
