// Stand-in for UnityEngine.Audio's AudioMixer, group and snapshot: mixer data loaded as JSON (group paths, snapshot names, exposed parameters); nothing is mixed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [Serializable]
        public class Parameter
        {
            public string name;
            public float value;
        }

        [SerializeField] private string[] groups = new string[0];
        [SerializeField] private string[] snapshots = new string[0];
        [SerializeField] private List<Parameter> parameters = new List<Parameter>();
        private readonly Dictionary<string, Object> made = new Dictionary<string, Object>();

        private T Get<T>(string path) where T : Object, new()
        {
            var key = typeof(T).Name + ":" + path;
            if (!made.TryGetValue(key, out var o)) made[key] = o = new T { name = path.Substring(path.LastIndexOf('/') + 1) };
            return (T)o;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            Array.ConvertAll(Array.FindAll(groups, g => g == subPath || g.StartsWith(subPath + "/")), Get<AudioMixerGroup>);

        public AudioMixerSnapshot FindSnapshot(string name) => Array.IndexOf(snapshots, name) < 0 ? null : Get<AudioMixerSnapshot>(name);

        public bool SetFloat(string name, float value)
        {
            var p = parameters.Find(x => x.name == name);
            if (p != null) p.value = value;
            return p != null;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's mixer blends toward the weighted snapshots over
        /// timeToReach seconds.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
    }
}
