/*
 * Shifts a container RectTransform so that one child from childrenToSwap lines up with
 * centerTransform, either at once or by a smooth-damped move along one axis. Move sets SwapStatus
 * to Swapping and updates ActualChild, then either jumps or runs MoveCoroutine, which sets Stoped
 * once within tolerance. Both property setters raise events that listeners subscribe to.
 * MoveToChild first cancels any pending start reset or animation. At Start, and again on re-enable
 * when resetOnEnable is set, the layout is rebuilt and the view jumps to startIndex two frames
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorlaRo.Common;
using UnityEngine.UI;

public class SwapView : MonoBehaviour
{
    /// <summary>
    /// Raised on every set, even when unchanged; the bool reports whether the value actually
    /// changed.
    /// </summary>
    public event System.Action<SwapStatus, bool> SwapStatusChanged = (a, e) => { };

    [SerializeField]
    protected SwapStatus _swapStatus;    
    public SwapStatus SwapStatus
    {
        get { return _swapStatus; }
        set
        {
            bool valueChanged = !(value == _swapStatus);
            _swapStatus = value;

            // The virtual hook runs before the event, so subclasses see the new status first.
            OnSwapStatusChange();
            SwapStatusChanged(_swapStatus, valueChanged);
        }
    }

    public enum Orientation { Horizontal, Vertical }
    public Orientation orientation;
    public List<RectTransform> childrenToSwap = new List<RectTransform>();
    /// <summary>
    /// Not read anywhere in this class; the reset at Start runs regardless of its value.
    /// </summary>
    public bool resetOnStart = true;

    [Header("RectTransform")]
    [SerializeField]
    protected RectTransform rectTrans;

    [Header("Utils")]
    public RectTransform centerTransform;

    [Header("Children")]
    public int _actualChild;
    public int ActualChild
    {
        get
        {
            return _actualChild;
        }

        protected set
        {
            _actualChild = value;
            // Raised on every assignment, including when the index is unchanged.
            ActualChildChange?.Invoke(_actualChild);
        }
    }

    public event System.Action<int> ActualChildChange;

    public int startIndex;

    protected float velocityRef;
    protected Vector3 velocityRef3;

    [Header("Movement")]
    public float smoothTime = .2f;
    /// <summary>
    /// Speed cap passed to SmoothDamp; infinity means no cap.
    /// </summary>
    public float maxSpeed = float.PositiveInfinity;
    /// <summary>
    /// MoveCoroutine stops once the remaining distance is at or below this, without snapping the
    /// last bit.
    /// </summary>
    public float tolleranceToStop = .01f;

    [SerializeField]
    protected bool updateInEditor;

    public bool updateChildren;

    protected virtual void OnValidate()
    {
        // updateChildren and updateInEditor act as inspector buttons: ticking one runs its action
        // and resets it to false.
        if (updateChildren)
        {
            UpdateChildren();
            updateChildren = false;
        }
        if (updateInEditor)
        {
            MoveToChild(ActualChild, true);
            updateInEditor = false;
        }

        if (rectTrans == null)
        {
            rectTrans = GetComponent<RectTransform>();
        }
    }

    protected void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
    }

    public int ChildCount
    {
        get
        {
            if (childrenToSwap == null)
            {
                return 0;
            }
            else
            {
                return childrenToSwap.Count;
            }
        }
    }

    [Header("Reset Pos")]
    public bool resetOnEnable;

    protected void OnDisable()
    {
        // A view left mid-move is snapped to its nearest child and marked Stoped; the count check
        // keeps GetClosestChild from running on an empty list.
        if (SwapStatus != SwapStatus.Stoped)
        {
            if (childrenToSwap.Count != 0)
            {
                MoveToChild(GetClosestChild(), true);
            }
            SwapStatus = SwapStatus.Stoped;
        }
    }

    protected bool started;
    private Coroutine startCoroutine;
    protected Coroutine moveCoroutine;

    protected void OnEnable()
    {
        // The first enable is handled by Start itself; this only repeats the reset after Start has
        // run once.
        if (started && resetOnEnable)
        {
            startCoroutine = StartCoroutine(Start());
        }
    }

    protected IEnumerator Start()
    {
        started = true;
        // Rebuilds the layout and waits two frames, so the child positions read in Move reflect
        // the rebuilt layout before jumping to startIndex.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrans);
        yield return null;
        yield return null;
        ResetStartPosition();
    }

    protected virtual void OnSwapStatusChange()
    {

    }

    public virtual void ResetStartPosition()
    {
        MoveToChild(startIndex, true);
    }

    public void ResetRectValues()
    {
        rectTrans.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// At the last child it re-centres the current child and returns false instead of wrapping.
    /// </summary>
    public bool MoveNext(bool suddenly = false)
    {
        int targetchild = ActualChild + 1;

        if (targetchild < childrenToSwap.Count)
        {
            MoveToChild(targetchild, suddenly);
            return true;
        }
        else
        {
            MoveToChild(ActualChild, suddenly);
            return false;
        }
    }

    /// <summary>
    /// At index 0 it re-centres the current child and returns false.
    /// </summary>
    public bool MoveBack(bool suddenly = false)
    {
        int targetchild = ActualChild - 1;

        if (targetchild >= 0)
        {
            MoveToChild(targetchild, suddenly);
            return true;
        }
        else
        {
            MoveToChild(ActualChild, suddenly);
            return false;
        }
    }

    public void MoveToClosestChild(bool suddenly = false)
    {
        int closest = GetClosestChild();
        MoveToChild(closest, suddenly);
    }

    public void MoveToChild(int childNum, bool suddenly = false)
    {
        // Also cancels a pending start reset, so the reset cannot override a move made meanwhile.
        StopAllMoveCoroutines();
        Move(childNum, suddenly);
    }

    public void MoveToChild(RectTransform rectTransform, bool suddenly = false)
    {
        // When rectTransform is not in the list, nothing moves.
        int num = 0;
        foreach (RectTransform child in childrenToSwap)
        {
            if (child == rectTransform)
            {
                MoveToChild(num, suddenly);
                break;
            }
            num = num + 1;
        }
    }

    public int GetChildIndex(RectTransform rectTransform)
    {
        for (int i = 0; i < childrenToSwap.Count; i++)
        {
            if (childrenToSwap[i] == rectTransform)
            {
                return i;
            }
        }


        return -1;
    }

    public RectTransform GetChildRect(int childIndex)
    {
        if (childIndex >= 0 && childIndex < childrenToSwap.Count)
        {
            return childrenToSwap[childIndex];
        }
        return null;
    }

    protected void Move(int childNum, bool suddenly = false)
    {
        SetBeforeMove();
        // Status and ActualChild are set before the bounds check, so listeners are notified even
        // when the index is out of range.
        ActualChild = childNum;

        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        if (childrenToSwap.Count > childNum)
        {
            // Converts the child's world position into the parent's space; its difference from
            // centerTransform.localPosition is how far to shift. Example: child at parent-space x
            // 300 with the center at 0 gives a target x of current minus 300.
            Vector3 targetLocalPos = rectTrans.localPosition + (centerTransform.localPosition - rectTrans.parent.InverseTransformPoint(childrenToSwap[childNum].position));
            if (suddenly)
            {
                // The jump applies the offset on every axis; only the animated path keeps the
                // cross axis fixed.
                velocityRef3 = Vector3.zero;

                rectTrans.localPosition = targetLocalPos;
                SetAfterMoved();
            }
            else
            {
                moveCoroutine = StartCoroutine(MoveCoroutine(childNum));
            }
        }
        else
        {
            Debug.LogError("Errore gestito Non dovrebbe esistere");
        }
    }

    protected IEnumerator MoveCoroutine(int childNum)
    {
        Vector3 startLocalPos = rectTrans.localPosition;

        // Recomputed here rather than passed in, from the positions at the moment the coroutine
        // starts.
        Vector3 targetLocalPos = rectTrans.localPosition + (centerTransform.localPosition - rectTrans.parent.InverseTransformPoint(childrenToSwap[childNum].position));

        if (orientation == Orientation.Horizontal)
        {
            targetLocalPos = new Vector3(targetLocalPos.x, startLocalPos.y, startLocalPos.z);
        }
        else if (orientation == Orientation.Vertical)
        {
            targetLocalPos = new Vector3(startLocalPos.x, targetLocalPos.y, startLocalPos.z);
        }

        float magnitude = (rectTrans.localPosition - targetLocalPos).magnitude;

        while (magnitude > tolleranceToStop)
        {
            // velocityRef3 carries SmoothDamp's velocity between frames, and the following lines
            // pin the cross axis to its start value.
            rectTrans.localPosition = Vector3.SmoothDamp(rectTrans.localPosition, targetLocalPos, ref velocityRef3, smoothTime, maxSpeed);

            if (orientation == Orientation.Horizontal)
            {
                rectTrans.localPosition = new Vector3(rectTrans.localPosition.x, startLocalPos.y, startLocalPos.z);
            }
            else if (orientation == Orientation.Vertical)
            {
                rectTrans.localPosition = new Vector3(startLocalPos.x, rectTrans.localPosition.y, startLocalPos.z);
            }

            magnitude = (rectTrans.localPosition - targetLocalPos).magnitude;
            yield return null;
        }
        SetAfterMoved();
    }

    protected virtual void SetBeforeMove()
    {
        SwapStatus = SwapStatus.Swapping;
    }

    protected virtual void SetAfterMoved()
    {
        SwapStatus = SwapStatus.Stoped;
    }

    public int GetClosestChild()
    {
        int closest = 0;

        float[] distances = new float[childrenToSwap.Count];

        for (int i = 0; i < childrenToSwap.Count; i++)
        {
            distances[i] = (childrenToSwap[i].position - centerTransform.position).magnitude;
        }

        float minDistance = Mathf.Min(distances);

        for (int i = 0; i < distances.Length; i++)
        {
            // On equal distances, the later index wins because the loop keeps overwriting.
            if (distances[i] == minDistance)
            {
                closest = i;
            }
        }

        return closest;
    }

    public void UpdateChildren(bool onlyActive = false)
    {
        childrenToSwap.Clear();
        // Only direct children of this transform are collected, in hierarchy order; onlyActive
        // checks activeSelf.
        foreach (RectTransform child in transform)
        {
            if (onlyActive == false || child.gameObject.activeSelf)
            {
                childrenToSwap.Add(child);
            }
        }
    }

    protected void StopAllMoveCoroutines()
    {
        if (startCoroutine != null)
        {
            StopCoroutine(startCoroutine);
        }
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
    }
}
