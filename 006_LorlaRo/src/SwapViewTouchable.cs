/*
 * Lets a single touch drag a swap view along its orientation and, on release, snaps it to a child.
 * Static TouchManager events drive it. A touch entering over UI checks whether a raycast hits this
 * object or a descendant and may call StartDrag. Each touch move calls DragView while DragStatus
 * is Dragging, and touch exit calls EndDrag, which picks a snap from the release velocity or runs
 * the inertia coroutine. StartDrag must run before DragView, because it records startDistPointer,
 * the finger-to-view offset that DragView keeps constant.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwapViewTouchable : SwapView
{
	[Header("Can Drag")]
	public bool _canDrag = true;
	
	[Header("TOUCHABLE Ancor View In A Border -- Set Childer Pivot To The Same Border -- Suggest To use ContentSizeFitter")]
	public SwapVers swapVers;
	public Position position;

	/// <summary>
	/// Picks which sign of release velocity means MoveNext in MoveToNearChild; only Right and Left
	/// are read for horizontal, and Down and Up for vertical.
	/// </summary>
	public enum SwapVers
    {
        Right,
        Left,
        Up,
        Down
    }

	public enum Position {
        Right,
        Left,
        Up,
        Down
    }

	[SerializeField]
	protected SwapDragStatus _dragStatus;

	/// <summary>
	/// Raised on every assignment to DragStatus, even when the value is unchanged, so Awake,
	/// ResetStartPosition and every EndDrag notify listeners.
	/// </summary>
	public event System.Action<SwapDragStatus> DragStatusChanged;
	public SwapDragStatus DragStatus{
		get
		{
			return _dragStatus;
		}

		set
		{
			_dragStatus = value;
			if(DragStatusChanged != null)
				DragStatusChanged(_dragStatus);
		}
	}

	public bool CanDrag {
		get
		{
			return _canDrag;
		}
		set
		{
			_canDrag = value;
		}
	}

	/// <summary>
	/// When true, StartDrag is ignored unless SwapStatus is Stoped, so a drag cannot interrupt a
	/// running move.
	/// </summary>
	public bool dragOnlyIfStoped;

	[Header("Drag")]
	public bool useBoxCollider;
	/// <summary>
	/// Bounds for anchoredPosition on the active axis; UpdateSwapViewTouchableValues fills in min
	/// for horizontal and max for vertical from the first child's size.
	/// </summary>
	public float minAncoredPosClampValue;
	public float maxAncoredPosClampValue;

	[Space(10)]
	public bool useElasticity;
	public float elasticity;
	public float elasticMaxOffset;
	public bool useRectMeausures;
	/// <summary>
	/// Offset from the touch to the view's world position on the drag axis, set by
	/// SetStartDistancePointer when a drag starts.
	/// </summary>
	private float startDistPointer;
	
	[Header("Drag Improvement")]
	[SerializeField]
	protected bool pointerDownHere;
	[SerializeField]
	protected bool startDragIfpointerDownHereUsingOneTouchEnterOverUI;

	private float touchVelocity;

	[Header("UseInertia MIGLIORARE")]
	public bool useInertia;

	[Header("Snap")]
	public float snapVelocityFlag = 0.5f;
	public float deceleration = 2f;
	public float minScrollVelocity = 0.51f;

	[Header("Editor")]
	public bool updateSwapViewTouchableValues;

	protected override void OnValidate()
	{
		base.OnValidate();

		// Resetting the flag makes this inspector toggle act as a one-shot button.
		if(updateSwapViewTouchableValues) {
			UpdateSwapViewTouchableValues();
			updateSwapViewTouchableValues = false;
		}
	}

	protected void Awake()
	{
		base.Awake();
		
        // These are static events, so OnDestroy removes them; otherwise the destroyed view would
        // keep receiving touches.
        LorlaRo.Common.TouchManager.OneTouchEnterOverUI += OnOneTouchEnterOverUI;
		LorlaRo.Common.TouchManager.OneTouchExit += EndDrag;
        LorlaRo.Common.TouchManager.OneTouchIn += DragView;
		
		// Set through the property so listeners get the initial state.
		DragStatus = SwapDragStatus.NotDragging;
	}

	protected void OnDestroy()
	{
		LorlaRo.Common.TouchManager.OneTouchEnterOverUI -= OnOneTouchEnterOverUI;
		LorlaRo.Common.TouchManager.OneTouchExit -= EndDrag;
        LorlaRo.Common.TouchManager.OneTouchIn -= DragView;
	}

	protected void Update()
	{
	}

	public override void ResetStartPosition() {
		base.ResetStartPosition();
		DragStatus = SwapDragStatus.NotDragging;
	}

	private void Press()
	{
		if(useBoxCollider)
			StartDrag();
	}

	protected void OnOneTouchEnterOverUI(Vector2 new0)
	{
		// Skipped for inactive objects and once a hit is already recorded for the current touch.
		if(gameObject.activeSelf && !pointerDownHere)
		{
			PointerEventData ped = new PointerEventData(EventSystem.current);
			ped.position = new0;
			
			System.Collections.Generic.List<RaycastResult> rrList = new System.Collections.Generic.List<RaycastResult>();
			EventSystem.current.RaycastAll(ped, rrList);

			// GetComponentsInChildren includes this transform itself, so a raycast hit on the root
			// or any child counts; every result is compared against every transform.
			Transform[] transforms = GetComponentsInChildren<Transform>();
			
#region NEW
			for(int i = 0; i < rrList.Count; i++)
			{
				for(int j = 0; j < transforms.Length; j++)
				{
					if(transforms[j] == rrList[i].gameObject.transform)
					{					
						pointerDownHere = true;
						
						// Break leaves only the inner loop; the pointerDownHere check below then
						// ends the method.
						if(!startDragIfpointerDownHereUsingOneTouchEnterOverUI)
							break;

						StartDrag();
					
						break;		
					}
				}

				if(pointerDownHere)
					return;
			}
#endregion
		}
	}

	public virtual void StartDrag()
	{
		// Drags start only with exactly one touch and CanDrag true.
		if(LorlaRo.Common.TouchManager.main.inputManager.GetTouchCount() == 1 && CanDrag)
		{
			if(!dragOnlyIfStoped || SwapStatus == SwapStatus.Stoped)
			{
				// Running snaps or inertia are stopped so they don't fight the finger; ActualChild
				// is refreshed because the elastic code reads it when useRectMeausures is set.
				StopAllMoveAndDragCoroutines();
				
				SetStartDistancePointer();
				
				ActualChild = GetClosestChild();

				SwapStatus = SwapStatus.Stoped;

				DragStatus = SwapDragStatus.Dragging;
			}
		}
	}

	protected void EndDrag(Vector2 old0)
	{
		EndDrag();
	}

	public virtual void EndDrag ()
	{
		// Cleared before the status check so the next touch can register even if no drag was
		// running.
		pointerDownHere = false;

		if(DragStatus == SwapDragStatus.Dragging)
		{
			StopAllMoveAndDragCoroutines();

			touchVelocity = 0;
			// Release velocity is touch 0's normalized velocity on the drag axis.
			if(orientation == Orientation.Horizontal)
				touchVelocity = LorlaRo.Common.TouchManager.main.Touch0XNormVelocity;
			else if(orientation == Orientation.Vertical)
				touchVelocity = LorlaRo.Common.TouchManager.main.Touch0YNormVelocity;
		
			if(useInertia)
				dacelerateAndMoveToColosestCoroutine = StartCoroutine(DacelerateAndMoveToColosest());
			else
			{
				// Example: with snapVelocityFlag 0.5, a flick of -0.8 steps one child, while 0.3
				// snaps to the nearest child.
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

		DragStatus = SwapDragStatus.NotDragging;
	}
	
	private void MoveToNearChild()
	{
		// Horizontal Right moves next on negative velocity (finger moving left) and Left reverses
		// it; vertical Down moves next on positive velocity and Up reverses it; other swapVers
		// values do nothing.
		if(orientation == SwapView.Orientation.Horizontal)
			if(swapVers == SwapVers.Right)
					if(touchVelocity < 0)
						MoveNext(false);
					else
						MoveBack(false);

			else if(swapVers == SwapVers.Left)
					if(touchVelocity < 0)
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

	private IEnumerator DacelerateAndMoveToColosest()
	{
		// Starts from the normalized release speed; the loop then eases touch 0's pixel velocity
		// and rederives normVelocity by dividing by screen width or height.
		float normVelocity = touchVelocity;

		float pixelVelocity = LorlaRo.Common.TouchManager.main.Touch0Velocity.x;
		if(orientation == Orientation.Vertical)
			pixelVelocity = LorlaRo.Common.TouchManager.main.Touch0Velocity.y;

		while(Mathf.Abs(normVelocity) > minScrollVelocity)
		{
			// Eases toward zero by deceleration·deltaTime each frame; with deceleration 2 at 60
			// fps, speed drops about 3.3% per frame.
			pixelVelocity = Mathf.Lerp(pixelVelocity, 0, deceleration * Time.deltaTime);
		
			if(orientation == Orientation.Horizontal)
			{
				//Elasticity+
				if(useElasticity)
				{
					// Past a bound, velocity is multiplied by overshoot fraction times elasticity;
					// e.g. 50 past with elasticMaxOffset 200 and elasticity 0.5 multiplies it by
					// 0.125.
					if(rectTrans.anchoredPosition.x < minAncoredPosClampValue)
					{
						if(useRectMeausures)
							elasticMaxOffset = childrenToSwap[ActualChild].rect.width;
					
						float elastPerc = Mathf.Abs(minAncoredPosClampValue - rectTrans.anchoredPosition.x) / elasticMaxOffset;
						elastPerc = Mathf.Clamp01(elastPerc);
						pixelVelocity = pixelVelocity * elastPerc * elasticity;
					}
					else if(rectTrans.anchoredPosition.x > maxAncoredPosClampValue)
					{
						if(useRectMeausures)
							elasticMaxOffset = childrenToSwap[ActualChild].rect.width;

						float elastPerc = Mathf.Abs(maxAncoredPosClampValue - rectTrans.anchoredPosition.x) / elasticMaxOffset;
						elastPerc = Mathf.Clamp01(elastPerc);
						pixelVelocity = pixelVelocity * elastPerc * elasticity;
					}
				}
				//Elasticity-

				float posX = rectTrans.position.x + pixelVelocity * Time.deltaTime;
				// Moves in world position while bounds are tested in anchoredPosition; this loop
				// only slows the view and never clamps it.
				rectTrans.position = new Vector2(posX, rectTrans.position.y);
				
				normVelocity = pixelVelocity / Screen.width;
			}
			else if(orientation == Orientation.Vertical)
			{
				//Elasticity+
				if(useElasticity)
				{
					if(rectTrans.anchoredPosition.y < minAncoredPosClampValue)
					{
						if(useRectMeausures)
							elasticMaxOffset = childrenToSwap[ActualChild].rect.height;
						
						float elastPerc = Mathf.Abs(minAncoredPosClampValue - rectTrans.anchoredPosition.y) / elasticMaxOffset;
						elastPerc = Mathf.Clamp01(elastPerc);
						pixelVelocity = pixelVelocity * elastPerc * elasticity;
					}
					if(rectTrans.anchoredPosition.y > maxAncoredPosClampValue) 
					{
						if(useRectMeausures)
							elasticMaxOffset = childrenToSwap[ActualChild].rect.height;

						float elastPerc = Mathf.Abs(maxAncoredPosClampValue - rectTrans.anchoredPosition.y) / elasticMaxOffset;
						elastPerc = Mathf.Clamp01(elastPerc);
						pixelVelocity = pixelVelocity * elastPerc * elasticity;
					}
				}
				//Elasticity-

				float pos = rectTrans.position.y + pixelVelocity * Time.deltaTime;
				rectTrans.position = new Vector2(rectTrans.position.x, pos);

				normVelocity = pixelVelocity / Screen.height;
			}

			// One step per frame; once normalized speed is at or below minScrollVelocity, the view
			// snaps to the closest child.
			yield return null;
		}

		MoveToClosestChild(false);
	}

	/// <summary>
	/// Kept so StopAllMoveAndDragCoroutines can stop the inertia coroutine alone, without stopping
	/// every coroutine.
	/// </summary>
	private Coroutine dacelerateAndMoveToColosestCoroutine;

	private void SetStartDistancePointer()
	{
		// Example: with the view at x 400 and the touch at 300, this gives 100, and DragView
		// places the view at touch x + 100, keeping the grab point under the finger.
		if(orientation == Orientation.Horizontal)
			startDistPointer = rectTrans.position.x - LorlaRo.Common.TouchManager.main.inputManager.GetTouchPosition(0).x;
		else if(orientation == Orientation.Vertical)
			startDistPointer = rectTrans.position.y - LorlaRo.Common.TouchManager.main.inputManager.GetTouchPosition(0).y;		
	}

    protected void DragView(Vector2 odl0, Vector2 new0)
    {
		if(DragStatus == SwapDragStatus.Dragging)
		{
		if(orientation == Orientation.Horizontal)
		{
			// Follows the finger on one axis, keeping the other world coordinates, then corrects
			// anchoredPosition if it left the bounds.
			rectTrans.position = new Vector3(new0.x + startDistPointer, transform.position.y, transform.position.z);
			
			//RightLeft
			if(rectTrans.anchoredPosition.x < minAncoredPosClampValue)
			{
				if(useElasticity)
				{
					if(useRectMeausures)
						elasticMaxOffset = childrenToSwap[ActualChild].rect.width;
					
					// Example: 100 past min with elasticMaxOffset 200 and elasticity 0.5 shows the
					// view 50 past min; overshoot never exceeds elasticMaxOffset·elasticity.
					float elastPerc = Mathf.Abs(minAncoredPosClampValue - rectTrans.anchoredPosition.x) / elasticMaxOffset;
					elastPerc = Mathf.Clamp01(elastPerc);
					rectTrans.anchoredPosition = new Vector2(minAncoredPosClampValue - elasticMaxOffset * elastPerc * elasticity, rectTrans.anchoredPosition.y);
				}
				else
				{
					// Without elasticity, the view is pinned to the bound.
					rectTrans.anchoredPosition = new Vector2(minAncoredPosClampValue, rectTrans.anchoredPosition.y);
				}
			}
			if(rectTrans.anchoredPosition.x > maxAncoredPosClampValue) 
			{
				if(useElasticity)
				{
					if(useRectMeausures)
						elasticMaxOffset = childrenToSwap[ActualChild].rect.width;

					float elastPerc = Mathf.Abs(maxAncoredPosClampValue - rectTrans.anchoredPosition.x) / elasticMaxOffset;
					elastPerc = Mathf.Clamp01(elastPerc);
					rectTrans.anchoredPosition = new Vector2(maxAncoredPosClampValue + elasticMaxOffset * elastPerc * elasticity, rectTrans.anchoredPosition.y);
				}
				else
				{
					rectTrans.anchoredPosition = new Vector2(maxAncoredPosClampValue, rectTrans.anchoredPosition.y);
				}
			}
		}


		if(orientation == Orientation.Vertical)
		{
			// Vertical mirrors the horizontal case on y.
			rectTrans.position = new Vector3(transform.position.x, new0.y + startDistPointer, transform.position.z);

			if(rectTrans.anchoredPosition.y < minAncoredPosClampValue)
			{
				if(useElasticity)
				{
					if(useRectMeausures)
						elasticMaxOffset = childrenToSwap[ActualChild].rect.height;
					
					float elastPerc = Mathf.Abs(minAncoredPosClampValue - rectTrans.anchoredPosition.y) / elasticMaxOffset;
					elastPerc = Mathf.Clamp01(elastPerc);
					rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, minAncoredPosClampValue - elasticMaxOffset * elastPerc * elasticity);
				}
				else
				{
					rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, minAncoredPosClampValue);
				}
			}
			if(rectTrans.anchoredPosition.y > maxAncoredPosClampValue) 
			{
				if(useElasticity)
				{
					if(useRectMeausures)
						elasticMaxOffset = childrenToSwap[ActualChild].rect.height;

					float elastPerc = Mathf.Abs(maxAncoredPosClampValue - rectTrans.anchoredPosition.y) / elasticMaxOffset;
					elastPerc = Mathf.Clamp01(elastPerc);
					rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, maxAncoredPosClampValue + elasticMaxOffset * elastPerc * elasticity);
				}
				else
				{
					rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, maxAncoredPosClampValue);
				}
			}
		}

		}
	}

	public void UpdateSwapViewTouchableValues()
	{
		// Needs at least one child; otherwise the bounds are left unchanged.
		if(childrenToSwap != null)
			if(childrenToSwap.Count > 0)
				switch (orientation)
				{
					case Orientation.Horizontal:
						// Example: content 1000 wide with children 250 wide gives -750; the max
						// bound keeps its inspector value.
						minAncoredPosClampValue = -rectTrans.rect.width + childrenToSwap[0].rect.width;
						elasticMaxOffset = childrenToSwap[0].rect.width;
						break;

					case Orientation.Vertical:
						maxAncoredPosClampValue = rectTrans.rect.height - childrenToSwap[0].rect.height;
						elasticMaxOffset = childrenToSwap[0].rect.height;
						break;
				}
	}

	public void UpdateSwapViewTouchableValuesOld()
	{
		switch (orientation)
		{
			case Orientation.Horizontal:
				// Derives the bound from an even split: 1000 wide with 4 children gives -1000/4·3
				// = -750.
				minAncoredPosClampValue = -rectTrans.rect.width/childrenToSwap.Count * (childrenToSwap.Count-1);
				elasticMaxOffset = childrenToSwap[0].rect.width;
				break;

			case Orientation.Vertical:
				maxAncoredPosClampValue = rectTrans.rect.height/childrenToSwap.Count * (childrenToSwap.Count-1);
				elasticMaxOffset = childrenToSwap[0].rect.height;
				break;
		}
	}

	protected void StopAllMoveAndDragCoroutines()
	{
		// Stops the tracked inertia coroutine plus the base class's move coroutines.
		if(dacelerateAndMoveToColosestCoroutine != null)
			StopCoroutine(dacelerateAndMoveToColosestCoroutine);

		StopAllMoveCoroutines();
	}
}
