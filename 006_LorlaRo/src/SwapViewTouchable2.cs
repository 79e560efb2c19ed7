/*
 * Snap behaviour for a swap view placed as the content of a ScrollRect, which does the dragging
 * itself. StartDrag and EndDrag are called from outside. On release, the ScrollRect's velocity on
 * the active axis chooses a one-step move or a snap to the closest child; with useInertia, it
 * waits until the ScrollRect slows instead. ScrollRect inertia is off while the base class runs a
 * move and back on afterwards.
 */
using System.Collections;
using UnityEngine;

public class SwapViewTouchable2 : SwapView 
{
	[Header("Touchable /n THIS TRANSFORM MUST BE CHILD AND CONTENT OF A SCROLLRECT /n Suggest To use contentSizeFitter")]
	public UnityEngine.UI.ScrollRect sr;
	public SwapVers swapVers;
	
	public DragStatus dragStatus;
	
	public enum DragStatus
	{
		NotDragging,
		Dragging
	}
	public enum SwapVers
    {
        Right,
        Left,
        Up,
        Down
    }

	[Header("Snap")]
	public float snapVelocityFlag = 200f;
	public float minScrollVelocity = 10f;
	
	private float touchVelocity;

	[Header("UseInertia")]
	public bool useInertia;

	void Awake()
	{
		base.Awake();

		// Falls back to the parent's ScrollRect when none is assigned.
		if(sr == null)
			sr = transform.parent.GetComponent<UnityEngine.UI.ScrollRect>();

		dragStatus = DragStatus.NotDragging;
	}

	public virtual void StartDrag()
	{
		if(LorlaRo.Common.TouchManager.main.inputManager.GetTouchCount() == 1)
		{	
			StopAllCoroutines();

			ActualChild = GetClosestChild();

			sr.inertia = true;

			dragStatus = DragStatus.Dragging;
		}
	}

	public virtual void EndDrag ()
	{
		StopAllCoroutines();

		touchVelocity = 0;
		if(orientation == Orientation.Horizontal)
			touchVelocity = sr.velocity.x;
		else if(orientation == Orientation.Vertical)
			touchVelocity = sr.velocity.y;
	
		if(dragStatus == DragStatus.Dragging)
		{
			if(useInertia)
				StartCoroutine(WaitAndMoveColosest());
			else
			{
				if(Mathf.Abs(touchVelocity) > snapVelocityFlag)
				{
					MoveToNearChild();
				}
				else
				{
					MoveToClosestChild(false);
				}
			}
		}

		dragStatus = DragStatus.NotDragging;
	}
	
	private void MoveToNearChild()
	{
		// Unlike SwapViewTouchable, horizontal Right moves next on positive velocity.
		if(orientation == SwapView.Orientation.Horizontal)
			if(swapVers == SwapVers.Right)
					if(touchVelocity > 0)
						MoveNext(false);
					else
						MoveBack(false);

			else if(swapVers == SwapVers.Left)
					if(touchVelocity > 0)
						MoveBack(false);
					else
						MoveNext(false);	
				

		if(orientation == SwapView.Orientation.Vertical)
			if(swapVers == SwapVers.Down)
					if(touchVelocity > 0)
						MoveNext(false);
					else
						MoveBack(false);

			else if (swapVers == SwapVers.Up)
					if(touchVelocity > 0)
						MoveBack(false);
					else
						MoveNext(false);	
	}

	private IEnumerator WaitAndMoveColosest()
	{
		// touchVelocity is refreshed from the ScrollRect each frame until its magnitude drops
		// below the minimum, then the snap runs.
		while(Mathf.Abs(touchVelocity) > minScrollVelocity)
		{
			yield return null;
			if(orientation == Orientation.Horizontal)
				touchVelocity = sr.velocity.x;
			else if(orientation == Orientation.Vertical)
				touchVelocity = sr.velocity.y;
		}

		MoveToClosestChild(false);
	}

    protected override void SetBeforeMove()
    {
        base.SetBeforeMove();

        // Hands the release speed to the base move as velocityRef and turns off ScrollRect inertia
        // so it doesn't keep moving the content during the move.
        velocityRef = touchVelocity;
        sr.inertia = false;
    }

    protected override void SetAfterMoved()
    {
        base.SetAfterMoved();
        sr.inertia = true;
    }
}
