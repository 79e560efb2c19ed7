using System.Linq;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Class extending <see cref="Quaternion"/>
    /// </summary>
    public static class Quaternions
    {
        #region Local rotation offset

        /// <summary> 
        /// Returns the local rotation offset between the parameter rotation and this rotation 
        /// </summary>
        /// <param name="rotation">Non Deformed object that must rotate to the <see cref="newRotation"/></param>
        /// <param name="newRotation">Non Deformed Rotation to aim for</param>
        public static Quaternion GetLocalRotationOffsetTo
        (
            this Quaternion rotation,
            Quaternion newRotation
        )
        {
            // The inverse sits on the left, so the offset is expressed in the frame of rotation:
            // rotation * result == newRotation.
            return Quaternion.Inverse(rotation) * newRotation;
        }

        /// <summary> 
        /// Returns the local rotation offset need from the argument rotation in reference to this rotation 
        /// </summary>
        /// <param name="rotation">Non Deformed object that has rotate from the <see cref="lastRotation"/></param>
        /// <param name="lastRotation">Non Deformed Rotation to aim for</param>
        public static Quaternion GetLocalRotationOffsetFrom
        (
            this Quaternion rotation,
            Quaternion lastRotation
        )
        {
            // Local offset seen from lastRotation: lastRotation * result == rotation.
            return Quaternion.Inverse(lastRotation) * rotation;
        }

        /// <summary> 
        /// Returns the local rotation offset between the parameters rotations 
        /// </summary>
        /// <param name="rotation0">Non Deformed object that must rotate to the rotation1</param>
        /// <param name="rotation1">Non Deformed Rotation to aim for</param>
        public static Quaternion LocalRotationOffset
        (
            Quaternion rotation0,
            Quaternion rotation1
        )
        {
            // Same rule with rotation0 as the start: rotation0 * result == rotation1.
            return Quaternion.Inverse(rotation0) * rotation1;
        }
        #endregion

        #region Global rotation offset

        /// <summary> 
        /// Returns the global rotation offset between the argument rotation and this rotation 
        /// </summary>
        /// <param name="rotation">Non Deformed object that must rotate to the newRotation</param>
        /// <param name="newRotation">Non Deformed Rotation to aim for</param>
        public static Quaternion GetGlobalRotationOffsetTo
        (
            this Quaternion rotation,
            Quaternion newRotation
        )
        {
            // The inverse sits on the right, so the offset is in world space: result * rotation ==
            // newRotation.
            return newRotation * Quaternion.Inverse(rotation);
        }

        /// <summary> 
        /// Returns the global rotation offset need from the argument rotation in reference to this rotation 
        /// </summary>
        /// <param name="rotation">Non Deformed object that has rotate from the <see cref="lastRotation"/></param>
        /// <param name="lastRotation">Non Deformed Rotation to aim for</param>
        public static Quaternion GetGlobalRotationOffsetFrom
        (
            this Quaternion rotation,
            Quaternion lastRotation
        )
        {
            // World-space offset: result * lastRotation == rotation.
            return rotation * Quaternion.Inverse(lastRotation);
        }

        /// <summary> 
        /// Returns the global rotation offset between the parameters rotations 
        /// </summary>
        /// <param name="rotation0">Non Deformed object that must rotate to the <see cref="rotation1"/></param>
        /// <param name="rotation1">Non Deformed Rotation to aim for</param>
        public static Quaternion GlobalRotationOffset
        (
            Quaternion rotation0,
            Quaternion rotation1
        )
        {
            // World-space offset: result * rotation0 == rotation1.
            return rotation1 * Quaternion.Inverse(rotation0);
        }
        #endregion

        #region From Local to Global rotation

        /// <summary>
        /// Return the global rotation produced by applying the local <see cref="rotation"/> inside the <see cref="rotationSpace"/>
        /// </summary>
        /// <param name="rotationSpace">Reference rotation considered as new unit</param>
        /// <param name="rotation">local rotation to apply</param>
        public static Quaternion GetGlobalFromLocalRotation
        (
            this Quaternion rotationSpace,
            Quaternion rotation
        )
        {
            // Conjugation re-expresses rotation about axes turned by rotationSpace. With an
            // identity space the result is rotation unchanged.
            return rotationSpace * rotation * Quaternion.Inverse(rotationSpace);
        }

        /// <summary>
        /// Return the local rotation inside the <see cref="rotationSpace"/> to apply to equal the <see cref="rotation"/>
        /// </summary>
        /// <param name="rotationSpace">Reference rotation considered as new unit</param>
        /// <param name="rotation">global rotation to equal with the local rotation</param>
        public static Quaternion GetLocalFromGlobalRotation
        (
            this Quaternion rotationSpace,
            Quaternion rotation
        )
        {
            // The result equals Inverse(rotationSpace) * rotation * rotationSpace, which is the
            // reverse conjugation of GetGlobalFromLocalRotation.
            Quaternion a = rotation * rotationSpace;
            return Quaternion.Inverse(rotationSpace) * a;
        }
        #endregion

        #region Adding Quaternion

        /// <summary> 
        /// Returns the local rotation offset between the parameter rotation and this rotation 
        /// </summary>
        /// <param name="rotation">Non deformed object that rotates to the <see cref="newRotation"/></param>
        /// <param name="localRot">Non deformed local rotation to add to the <see cref="rotation"/></param>
        public static Quaternion AddLocalRotationAndRetrieve
        (
            this Quaternion rotation,
            Quaternion localRot
        )
        {
            // Multiplying on the right applies localRot about the already rotated axes.
            return rotation * localRot;
        }

        /// <summary> 
        /// Returns the local rotation offset between the parameter rotation and this rotation 
        /// </summary>
        /// <param name="rotation">Non deformed object that rotate to the <see cref="newRotation"/></param>
        /// <param name="globalRot">Non deformed Rotation to aim for</param>
        public static Quaternion AddGlobalRotationAndRetrieve
        (
            this Quaternion rotation,
            Quaternion globalRot
        )
        {
            // Multiplying on the left applies globalRot about the world axes.
            return globalRot * rotation;
        }

        /// <summary> 
        /// Returns the local rotation offset between the parameters rotations 
        /// </summary>
        /// <param name="rotation0">local rotation1 to add to <see cref="rotation0"/></param>
        /// <param name="rotation1">local rotation applied after <see cref="rotation0"/></param>
        public static Quaternion LocalAddition
        (
            Quaternion rotation0,
            Quaternion rotation1
        )
        {
            // Order matters because quaternion products do not commute; rotation1 is applied in
            // the frame left by rotation0.
            return rotation0 * rotation1;
        }

        /// <summary> 
        /// Returns the global rotation offset between the parameters rotations 
        /// </summary>
        /// <param name="rotation0">global rotation0 to apply with <see cref="rotation1"/></param>
        /// <param name="rotation1">global rotation1 to apply with <see cref="rotation0"/></param>
        public static Quaternion GlobalAddition
        (
            Quaternion rotation0,
            Quaternion rotation1
        )
        {
            // This is the reverse product of LocalAddition, so rotation1 acts about world axes
            // after rotation0.
            return rotation1 * rotation0;
        }
        #endregion

        #region Rotated Vector

        /// <summary> 
        /// Rotates a direction or a location that is reference to a local Quaternion into a direction or a location in reference to the global world.
        /// </summary>
        /// <param name="rot">local reference Quaternion to apply</param>
        /// <param name="dir">direction or localPosition in reference to the new local reperence</param>
        public static Vector3 GetLocalFromGlobalDirection
        (
            this Quaternion rotation,
            Vector3 dir
        )
        {
            // The inverse maps a world direction into the local frame of rotation; the vector
            // length is unchanged.
            return Quaternion.Inverse(rotation) * dir;
        }

        /// <summary> 
        /// Rotates a direction or a location that is reference to the global world into a direction or a location in reference to a <see cref="rot"/>
        /// </summary>
        /// <param name="rot">local reference Quaternion to apply</param>
        /// <param name="dir">direction or location in reference to the global reference</param>
        public static Vector3 GetGlobalFromLocalDirection
        (
            this Quaternion rotation,
            Vector3 dir
        )
        {
            return rotation * dir;
        }

        #endregion

        #region Pointing Vector
        /// <summary>
        /// Shortest-arc rotation that turns localPointerVector onto dirToPointTo, with the roll
        /// around the target left free. The cross product is zero when the vectors are parallel or
        /// opposite, so the axis is undefined there.
        /// </summary>
        public static Quaternion PointVector(Vector3 localPointerVector, Vector3 dirToPointTo)
        {
            float angle = Vector3.Angle(localPointerVector, dirToPointTo);
            Vector3 axisAround = Vector3.Cross(localPointerVector, dirToPointTo);

            return Quaternion.AngleAxis(angle, axisAround);
        }

        /// <summary>
        /// Returns the rotation that must be applied to this <c>quaternion</c> for the pointer vector of the local quaternion to point towards the direction <paramref name="dirToPointTo"/> in reference to the local rotation of the second vector.
        /// </summary>
        public static Quaternion PointVector(Vector3 localPointerVector, Vector3 dirToPointTo, Vector3 upLocalPointerVector) 
            => PointVectorComputation(localPointerVector, dirToPointTo, upLocalPointerVector, Vector3.up);

        /// <summary>
        /// Returns the rotation that must be applied to this <c>quaternion</c> for the pointer vector of the local quaternion to point towards the direction <paramref name="dirToPointTo"/> in reference to the local rotation of the second vector.
        /// </summary>
        public static Quaternion PointVector(Vector3 localPointerVector, Vector3 dirToPointTo, Vector3 rectLocalPointerVector, Vector3 rectDirToPointTo) 
            => PointVectorComputation(localPointerVector, dirToPointTo, rectLocalPointerVector, rectDirToPointTo);

        /// <summary>
        /// Works in two steps. First it turns the pointer onto the target. Then it rolls about the
        /// target so the rotated reference vector lines up with the part of rectDirToPointTo
        /// perpendicular to the target.
        /// </summary>
        private static Quaternion PointVectorComputation(Vector3 localPointerVector, Vector3 dirToPointTo, Vector3 rectLocalPointerVector, Vector3 rectDirToPointTo)
        {
            // Apply the z Rotation
            float angle = Vector3.Angle(localPointerVector, dirToPointTo);
            Vector3 axisAround = Vector3.Cross(localPointerVector, dirToPointTo);

            Quaternion zRot = Quaternion.AngleAxis(angle, axisAround);

            Vector3 rotLocP = zRot * rectLocalPointerVector;
            // Both reference vectors are projected onto the plane perpendicular to dirToPointTo,
            // so the second angle is a pure roll about the target.
            Vector3 projRotLoc = Vector3.ProjectOnPlane(rotLocP, dirToPointTo).normalized;
            Vector3 projDirToPointTo = Vector3.ProjectOnPlane(rectDirToPointTo, dirToPointTo).normalized;

            // Apply the x and y Rotations
            float angle2 = Vector3.Angle(projRotLoc, projDirToPointTo);
            Vector3 axisAround2 = Vector3.Cross(projRotLoc, projDirToPointTo);

            Quaternion xyRot = Quaternion.AngleAxis(angle2, axisAround2);

            // Make the xyRot local to the zRot and apply rotations
            Quaternion localXYRot = GetLocalFromGlobalRotation(zRot, xyRot);

            return zRot * localXYRot;
        }
        #endregion

        #region ExtensionMethods

        /// <summary>
        /// Approximate average. Each quaternion contributes a Slerp from identity by 1/count, and
        /// the pieces are multiplied together. Null or empty input gives identity, and a single
        /// element is returned as is. With two elements, each is taken halfway.
        /// </summary>
        public static Quaternion Average(this Quaternion[] quaternions)
        {
            if ((quaternions == null) || (quaternions.Length < 1))
            {
                return Quaternion.identity;
            }
            else if (quaternions.Length < 2)
            {
                return quaternions[0];
            }

            int count = quaternions.Length;
            float weight = 1.0f / count;
            Quaternion average = Quaternion.identity;
            for (int index = 0; index < count; index++)
            {
                // The result depends on array order because products do not commute, and it stays
                // close to a true mean only when the rotations are near each other.
                average *= Quaternion.Slerp(Quaternion.identity, quaternions[index], weight);
            }
            return average;
        }


        #endregion
    }
}
