/*
 * Makes a SlidingView panel draggable with a single touch and, on release, settles it in or out
 * from the release speed or from whichever end it is nearer. A drag starts from EventSystem
 * begin-drag or pointer-enter callbacks, or from TouchManager's OneTouchEnterOverUI once a UI
 * raycast hits this hierarchy. TouchManager's OneTouchIn then moves the panel while Status is
 * Dragging, and OneTouchExit ends the drag. StartDrag first records startDistPointer, the offset
 * between the panel and the touch, so the panel keeps the point where it was grabbed. Overlay
 * canvases move the world position directly; camera canvases convert the touch into the parent's
 * local rect and move anchoredPosition.
 */
using UnityEngine;
using System.Collections;
using LorlaRo.Common;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;


public class SlidingViewTouchable : SlidingView, IPointerEnterHandler, IBeginDragHandler, IDragHandler
{
    /// <summary>
    /// When true, OnBeginDrag only starts a drag from Deactive, and OnPointerEnter defers its start
    /// until the end of the frame.
    /// </summary>
    public bool dragOnlyIfDeactive = true;
    /// <summary>
    /// Threshold on the absolute normalized release velocity. Above it, the release direction
    /// decides in or out; at or below it, the nearer end decides.
    /// </summary>
    public float dragVelocityFlag = .2f;

    [Header("Touchable")]
    public Position position;
    /// <summary>
    /// Panel position minus touch position along the drag axis, captured when the drag starts and
    /// added back to every later touch position.
    /// </summary>
    private float startDistPointer;
    /// <summary>
    /// Set when OneTouchEnterOverUI finds this hierarchy under the touch, cleared on every
    /// OneTouchExit; while set, WaitAndStartDrag does not start a drag.
    /// </summary>
    private bool pointerDownHere;
    public bool startDragIfpointerDownHereUsingOneTouchEnterOverUI;

    [Header("NotScreenCamera")]
    public bool automaticDetectIfInCameraCanvas = true;
    public bool isNotScreenCamera;
    /// <summary>
    /// Used for the screen-to-local conversion. It is filled from TouchManager.main.Camera when
    /// null, and replaced by ArBridge.ActualArCamera when useArCamera is set.
    /// </summary>
    public Camera camera;
    public bool useArCamera;
    /// <summary>
    /// Assigned in SetStartDistancePointer and reused by DragView, so camera-mode dragging depends
    /// on a drag having started first.
    /// </summary>
    protected RectTransform parentRectTransform;

    protected void Awake()
    {
        base.Awake();
        // These are static events, so the matching removals in OnDestroy keep a destroyed view
        // from still receiving touches.
        TouchManager.OneTouchExit += EndDrag;
        TouchManager.OneTouchIn += DragView;
        TouchManager.OneTouchEnterOverUI += OneTouchEnterOverUI;
    }

    protected void OnDestroy()
    {
        TouchManager.OneTouchExit -= EndDrag;
        TouchManager.OneTouchIn -= DragView;
        TouchManager.OneTouchEnterOverUI -= OneTouchEnterOverUI;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // StartDrag also needs exactly one touch, so a multi-touch begin-drag is ignored in both
        // branches.
        if (dragOnlyIfDeactive)
        {
            if (Status == SlidingViewStatus.Deactive)
            {
                StartDrag();
                return;
            }
        }
        else
        {
            StartDrag();
        }
    }

