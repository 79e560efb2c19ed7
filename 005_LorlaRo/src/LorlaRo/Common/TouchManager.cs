/*
 * Turns the touches reported by InputManager into static gesture events: one-touch and two-touch
 * enter, move and exit, most also split by whether the touch is over UI, plus screen clicks and
 * double clicks. Only the instance held in main does work in Update. It compares the current touch
 * count with last frame's positions in oldTouchPositions to tell whether a touch starts, continues
 * or ends. For single touches it raycasts into 3D and 2D physics and sends Press, LongPress and
 * Click messages to the object hit. A coroutine started with each touch sets the drag flags that
 * cancel clicks and long presses, and a screen click is reported only once the double-click window
 * passes without a second one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    [RequireComponent(typeof(InputManager))]
    public class TouchManager : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// Instance whose Update does the work. Awake, OnEnable or SetAsMain assign it, so with
        /// several managers the one that last assigned itself wins and the others idle.
        /// </summary>
        public static TouchManager main;

        [SerializeField] private TouchStatus _touchStatus;

        public TouchStatus TouchStatus
        {
            get { return _touchStatus; }
            private set { _touchStatus = value; }
        }
        public bool setMainOnAwake;
        public bool setMainOnEnable = true;
        #endregion

        #region Inspector Variables
        /// <summary>
        /// Last frame's positions: both null after release, only [0] set during one touch, both set
        /// during two. Update reads this pattern to choose between enter, in and exit.
        /// </summary>
        Vector2?[] oldTouchPositions = new Vector2?[2];
        /// <summary>
        /// UI flags stored with those positions; the release code reads them because the finger is
        /// no longer on screen.
        /// </summary>
        bool[] oldIsOverUI = new bool[2];
        [SerializeField]
        protected bool isMain;
        [SerializeField]
        Camera camera;
        public Camera Camera { get { return camera; } }
        public InputManager inputManager;

        [HideInInspector]
        protected Vector2 touch0Velocity;
        [HideInInspector]
        protected Vector2 touch1Velocity;
        /// <summary>
        /// Change since last frame divided by Time.deltaTime, in screen units per second; both
        /// return to zero once all touches end.
        /// </summary>
        public Vector2 Touch0Velocity { get { return touch0Velocity; } }
        public Vector2 Touch1Velocity { get { return touch1Velocity; } }

        /// <summary>
        /// Velocity divided by screen size, so 540 per second on a 1080-wide screen reads 0.5
        /// screen widths per second.
        /// </summary>
        [HideInInspector]
        public float Touch0XNormVelocity { get { return touch0Velocity.x / Screen.width; } }
        [HideInInspector]
        public float Touch0YNormVelocity { get { return touch0Velocity.y / Screen.height; } }

        //delegate
        public delegate void OneTouchEnterDelegate(Vector2 new0);
        /// <summary>
        /// The events are static, so subscribers hear whichever instance is main. The plain event
        /// always fires, then either the OverUI or the NotOverUI variant, chosen by the touch's
        /// current UI state.
        /// </summary>
        public static event OneTouchEnterDelegate OneTouchEnter;
        public static event OneTouchEnterDelegate OneTouchEnterOverUI;
        public static event OneTouchEnterDelegate OneTouchEnterNotOverUI;
        public delegate void OneTouchExitDelegate(Vector2 old0);
        public static event OneTouchExitDelegate OneTouchExit;
        public delegate void OneTouchInDelegate(Vector2 old0, Vector2 new0);
        public static event OneTouchInDelegate OneTouchIn;
        public static event OneTouchInDelegate OneTouchInNotOverUI;
        public static event OneTouchInDelegate OneTouchInOverUI;
        
        public delegate void TwoTouchesEnterDelegate(Vector2 new0, Vector2 new1);
        public static event TwoTouchesEnterDelegate TwoTouchesEnter;
        /// <summary>
        /// NotOverUI needs neither touch over UI and OverUI needs both, so a mixed pair entering
        /// fires only TwoTouchesEnter; while the two touches stay down, any touch over UI selects
        /// TwoTouchesInOverUI.
        /// </summary>
        public static event TwoTouchesEnterDelegate TwoTouchesEnterNotOverUI;
        public static event TwoTouchesEnterDelegate TwoTouchesEnterOverUI;
        public delegate void TwoTouchesExitDelegate(Vector2 old0, Vector2 old1);
        public static event TwoTouchesExitDelegate TwoTouchesExit;
        public delegate void TwoTouchesInDelegate(Vector2 old0, Vector2 old1, Vector2 new0, Vector2 new1);
        public static event TwoTouchesInDelegate TwoTouchesIn;
        public static event TwoTouchesInDelegate TwoTouchesInNotOverUI;
        public static event TwoTouchesInDelegate TwoTouchesInOverUI;

        /// <summary>
        /// Raised after the double-click window for a single click, or at the second click for a
        /// double click. The hit comes from the last quick release whose 3D ray struck something,
        /// and the NotUI variants skip clicks over UI.
        /// </summary>
        public delegate void ClickOnScreenDelegate(RaycastHit lastClickRaycastHit, Vector2 old0);
        public static event ClickOnScreenDelegate ClickOnScreen;
        public static event ClickOnScreenDelegate ClickOnNotUIScreen;
        public static event ClickOnScreenDelegate DoubleClickOnScreen;
        public static event ClickOnScreenDelegate DoubleClickOnNotUIScreen;

        public LayerMask everyLayer;
        /// <summary>
        /// RayCast uses this mask for a touch over UI, and RayCast2D uses it for a touch not over
        /// UI.
        /// </summary>
        public LayerMask noLayer;
        /// <summary>
        /// Scratch mask rewritten by every RayCast and RayCast2D call that takes no mask argument.
        /// </summary>
        private LayerMask layerMask;

        /// <summary>
        /// Objects hit when the touch started; Click and LongPress reach an object only if the
        /// later ray hits that same object.
        /// </summary>
        private GameObject objTouched;
        private GameObject newObjTouched;
        private GameObject obj2DTouched;
        private GameObject newObj2DTouched;
        #endregion

        #region Variables
        [Header("Variables")]
        [SerializeField, ReadOnly]
        protected float maxDoubleClickTime = .4f;
        [SerializeField]
        protected float maxTimeForClick = .5f;
        public float MaxTimeForClick { get { return maxTimeForClick; } }
        [SerializeField]
        protected float timeToLongPress = .5f;
        /// <summary>
        /// The drag threshold is screen area divided by this. On 1920 by 1080 that is 2073600 /
        /// 500000, about 4.1 pixels; the half-sensibility check divides by a quarter of it, giving
        /// about 16.6 pixels.
        /// </summary>
        [SerializeField, ReadOnly]
        protected float dragSensibility = 500000f;
        /// <summary>
        /// Delay after a touch starts before its single drag sample is taken.
        /// </summary>
        [SerializeField, ReadOnly]
        protected float timeToCheckDrag = .15f;
        /// <summary>
        /// Seconds the current single touch has lasted; zeroed on one-touch enter and on release.
        /// </summary>
        private float oneTouchTime;

        /// <summary>
        /// Lets one long press through per touch. It is cleared once the long press is sent or when
        /// a drag comes before timeToLongPress, and set back to true when all touches end.
        /// </summary>
        [SerializeField]
        protected bool needToSendLongPress;
        /// <summary>
        /// Set by the drag check or by any two-touch frame, and cleared only when all touches end.
        /// While it is set, a release sends no Click and counts as no screen click.
        /// </summary>
        [SerializeField]
        protected bool hasDraggedAtLeastOnce;
        public bool HasDraggedAtLeastOnce { get { return hasDraggedAtLeastOnce; } }
        [SerializeField]
        protected bool hasDraggedAtLeastOnceHalfSensibility;
        public bool HasDraggedAtLeastOnceHalfSensibility { get { return hasDraggedAtLeastOnceHalfSensibility; } }

        /// <summary>
        /// UI state of the first click while it waits out the double-click window; decides
        /// ClickOnNotUIScreen.
        /// </summary>
        [SerializeField]
        protected bool lastClickIsOverUI;
        protected Vector2 lastOldTouchPosition0;
        protected RaycastHit lastClickRaycastHit;

        /// <summary>
        /// 0 or 1; 1 means a click is waiting to become either a single click or the first half of
        /// a double click.
        /// </summary>
        [SerializeField]
        protected int screenClickCount;
        /// <summary>
        /// Time since that pending click, advanced only while screenClickCount is 1.
        /// </summary>
        [SerializeField]
        protected float timeAfterClick;

        /// <summary>
        /// Drag check for the current touch; stopped and replaced on each one-touch enter, and
        /// stopped when all touches end.
        /// </summary>
        protected Coroutine dragCoroutine;
        /// <summary>
        /// Start point of the latest drag check, shared with CheckIfHasDragedNow and
        /// CheckIfHasDragedLast.
        /// </summary>
        protected Vector2 lastStartTouchPosition0;
        #endregion

        #region UnityMethods
        private void Awake()
        {
            if (setMainOnAwake)
            {
                main = this;
            }
            // These ReadOnly fields are reset here, so values serialized for them are replaced
            // before use.
            dragSensibility = 500000f;
            timeToCheckDrag = .15f;
            maxDoubleClickTime = .4f;
        }

        private void OnEnable()
        {
            if (setMainOnEnable)
            {
                main = this;
            }
        }

        void Start()
        {
            // Falls back to components on the same GameObject. RequireComponent keeps an
            // InputManager there, while the camera stays null if none is attached.
            if (inputManager == null)
            {
                inputManager = GetComponent<InputManager>();
            }
            if (camera == null)
            {
                camera = GetComponent<Camera>();
            }
        }

        void Update()
        {
            // Non-main instances skip all touch handling and leave their stored state as it was.
            if (main != this)
            {
                isMain = false;
                return;
            }
            isMain = true;

            //double click control
            if (screenClickCount == 1)
            {
                // A pending click becomes a single click once the window passes with no second
                // click. With 0.4 s, a click at t = 0 reaches ClickOnScreen on the first frame
                // after t = 0.4, carrying the UI state recorded when it happened.
                timeAfterClick += Time.deltaTime;
                if (timeAfterClick > maxDoubleClickTime)
                {
                    screenClickCount = 0;
                    timeAfterClick = 0;
                    if (ClickOnScreen != null)
                    {
                        ClickOnScreen(lastClickRaycastHit, lastOldTouchPosition0);
                    }
                    if (!lastClickIsOverUI)
                    {
                        if (ClickOnNotUIScreen != null)
                        {
                            ClickOnNotUIScreen(lastClickRaycastHit, lastOldTouchPosition0);
                        }
                    }
                    lastClickIsOverUI = false;
                }
            }

            if (inputManager.GetTouchCount() == 0)
            {
                TouchStatus = TouchStatus.ZeroTouches;
                // Only [0] set means a single touch just lifted; its position is kept for the
                // single-click events raised later.
                if (oldTouchPositions[0] != null && oldTouchPositions[1] == null)
                {
                    lastOldTouchPosition0 = oldTouchPositions[0].Value;
                    if (OneTouchExit != null)
                    {
                        OneTouchExit(oldTouchPositions[0].Value);
                    }

                    // A release shorter than maxTimeForClick is treated as a click.
                    if (oneTouchTime < maxTimeForClick)
                    {
                        //click event
                        RaycastHit outRayCastHit;
                        // The ray reads the UI flag cached last frame, since the touch is gone.
                        // The object gets Click only if it is the one pressed at touch start and
                        // no drag happened, while lastClickRaycastHit is updated on any hit.
                        if (RayCast(oldTouchPositions[0].Value, out newObjTouched, out outRayCastHit, 0, true))
                        {
                            if (newObjTouched == objTouched && !hasDraggedAtLeastOnce)
                            {
                                Click(newObjTouched, outRayCastHit);
                            }
                            lastClickRaycastHit = outRayCastHit;
                        }
                        RaycastHit2D outRayCastHit2D;
                        if (RayCast2D(oldTouchPositions[0].Value, out newObj2DTouched, out outRayCastHit2D, 0, true) && newObj2DTouched == obj2DTouched && !hasDraggedAtLeastOnce)
                        {
                            Click(newObj2DTouched, outRayCastHit2D);
                        }

                        //double click control
                        if (!hasDraggedAtLeastOnce)
                        {
                            // The first undragged click opens the double-click window. A second
                            // click inside it raises the double-click events and closes the
                            // window, so that pair never produces a single click.
                            if (screenClickCount == 0)
                            {
                                lastClickIsOverUI = GetIsOverUI(0, true);
                                screenClickCount++;
                            }
                            else if (screenClickCount == 1)
                            {
                                if (timeAfterClick < maxDoubleClickTime)
                                {
                                    if (DoubleClickOnScreen != null)
                                    {
                                        DoubleClickOnScreen(lastClickRaycastHit, oldTouchPositions[0].Value);
                                    }
                                    // This reads the second click's UI flag; the first click's
                                    // flag is not consulted.
                                    if (!GetIsOverUI(0, true))
                                    {
                                        if (DoubleClickOnNotUIScreen != null)
                                        {
                                            DoubleClickOnNotUIScreen(lastClickRaycastHit, oldTouchPositions[0].Value);
                                        }
                                    }
                                }
                                screenClickCount = 0;
                                timeAfterClick = 0;
                                lastClickIsOverUI = false;
                            }
                        }
                        else
                        {
                            // A dragged release cancels any click still waiting, so that click is
                            // never reported.
                            screenClickCount = 0;
                            timeAfterClick = 0;
                            lastClickIsOverUI = false;
                        }
                    }
                    else if (oneTouchTime > maxTimeForClick)
                    {
                        //hold control
                    }
                }
                else if (oldTouchPositions[1] != null)
                {
                    if (TwoTouchesExit != null)
                    {
                        TwoTouchesExit(oldTouchPositions[0].Value, oldTouchPositions[1].Value);
                    }
                }
                // Reset for the next gesture. It runs once, because afterwards both positions are
                // null and the condition fails.
                if (oldTouchPositions[0] != null || oldTouchPositions[1] != null)
                {
                    oldTouchPositions[0] = null;
                    oldTouchPositions[1] = null;
                    oldIsOverUI[0] = false;
                    oldIsOverUI[1] = false;
                    touch0Velocity = Vector2.zero;
                    touch1Velocity = Vector2.zero;
                    oneTouchTime = 0;
                    needToSendLongPress = true;

                    // Stops a pending drag check so it cannot set the drag flags after they are
                    // cleared below.
                    if (dragCoroutine != null)
                    {
                        StopCoroutine(dragCoroutine);
                    }
                    hasDraggedAtLeastOnce = false;
                    hasDraggedAtLeastOnceHalfSensibility = false;
                }
            }
            else if (inputManager.GetTouchCount() == 1)
            {
                // One touch: a fresh touch, a finger left over from two, or a continuing touch.
                TouchStatus = TouchStatus.OneTouch;
                Vector2 touch0 = inputManager.GetTouchPosition(0);

                // Coming down from two touches fires TwoTouchesExit. If touch 0 is ending this
                // frame, touch 1's position is taken as the finger that stays.
                if (oldTouchPositions[1] != null)
                {
                    if (TwoTouchesExit != null)
                    {
                        TwoTouchesExit(oldTouchPositions[0].Value, oldTouchPositions[1].Value);
                    }
                    TouchPhase touchPhase0 = inputManager.GetTouchPhase(0);
                    if (touchPhase0 == TouchPhase.Ended || touchPhase0 == TouchPhase.Canceled)
                    {
                        touch0 = inputManager.GetTouchPosition(1);
                    }
                }

                // A finger left over from two is treated as a new touch. It gets enter events, a
                // Press on whatever its ray hits, a fresh timer and a new drag check, just like a
                // first touch.
                if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
                {
                    //one touch enter
                    oldTouchPositions[0] = touch0;
                    oldTouchPositions[1] = null;
                    oldIsOverUI[0] = GetIsOverUI(0);
                    oldIsOverUI[1] = false;
                    oneTouchTime = 0;

                    // one touch enter event
                    if (OneTouchEnter != null)
                    {
                        OneTouchEnter(touch0);
                    }
                    if (!GetIsOverUI(0))
                    {
                        if (OneTouchEnterNotOverUI != null)
                        {
                            OneTouchEnterNotOverUI(touch0);
                        }
                    }
                    else
                    {
                        if (OneTouchEnterOverUI != null)
                        {
                            OneTouchEnterOverUI(touch0);
                        }
                    }

                    //one touch press event
                    RaycastHit outRayCastHit;
                    // objTouched and obj2DTouched are recorded here, null on a miss, and later
                    // clicks and long presses compare against them.
                    if (RayCast(touch0, out objTouched, out outRayCastHit))
                    {
                        Press(objTouched, outRayCastHit);
                    }
                    RaycastHit2D outRayCastHit2D;
                    if (RayCast2D(touch0, out obj2DTouched, out outRayCastHit2D))
                    {
                        Press(obj2DTouched, outRayCastHit2D);
                    }

                    if (dragCoroutine != null)
                    {
                        StopCoroutine(dragCoroutine);
                    }
                    // Restarting the check means the drag is measured from this touch's start
                    // point, timeToCheckDrag seconds later.
                    dragCoroutine = StartCoroutine(CheckIfHasDraged(touch0));
                }
                else
                {
                    //one touch in
                    touch0Velocity = (touch0 - oldTouchPositions[0].Value) / Time.deltaTime;

                    // One long press per touch, after timeToLongPress, and only if the same object
                    // is still under the finger. The flag is cleared even when nothing is hit, so
                    // the attempt is not repeated.
                    if (oneTouchTime > timeToLongPress && needToSendLongPress)
                    {
                        //one touch long press event
                        RaycastHit outRayCastHit;
                        if (RayCast(touch0, out newObjTouched, out outRayCastHit))
                        {
                            if (objTouched == newObjTouched)
                            {
                                LongPress(objTouched, outRayCastHit);
                            }
                        }
                        RaycastHit2D outRayCastHit2D;
                        if (RayCast2D(touch0, out newObj2DTouched, out outRayCastHit2D))
                        {
                            if (obj2DTouched == newObj2DTouched)
                            {
                                LongPress(obj2DTouched, outRayCastHit2D);
                            }
                        }

                        needToSendLongPress = false;
                    }

                    // A drag found before the long-press time cancels the long press. When the
                    // check at 0.15 s finds a drag, the next frame before 0.5 s clears
                    // needToSendLongPress.
                    if (oneTouchTime >= 0 && oneTouchTime < timeToLongPress)
                    {
                        if (hasDraggedAtLeastOnce == true)
                        {
                            needToSendLongPress = false;
                        }
                    }

                    // one touch in event
                    if (OneTouchIn != null)
                    {
                        OneTouchIn(oldTouchPositions[0].Value, touch0);
                    }
                    if (!GetIsOverUI(0))
                    {
                        if (OneTouchInNotOverUI != null)
                        {
                            OneTouchInNotOverUI(oldTouchPositions[0].Value, touch0);
                        }
                    }
                    else
                    {
                        if (OneTouchInOverUI != null)
                        {
                            OneTouchInOverUI(oldTouchPositions[0].Value, touch0);
                        }
                    }

                    oldTouchPositions[0] = touch0;
                    oldIsOverUI[0] = GetIsOverUI(0);
                }
                // Added after the checks, so the enter frame is handled with a time of zero.
                oneTouchTime += Time.deltaTime;
            }
            else if (inputManager.GetTouchCount() == 2)
            {
                TouchStatus = TouchStatus.TwoTouches;
                // A second finger joined a single touch. The one-touch gesture ends with
                // OneTouchExit only, without the release handling of the zero-touch branch.
                if (oldTouchPositions[0] != null && oldTouchPositions[1] == null)
                {
                    //one touch exited
                    if (OneTouchExit != null)
                    {
                        OneTouchExit(oldTouchPositions[0].Value);
                    }
                }

                // Enter covers arriving from zero touches or from one, since only a missing second
                // position is tested.
                if (oldTouchPositions[1] == null)
                {
                    //two touches enter
                    oldTouchPositions[0] = inputManager.GetTouchPosition(0);
                    oldTouchPositions[1] = inputManager.GetTouchPosition(1);
                    oldIsOverUI[0] = GetIsOverUI(0);
                    oldIsOverUI[1] = GetIsOverUI(1);

                    if (TwoTouchesEnter != null)
                    {
                        TwoTouchesEnter(inputManager.GetTouchPosition(0), inputManager.GetTouchPosition(1));
                    }

                    bool isOverUI0 = GetIsOverUI(0);
                    bool isOverUI1 = GetIsOverUI(1);
                    if (!isOverUI0 && !isOverUI1)
                    {
                        if (TwoTouchesEnterNotOverUI != null)
                        {
                            TwoTouchesEnterNotOverUI(inputManager.GetTouchPosition(0), inputManager.GetTouchPosition(1));
                        }
                    }
                    else if (isOverUI0 && isOverUI1)
                    {
                        if (TwoTouchesEnterOverUI != null)
                        {
                            TwoTouchesEnterOverUI(inputManager.GetTouchPosition(0), inputManager.GetTouchPosition(1));
                        }
                    }
                }
                else
                {
                    //two touches in
                    touch0Velocity = (inputManager.GetTouchPosition(0) - oldTouchPositions[0].Value) / Time.deltaTime;
                    touch1Velocity = (inputManager.GetTouchPosition(1) - oldTouchPositions[1].Value) / Time.deltaTime;

                    if (TwoTouchesIn != null)
                    {
                        TwoTouchesIn(oldTouchPositions[0].Value, oldTouchPositions[1].Value, inputManager.GetTouchPosition(0), inputManager.GetTouchPosition(1));
                    }

                    if (!GetIsOverUI(0) && !GetIsOverUI(1))
                    {
                        if (TwoTouchesInNotOverUI != null)
                        {
                            TwoTouchesInNotOverUI(oldTouchPositions[0].Value, oldTouchPositions[1].Value, inputManager.GetTouchPosition(0), inputManager.GetTouchPosition(1));
                        }
                    }
                    else
                    {
                        if (TwoTouchesInOverUI != null)
                        {
                            TwoTouchesInOverUI(oldTouchPositions[0].Value, oldTouchPositions[1].Value, inputManager.GetTouchPosition(0), inputManager.GetTouchPosition(1));
                        }
                    }

                    oldTouchPositions[0] = inputManager.GetTouchPosition(0);
                    oldTouchPositions[1] = inputManager.GetTouchPosition(1);
                    oldIsOverUI[0] = GetIsOverUI(0);
                    oldIsOverUI[1] = GetIsOverUI(1);
                }
                // Every two-touch frame counts as a drag. After a pinch, the final release sends
                // no click, and the remaining finger gets no long press until all fingers lift.
                hasDraggedAtLeastOnce = true;
                hasDraggedAtLeastOnceHalfSensibility = true;
            }
        }
        #endregion

        #region Methods
        public void SetAsMain()
        {
            main = this;
        }

        /// <summary>
        /// With no layer name, a touch over UI gets noLayer and any other touch gets the camera's
        /// culling mask; a name is turned into a mask with LayerMask.GetMask. The ray runs from the
        /// camera through the screen point with no length limit, and objHit is the hit collider's
        /// GameObject or null.
        /// </summary>
        public bool RayCast(Vector2 screenPoint, out GameObject objHit, out RaycastHit raycastHit, int touchNum = 0, bool useOldIsOverUI = false, string customLayerMask = null)
        {
            if (customLayerMask == null)
            {
                if (GetIsOverUI(touchNum, useOldIsOverUI))
                {
                    layerMask = noLayer;
                }
                else
                {
                    layerMask = camera.cullingMask;
                }
            }
            else
            {
                layerMask = LayerMask.GetMask(customLayerMask);
            }
            if (Physics.Raycast(camera.ScreenPointToRay(screenPoint), out raycastHit, Mathf.Infinity, layerMask))
            {
                objHit = raycastHit.collider.gameObject;
                return true;
            }
            else
            {
                objHit = null;
                return false;
            }
        }
        
        /// <summary>
        /// Same ray as above but with no UI check: the camera's culling mask is used unless a layer
        /// name is given.
        /// </summary>
        public bool RayCast(Vector2 screenPoint, out RaycastHit raycastHit, string customLayerMask = null)
        {
            if (customLayerMask == null)
            {
                layerMask = camera.cullingMask;
            }
            else
            {
                layerMask = LayerMask.GetMask(customLayerMask);
            }
            if (Physics.Raycast(camera.ScreenPointToRay(screenPoint), out raycastHit, Mathf.Infinity, layerMask))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the given mask directly and leaves the shared layerMask field untouched.
        /// </summary>
        public bool RayCast(Vector2 screenPoint, out RaycastHit raycastHit, LayerMask customLayerMask)
        {
            if (Physics.Raycast(camera.ScreenPointToRay(screenPoint), out raycastHit, Mathf.Infinity, customLayerMask))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Used for touch clicks, presses and long presses. With no layer name, the mask is chosen
        /// the opposite way to RayCast: the culling mask when the touch is over UI, noLayer
        /// otherwise.
        /// </summary>
        private bool RayCast2D(Vector2 screenPoint, out GameObject objHit, out RaycastHit2D raycastHit, int touchNum = 0, bool useOldIsOverUI = false, string customLayerMask = null)
        {
            if (customLayerMask == null)
            {
                if (GetIsOverUI(touchNum, useOldIsOverUI))
                {
                    layerMask = camera.cullingMask;
                }
                else
                {
                    layerMask = noLayer;
                }
            }
            else
            {
                layerMask = LayerMask.GetMask(customLayerMask);
            }
            // The screen point is passed as the 2D origin, cast along the camera's forward vector
            // reduced to its x and y parts.
            raycastHit = Physics2D.Raycast(screenPoint, camera.transform.forward, Mathf.Infinity, layerMask.value);
            if (raycastHit)
            {
                objHit = raycastHit.collider.gameObject;
                return true;
            }
            else
            {
                objHit = null;
                return false;
            }
        }

        /// <summary>
        /// Public 2D ray with no UI check, using the culling mask or the named layer.
        /// </summary>
        public bool RayCast2D(Vector2 screenPoint, out RaycastHit2D raycastHit, string customLayerMask = null)
        {
            if (customLayerMask == null)
            {
                layerMask = camera.cullingMask;
            }
            else
            {
                layerMask = LayerMask.GetMask(customLayerMask);
            }
            raycastHit = Physics2D.Raycast(screenPoint, camera.transform.forward, Mathf.Infinity, layerMask.value);
            if (raycastHit)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Live state comes from InputManager; the cached flag serves touches that have just
        /// lifted. Any exception, such as a touch number beyond the two cached flags, reads as not
        /// over UI.
        /// </summary>
        private bool GetIsOverUI(int touchNum = 0, bool useOldIsOverUI = false)
        {
            try
            {
                if (!useOldIsOverUI)
                {
                    return inputManager.IsPointerOverGameObject(touchNum);
                }
                else
                {
                    return oldIsOverUI[touchNum];
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// SendMessage calls a method named Click on every MonoBehaviour of the hit object, passing
        /// the hit. DontRequireReceiver keeps objects without such a method from logging an error;
        /// Press and LongPress below work the same way.
        /// </summary>
        private void Click(GameObject obj, RaycastHit raycastHit)
        {
            obj.transform.gameObject.SendMessage("Click", raycastHit, SendMessageOptions.DontRequireReceiver);
        }
        private void Click(GameObject obj, RaycastHit2D raycastHit)
        {
            obj.transform.gameObject.SendMessage("Click", raycastHit, SendMessageOptions.DontRequireReceiver);
        }
        private void Press(GameObject obj, RaycastHit raycastHit)
        {
            obj.transform.gameObject.SendMessage("Press", raycastHit, SendMessageOptions.DontRequireReceiver);
        }
        private void Press(GameObject obj, RaycastHit2D raycastHit)
        {
            obj.transform.gameObject.SendMessage("Press", raycastHit, SendMessageOptions.DontRequireReceiver);
        }
        private void LongPress(GameObject obj, RaycastHit raycastHit)
        {
            obj.transform.gameObject.SendMessage("LongPress", raycastHit, SendMessageOptions.DontRequireReceiver);
        }
        private void LongPress(GameObject obj, RaycastHit2D raycastHit)
        {
            obj.transform.gameObject.SendMessage("LongPress", raycastHit, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Started at each one-touch enter. It waits timeToCheckDrag, then compares how far touch 0
        /// has moved from its start against both thresholds. On 1920 by 1080, a 10-pixel move
        /// passes the 4.1-pixel limit but not the 16.6-pixel one, so it sets only
        /// hasDraggedAtLeastOnce. It only ever sets flags; Update clears them.
        /// </summary>
        public IEnumerator CheckIfHasDraged(Vector2 startTouchPosition0)
        {
            lastStartTouchPosition0 = startTouchPosition0;
            yield return new WaitForSeconds(timeToCheckDrag);
            
            // A manager that stopped being main during the wait leaves its flags alone.
            if (main != this)
            {
                yield break;
            }

            float dist = (startTouchPosition0 - inputManager.GetTouchPosition(0)).magnitude;
            float minDistToDetectDrag = Screen.height * Screen.width / dragSensibility;
            float minDistHalfSensibilityToDetectDrag = Screen.height * Screen.width / (dragSensibility / 4);

            bool draged = dist > minDistToDetectDrag;
            bool draged2 = dist > minDistHalfSensibilityToDetectDrag;

            if (draged)
            {
                hasDraggedAtLeastOnce = true;
            }
            if (draged2)
            {
                hasDraggedAtLeastOnceHalfSensibility = true;
            }
        }

        /// <summary>
        /// Same test as the drag check, run at call time against touch 0's live position and the
        /// latest start point. halfSensibility selects the threshold that is four times larger.
        /// </summary>
        public bool CheckIfHasDragedNow(bool halfSensibility = false)
        {
            bool draged = false;
            if (!halfSensibility)
            {
                draged = (lastStartTouchPosition0 - inputManager.GetTouchPosition(0)).magnitude > Screen.height * Screen.width / dragSensibility;
            }
            else
            {
                draged = (lastStartTouchPosition0 - inputManager.GetTouchPosition(0)).magnitude > +Screen.height * Screen.width / (dragSensibility / 4);
            }
            return draged;
        }

        /// <summary>
        /// Uses the position cached at the last one-touch or two-touch frame instead of a live
        /// read, and returns false when no touch is cached.
        /// </summary>
        public bool CheckIfHasDragedLast(bool halfSensibility = false)
        {
            bool draged = false;
            if (oldTouchPositions[0].HasValue)
            {
                if (!halfSensibility)
                {
                    draged = (lastStartTouchPosition0 - oldTouchPositions[0].Value).magnitude > Screen.height * Screen.width / dragSensibility;
                }
                else
                {
                    draged = (lastStartTouchPosition0 - oldTouchPositions[0].Value).magnitude > Screen.height * Screen.width / (dragSensibility / 4);
                }
            }
            return draged;
        }
        #endregion
    }
}
