/*
 * Caches WaitForSeconds objects by whole milliseconds so coroutines can reuse one per duration.
 * Setup fills the static cache, Get needs Setup to have run, and new durations are added on first
 * request.
 */
namespace GALDARA.Jalvirio.Core
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class GameYielderManager : MonoBehaviour
	{
		public static bool IsValid
		{
			get
			{
				if (!GameGlobalManagerBase.IsValid()) return false;
				return GameGlobalManagerBase.I.Yielder;
			}
		}

		public static GameYielderManager I
		{
			get
			{
				if (!GameGlobalManagerBase.IsValid()) return null;
				return GameGlobalManagerBase.I.Yielder;
			}
		}

		public IEnumerator Setup()
		{
			if (waitYieldDic == null)
			{
				waitYieldDic = new Dictionary<uint, WaitForSeconds>(8){
					{ 0100, new WaitForSeconds(0.1f) },
					{ 0200, new WaitForSeconds(0.2f) },
					{ 0500, new WaitForSeconds(0.5f) },
					{ 1000, new WaitForSeconds(1.0f) },
				};
			}

			yield break;
		}

		static Dictionary<uint, WaitForSeconds> waitYieldDic;

		public static WaitForSeconds Get(float targetTime)
		{
			// An input of 0.25 gives key 250. Sub-millisecond parts are dropped, and a new wait
			// uses the truncated key rather than targetTime.
			var key = (uint)(targetTime * 1000);
			if (waitYieldDic.ContainsKey(key))
			{
				return waitYieldDic[key];
			}
			else
			{
				var w = new WaitForSeconds(key * 0.001f);
				waitYieldDic.Add(key, w);
				return w;
			}
		}
	}
}
