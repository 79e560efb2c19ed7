/*
 * Keeps its transform at the main plane's height and announces every move through four events.
 * When the plane status becomes Setted, it moves to the plane height, keeping x, z and rotation.
 * Both MoveEnvironment overloads raise EnvironmentWillMove before the change and the other three
 * events after it.
 */
using System;
using UnityEngine;


namespace LorlaRo
{
    public class EnvironmentSpace : MonoBehaviour
    {
        public event Action EnvironmentWillMove = delegate { };
        public event Action EnvironmentMoved = delegate { };
        public event Action EnvironmentMoving = delegate { };
        public event Action EnvironmentHasMoved = delegate { };

        void Awake()
        {
            MainPlaneManager.MainPlaneStatusChanging += OnMainPlaneStatusChanging;
        }

        void OnDestroy()
        {
            MainPlaneManager.MainPlaneStatusChanging -= OnMainPlaneStatusChanging;
        }

        private void OnMainPlaneStatusChanging(MainPlaneStatus selderexMainPlaneStatus)
        {
            if (selderexMainPlaneStatus == MainPlaneStatus.Setted)
            {
                // Only y changes. The one-argument overload passes setRot false, so the rotation
                // is kept.
                MoveEnvironment(new Vector3(transform.position.x, MainPlaneManager.main.Height, transform.position.z));
            }
        }


        public void MoveEnvironment(Vector3 pos)
        {
            MoveEnvironment(pos, Quaternion.identity, false);
        }

        /// <summary>
        /// EnvironmentMoving, EnvironmentMoved and EnvironmentHasMoved all fire after the transform
        /// has been updated, in that order.
        /// </summary>
        public void MoveEnvironment(Vector3 pos, Quaternion rotation, bool setRot = true)
        {
            EnvironmentWillMove();
            transform.position = pos;
            if (setRot)
            {
                transform.rotation = rotation;
            }
            EnvironmentMoving();
            EnvironmentMoved();
            EnvironmentHasMoved();
        }
    }
}
