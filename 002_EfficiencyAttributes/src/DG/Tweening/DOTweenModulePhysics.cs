using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Methods that extend Rigidbody and allow to create and control tweens directly from rigidbodies
    /// </summary>
    public static class DOTweenModulePhysics
    {
        #region Tweeners
        #region RigidBody

        /// <summary>Tweens a Rigidbody's position to the given value. 
        /// Also stores the Rigidbody as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false)
        {
            // MovePosition moves the body through the physics step instead of setting the position
            // directly; reading uses the current position, so the tween starts wherever the body
            // is.
            return DOTween.To(() => target.position, target.MovePosition, endValue, duration)
                          .SetTarget(target).SetOptions(snapping);
        }

        /// <summary>Tweens a Rigidbody's X position to the given value. 
        /// Also stores the Rigidbody as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOMoveX(this Rigidbody target, float endValue, float duration, bool snapping = false)
        {
            // The getter returns the last value the setter wrote, not the live position, so tween
            // progress is not pulled off course by physics moving the body.
            Vector3 targetPosition = target.position;
            Vector3 startPosition = target.position;
            // The end vector only sets X; the X axis constraint makes DOTween tween only that
            // component.
            return DOTween.To(()=> targetPosition, (Vector3 x) => {
                // Each step records where the body is before moving it; OnUpdate then reads this
                // to hold the other axes.
                startPosition = target.position;
                targetPosition = x;
                target.MovePosition(x);
            }, new Vector3(endValue, 0, 0), duration)
                .OnUpdate(()=>target.position = new Vector3(target.position.x, startPosition.y, startPosition.z))
                .SetTarget(target).SetOptions(AxisConstraint.X, snapping);
        }

        /// <summary>Tweens a Rigidbody's Y position to the given value. 
        /// Also stores the Rigidbody as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOMoveY(this Rigidbody target, float endValue, float duration, bool snapping = false)
        {
            // Same pattern as DOMoveX with the axes swapped: only Y is tweened and X and Z are
            // held by OnUpdate.
            Vector3 targetPosition = target.position;
            Vector3 startPosition = target.position;
            return DOTween.To(() => targetPosition, (Vector3 x) =>
            {
                // Captured before MovePosition so OnUpdate can restore X and Z from the pre-move
                // position.
                startPosition = target.position;
                targetPosition = x;
                target.MovePosition(x);
            }, new Vector3(0, endValue, 0), duration)
                .OnUpdate(() => target.position = new Vector3(startPosition.x, target.position.y, startPosition.z))
                .SetTarget(target).SetOptions(AxisConstraint.Y, snapping);
        }

        /// <summary>Tweens a Rigidbody's Z position to the given value. 
        /// Also stores the Rigidbody as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOMoveZ(this Rigidbody target, float endValue, float duration, bool snapping = false)
        {
            // Same pattern for Z: X and Y come from the position captured before each move.
            Vector3 targetPosition = target.position;
            Vector3 startPosition = target.position;
            return DOTween.To(() => targetPosition, (Vector3 x) =>
            {
                // Holds X and Y at their pre-move values; only Z follows the tween.
                startPosition = target.position;
                targetPosition = x;
                target.MovePosition(x);
            }, new Vector3(0, 0, endValue), duration)
                .OnUpdate(() => target.position = new Vector3(startPosition.x, startPosition.y, target.position.z))
                .SetTarget(target).SetOptions(AxisConstraint.Z, snapping);
        }

        /// <summary>Tweens a Rigidbody's rotation to the given value. 
        /// Also stores the rigidbody as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach (to create a quaternion from rotation, like transform.rotation does: Quaternion.Euler(theVector)</param>
        /// <param name="duration">The duration of the tween</param>
        public static Tweener DORotate(this Rigidbody target, Vector3 endValue, float duration)
        {
            // Tweens the quaternion itself, so rotation takes the shortest path to the Euler end
            // value and is not snapped to whole degrees.
            return DOTween.To(() => target.rotation, target.MoveRotation, endValue, duration)
                          .SetTarget(target);
        }

        /// <summary>Tweens a Rigidbody's rotation to the given value. 
        /// Also stores the rigidbody as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach</param>
        /// <param name="duration">The duration of the tween</param>
        public static Tweener DORotateQuaternion(this Rigidbody target, Quaternion endValue, float duration)
        {
            // The start value is the current quaternion but the end is passed as Euler angles, so
            // the two ends are in different forms.
            return DOTween.To(() => target.rotation, target.MoveRotation, endValue.eulerAngles, duration).SetTarget(target);
        }
        #endregion 
        #endregion
    }
}
