/*
 * InputManager subclass that always reports the touch position as the center of the screen of the
 * camera it inherits. It never reports pinch-out or a pointer over a UI object, and it passes the
 * touch count through to the base.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LorlaRo.Common
{
    public class FakeInputManager : InputManager
    {
        public EventSystem eventSystem;


        public override Vector2 GetTouchPosition(int index)
        {
            return camera.ViewportToScreenPoint(new Vector2(0.5f, 0.5f));
        }

        public override int GetTouchCount()
        {
            return base.GetTouchCount();
        }

        protected override bool GetTouchPinchOut()
        {
            return false;
        }

        public override bool IsPointerOverGameObject(int touchNum)
        {
            return false;
        }

        public void UIMouseProcess()
        {
        }
    }
}
