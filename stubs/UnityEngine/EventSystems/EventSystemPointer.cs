// Stand-in for the engine's EventSystem.IsPointerOverGameObject: whether the UI raycast at the
// pointer's position (the touch with that finger id, otherwise the mouse) hits a UI object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem
    {
        /// <summary>The mouse pointer.</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 position = Input.mousePosition;
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == pointerId)
                {
                    position = touch.position;
                }
            }
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = position }, results);
            return results.Count > 0;
        }
    }
}
