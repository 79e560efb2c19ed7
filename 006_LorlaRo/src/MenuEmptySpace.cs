/*
 * Drives a backdrop Image behind a sliding menu. While the menu moves, the image alpha follows the
 * menu's Progress scaled by maxAlpha, and clicking the backdrop slides the menu closed. A handler
 * subscribed to the menu's status event enables the button and raycasts only while the menu is
 * opening or open. Start runs that handler once with the current status, so the initial state
 * matches the menu.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MenuEmptySpace : ButtonListener
{
        [Header("References")]
        public SlidingMenuView menuView;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Button button;

        [Header("Alpha")]
        public float maxAlpha = 0.8f;

        private void OnValidate()
        {
            if (menuView == null)
            {
                // Searches from the parent downward, which covers sibling objects and their
                // children.
                menuView = transform.parent.GetComponentInChildren<SlidingMenuView>();
            }
            if (image == null)
            {
                image = GetComponentInParent<Image>();
            }
            if (button == null)
            {
                button = GetComponentInParent<Button>();
            }
        }

        void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the handler keeps reacting even
            // while this object is inactive.
            menuView.SlidingViewStatusChange += OnSlidingViewStatusChange;
        }

        private void OnDestroy()
        {
            menuView.SlidingViewStatusChange -= OnSlidingViewStatusChange;
        }

		void Start()
		{
            base.Start();
            OnSlidingViewStatusChange(menuView.Status);
		}

		void Update()
        {
            if (menuView.Status == SlidingViewStatus.Activating || menuView.Status == SlidingViewStatus.Deactivating || menuView.Status == SlidingViewStatus.Dragging)
            {
                Color color = image.color;
                // Abs keeps alpha non-negative if Progress goes below zero. With maxAlpha 0.8 and
                // Progress 0.5, alpha is 0.4.
                color.a = maxAlpha * Mathf.Abs(menuView.Progress);
                image.color = color;
            }
        }

        protected override void OnClickButton()
        {
            menuView.Deactivate(false);
        }

        private void OnSlidingViewStatusChange(SlidingViewStatus status)
        {
            // Dragging is grouped with closing, so the backdrop ignores clicks while the menu is
            // being dragged.
            if(status == SlidingViewStatus.Activating || status == SlidingViewStatus.Active)
            {
                button.enabled = true;
                image.raycastTarget = true;
            }
            else if (status == SlidingViewStatus.Deactivating || status == SlidingViewStatus.Dragging || status == SlidingViewStatus.Deactive)
            {
                button.enabled = false;
                image.raycastTarget = false;
            }
        }
}
