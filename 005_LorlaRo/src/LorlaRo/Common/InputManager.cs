using UnityEngine;
using UnityEngine.EventSystems;

namespace LorlaRo.Common
{
    /// <summary>
    /// The one door to the device input for TouchManager and AccelerometerManager. Touches come
    /// from the screen; with no touch, a held left mouse button counts as one touch at the mouse
    /// position. Subclasses (FakeInputManager) replace single answers.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// The last instance to wake.
        /// </summary>
        public static InputManager main;

        [SerializeField]
        protected Camera camera;

        protected void Awake()
        {
            main = this;
            if (camera == null)
            {
                camera = GetComponent<Camera>();
            }
        }

        protected bool UsesMouse
        {
            get { return Input.touchCount == 0 && Input.GetMouseButton(0); }
        }

        public virtual int GetTouchCount()
        {
            if (UsesMouse)
            {
                return 1;
            }
            return Input.touchCount;
        }

        public virtual Vector2 GetTouchPosition(int index)
        {
            if (UsesMouse)
            {
                return Input.mousePosition;
            }
            return Input.GetTouch(index).position;
        }

        public virtual TouchPhase GetTouchPhase(int index)
        {
            if (UsesMouse)
            {
                return TouchPhase.Moved;
            }
            return Input.GetTouch(index).phase;
        }

        /// <summary>
        /// Whether the finger (or the mouse) is over an object of the UI event system.
        /// </summary>
        public virtual bool IsPointerOverGameObject(int touchNum)
        {
            if (EventSystem.current == null)
            {
                return false;
            }
            if (UsesMouse)
            {
                return EventSystem.current.IsPointerOverGameObject();
            }
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(touchNum).fingerId);
        }

        /// <summary>
        /// True while two fingers move apart: their distance grew since the last frame.
        /// </summary>
        protected virtual bool GetTouchPinchOut()
        {
            if (Input.touchCount != 2)
            {
                return false;
            }
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            float distance = (touch0.position - touch1.position).magnitude;
            float lastDistance = ((touch0.position - touch0.deltaPosition) - (touch1.position - touch1.deltaPosition)).magnitude;
            return distance > lastDistance;
        }

        public virtual Vector3 GetAcelleration()
        {
            return Input.acceleration;
        }
    }
}
