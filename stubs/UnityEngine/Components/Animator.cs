// Stand-in for UnityEngine.Animator and its controller, clips and state info: the current state finishes after its clip's length (0.5 s when unknown) in Time.time; nothing moves.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        private int state;
        private float start;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public static int StringToHash(string name)
        {
            // Hashes from this method differ from Unity's, so a hash saved from a Unity build
            // matches no state here.
            var h = 0;
            foreach (var c in name) h = h * 31 + c;
            return h;
        }

        private AnimationClip Clip(int hash) => m_Controller == null ? null : Array.Find(m_Controller.animationClips, c => StringToHash(c.name) == hash);
        private float Length(int hash) => Clip(hash)?.length ?? 0.5f;

        public bool HasState(int layerIndex, int stateID) => Clip(stateID) != null;

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            state = stateNameHash;
            start = Time.time - normalizedTime * Length(stateNameHash);
        }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            // The state switches at once and the transition duration is ignored, whereas Unity
            // blends over it.
            state = stateHashName;
            start = Time.time - fixedTimeOffset;
        }

        public void Rebind()
        {
            state = 0;
            start = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var length = Length(state);
            return new AnimatorStateInfo(state, (Time.time - start) / length, length);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[Clip(state) != null ? 1 : 0];

        /// <summary>
        /// Empty here: the parameter is not stored, unlike Unity.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; }
        public float normalizedTime { get; }
        public float length { get; }

        internal AnimatorStateInfo(int hash, float normalizedTime, float length)
        {
            shortNameHash = hash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    public struct AnimatorClipInfo
    {
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips { get => m_Clips; set => m_Clips = value; }
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length = 1f;
        [SerializeField] private AnimationEvent[] m_Events = new AnimationEvent[0];
        public float length { get => m_Length; set => m_Length = value; }
        public AnimationEvent[] events { get => m_Events; set => m_Events = value; }
    }

    [Serializable]
    public class AnimationEvent
    {
        public string functionName = "", stringParameter = "";
        public int intParameter;
    }
}
