using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    ///  Derived 可直接實體化
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        /// <summary>
        /// Null until some instance's Awake has run; IsValid is the check for that.
        /// </summary>
        public static T I { get; private set; }

        private void Awake()
        {
            if (I == null)
            {
                // The cast relies on T being the deriving class itself; a class declaring a
                // different T would store null here.
                I = this as T;
                OnInit();
            }
            else
            {
                Debug.LogWarningFormat("[Singleton - {0}] There is already exists instance ", (typeof(T)).ToString());
            }
        }

        protected virtual void OnInit()
        {
        }

        public static bool IsValid()
        {
            return I != null;
        }

        private void OnDestroy()
        {
            // A duplicate left alive by Awake neither releases nor clears the live instance.
            if (I != this)
            {
                return;
            }

            OnRelease();
            I = null;
        }

        protected virtual void OnRelease()
        {
        }
    }
}
