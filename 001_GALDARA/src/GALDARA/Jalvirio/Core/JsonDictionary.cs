/*
 * Lets JsonUtility store a Dictionary by copying its entries into a serializable KeyValuePair
 * array just before serialization and rebuilding the dictionary from that array right after
 * deserialization. Between those callbacks only m_dictionary holds the data.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace GALDARA.Jalvirio.Core {

	[System.Serializable]
	public class JsonDictionary<TKey, TValue> : ISerializationCallbackReceiver
	{
		[System.Serializable]
		private struct KeyValuePair
		{
			[UsedImplicitly]
			[SerializeField]
			private TKey key;
			
			[UsedImplicitly]
			[SerializeField]
			private TValue value;

			public TKey Key
			{
				get { return this.key; }
			}

			public TValue Value
			{
				get { return this.value; }
			}
			
			public KeyValuePair(TKey key, TValue value)
			{
				this.key = key;
				this.value = value;
			}
		}

		[SerializeField]
		[UsedImplicitly]
		private KeyValuePair[] dictionary;

		private Dictionary<TKey, TValue> m_dictionary;
		public Dictionary<TKey, TValue> Dictionary
		{
			get { return m_dictionary; }
		}
		
		public JsonDictionary(Dictionary<TKey, TValue> dictionary)
		{
			m_dictionary = dictionary;
		}
		
		void ISerializationCallbackReceiver.OnBeforeSerialize()
		{
			// Requires a non-null m_dictionary. The array is a snapshot, so later edits need
			// another serialization.
			dictionary = m_dictionary.Select(x => new KeyValuePair(x.Key, x.Value)).ToArray();
		}

		void ISerializationCallbackReceiver.OnAfterDeserialize()
		{
			// ToDictionary throws on duplicate keys. The array is dropped once the dictionary is
			// rebuilt.
			m_dictionary = dictionary.ToDictionary(x => x.Key, x => x.Value);
			dictionary = null;
		}
	}
}