    /// <summary>
    /// The empty handler makes this object a drag target, so OnBeginDrag is delivered; the actual
    /// movement happens in DragView.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Status != SlidingViewStatus.Deactive)
        {
            if (dragOnlyIfDeactive)
            {
                if (pointerDownHere == false)
                {
                    // Waiting until the end of the frame gives a same-frame OneTouchEnterOverUI
                    // the chance to set pointerDownHere before the check.
                    StartCoroutine(WaitAndStartDrag());
                }
            }
            else
            {
                StartDrag();
            }
        }
    }

    protected void OneTouchEnterOverUI(Vector2 new0)
    {
        if (gameObject.activeSelf && pointerDownHere == false)
        {
            // Raycasts every UI element under the touch and compares each hit with this transform
            // and its descendants (GetComponentsInChildren includes itself).
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = new0;

            List<RaycastResult> list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, list);

            Transform[] thisChild = GetComponentsInChildren<Transform>();

            foreach (RaycastResult result in list)
            {
                foreach (Transform interno in thisChild)
                {
                    if (interno == result.gameObject.transform)
                    {
                        pointerDownHere = true;
                        if (startDragIfpointerDownHereUsingOneTouchEnterOverUI)
                        {
                            StartDrag();
                            break;
                        }
                        break;
                    }
                }
                // Stops scanning further hits once one belongs to this hierarchy.
                if (pointerDownHere)
                {
                    break;
                }
            }
        }
    }

    protected virtual void StartDrag()
    {
        // With zero or several touches nothing changes, so Status stays as it was.
        if (TouchManager.main.inputManager.GetTouchCount() == 1)
        {
            // StopAllCoroutines stops every coroutine on this behaviour, including a pending
            // WaitAndStartDrag, before the offset is taken and Status becomes Dragging.
            StopAllCoroutines();
            SetStartDistancePointer();
            Status = SlidingViewStatus.Dragging;
        }
    }

    private IEnumerator WaitAndStartDrag()
    {
        yield return new WaitForEndOfFrame();
        if (pointerDownHere != true)
        {
            StartDrag();
        }
    }

    protected void SetStartDistancePointer()
    {
        if (automaticDetectIfInCameraCanvas)
        {
            Canvas thisCanvas = GameObjects.GetComponentRecursivelyInParent<Canvas>(gameObject);
            // WorldSpace only logs a warning and leaves isNotScreenCamera as it was.
            switch (thisCanvas.renderMode)
            {
                case RenderMode.ScreenSpaceOverlay:
                    isNotScreenCamera = false;
                    break;
                case RenderMode.ScreenSpaceCamera:
                    isNotScreenCamera = true;
                    break;
                case RenderMode.WorldSpace:
                    Debug.LogWarning("Not Managed in SlidingView!");
                    break;

            }
        }

        if (isNotScreenCamera)
        {
            if (this.camera == null)
            {
                this.camera = TouchManager.main.Camera;
            }
            if (useArCamera)
            {
                this.camera = ArBridge.ActualArCamera;
            }
            parentRectTransform = transform.parent.GetComponent<RectTransform>();
            Vector2 posInRect = new Vector2();

            // Converts touch 0 into the parent's local rect space, which is the same space as
            // anchoredPosition.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, TouchManager.main.inputManager.GetTouchPosition(0), camera, out posInRect);

            // Example: anchoredPosition.x 100 with the touch at local x 40 gives startDistPointer
            // 60; a later touch at 70 in DragView puts the panel at 130.
            Vector2 dist = rectTrans.anchoredPosition - posInRect;
            if (orientation == Orientation.Horizontal)
            {
                startDistPointer = dist.x;
            }
            else if (orientation == Orientation.Vertical)
            {
                startDistPointer = dist.y;
            }
        }
        else
        {
            if (orientation == Orientation.Horizontal)
            {
                // In an overlay canvas, world position and screen touch position share units, so
                // their difference can be used directly.
                startDistPointer = rectTrans.position.x - TouchManager.main.inputManager.GetTouchPosition(0).x;
            }
            else if (orientation == Orientation.Vertical)
            {
                startDistPointer = rectTrans.position.y - TouchManager.main.inputManager.GetTouchPosition(0).y;
            }
        }
    }

    protected virtual void EndDrag(Vector2 old0)
    {
        // Cleared even when no drag was active, so the next touch starts from a clean state.
        pointerDownHere = false;
        float norm = 0;
        if (orientation == Orientation.Horizontal)
        {
            norm = TouchManager.main.Touch0XNormVelocity;
        }
        else if (orientation == Orientation.Vertical)
        {
            norm = TouchManager.main.Touch0YNormVelocity;
        }

        if (Status == SlidingViewStatus.Dragging)
        {
            StopAllCoroutines();
            // Example: position Left, horizontal, norm 0.5 against a 0.2 threshold gives
            // Activate(false); with norm -0.5 it gives Deactivate(false). Right and Up use the
            // opposite mapping.
            if (Mathf.Abs(norm) > dragVelocityFlag)
            {
                if (norm > 0)
                {
                    if (position == Position.Left || position == Position.Down)
                    {
                        Activate(false);
                    }
                    else
                    {
                        Deactivate(false);
                    }
                }

                if (norm < 0)
                {
                    if (position == Position.Left || position == Position.Down)
                    {
                        Deactivate(false);
                    }
                    else
                    {
                        Activate(false);
                    }
                }
            }
            else
            {
                if (orientation == Orientation.Horizontal)
                {
                    // Compares the distances to the in and out values along the axis; a tie goes
                    // to Deactivate.
                    if (Mathf.Abs(rectTrans.anchoredPosition.x - inAnchoredValue) < Mathf.Abs(rectTrans.anchoredPosition.x - outAnchoredValue))
                    {
                        Activate(false);
                    }
                    else
                    {
                        Deactivate(false);
                    }
                }
                else if (orientation == Orientation.Vertical)
                {
                    if (Mathf.Abs(rectTrans.anchoredPosition.y - inAnchoredValue) < Mathf.Abs(rectTrans.anchoredPosition.y - outAnchoredValue))
                    {
                        Activate(false);
                    }
                    else
                    {
                        Deactivate(false);
                    }
                }
            }
        }
    }

    protected void DragView(Vector2 odl0, Vector2 new0)
    {
        if (Status == SlidingViewStatus.Dragging)
        {
            if (isNotScreenCamera)
            {
                Vector2 posInRect = new Vector2();
                // In camera mode, new0 is replaced by the local point of touch 0, which uses the
                // same space as startDistPointer.
                Debug.Log(RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, TouchManager.main.inputManager.GetTouchPosition(0), camera, out posInRect));
                new0 = posInRect;
            }

            if (orientation == Orientation.Horizontal)
            {
                if (isNotScreenCamera)
                {
                    rectTrans.anchoredPosition = new Vector2(new0.x + startDistPointer, rectTrans.anchoredPosition.y);
                }
                else
                {
                    rectTrans.position = new Vector3(new0.x + startDistPointer, transform.position.y, transform.position.z);
                }

                // Horizontal dragging only clamps the in side: Left keeps x at or below
                // inAnchoredValue, Right keeps it at or above.
                if (position == Position.Left)
                {
                    if (rectTrans.anchoredPosition.x > inAnchoredValue)
                    {
                        rectTrans.anchoredPosition = new Vector2(inAnchoredValue, rectTrans.anchoredPosition.y);
                    }
                }

                if (position == Position.Right)
                {
                    if (rectTrans.anchoredPosition.x < inAnchoredValue)
                    {
                        rectTrans.anchoredPosition = new Vector2(inAnchoredValue, rectTrans.anchoredPosition.y);
                    }
                }
            }
            else if (orientation == Orientation.Vertical)
            {
                if (isNotScreenCamera)
                {
                    rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, new0.y + startDistPointer);
                }
                else
                {
                    rectTrans.position = new Vector3(transform.position.x, new0.y + startDistPointer, transform.position.z);
                }

                // Vertical dragging clamps both ends: Up keeps y between in and out, with in
                // below; Down keeps it between out and in, with out below.
                if (position == Position.Up)
                {
                    if (rectTrans.anchoredPosition.y < inAnchoredValue)
                    {
                        rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, inAnchoredValue);
                    }

                    if (rectTrans.anchoredPosition.y > outAnchoredValue)
                    {
                        rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, outAnchoredValue);
                    }
                }

                if (position == Position.Down)
                {
                    if (rectTrans.anchoredPosition.y > inAnchoredValue)
                    {
                        rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, inAnchoredValue);
                    }

                    if (rectTrans.anchoredPosition.y < outAnchoredValue)
                    {
                        rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, outAnchoredValue);
                    }
                }
            }

            SetProgress();
        }
    }

    /// <summary>
    /// Left and Down share a release-direction mapping in EndDrag, as do Right and Up.
    /// </summary>
    public enum Position { Right, Left, Up, Down }
}
