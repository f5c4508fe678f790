/*
 * Unity helpers for GameObject activation with a guard, callbacks delayed through coroutines, and
 * prefab instantiation that keeps the prefab's name and can parent or deactivate the copy. The
 * delay helpers start a coroutine on the given MonoBehaviour. A pending callback is therefore
 * dropped if that behaviour's GameObject is deactivated or destroyed first. The component helpers
 * build on InstantiateGameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GALDARA.Jalvirio.Core
{
    public static class GameObjectExtensionMethods
    {
        /// <summary>
        /// A null GameObject is ignored, and SetActive is skipped when activeSelf already matches.
        /// activeSelf ignores parents, so an object under an inactive parent still counts as active
        /// here.
        /// </summary>
        public static void SetActiveCheck(this GameObject targetGo, bool targetValue)
        {
            if (targetGo == null)
            {
                return;
            }

            if (targetGo.activeSelf == targetValue)
            {
                return;
            }

            targetGo.SetActive(targetValue);
        }

        public static void CallWaitForOneFrame(this MonoBehaviour mono, Action act)
        {
            mono.StartCoroutine(DoCallWaitForOneFrame(act));
        }

        public static void CallWaitForSeconds(this MonoBehaviour mono, float seconds, Action act)
        {
            mono.StartCoroutine(DoCallWaitForSeconds(seconds, act));
        }

        public static void CallWaitForUntil(this MonoBehaviour mono, WaitUntil waitUntil, Action act)
        {
            mono.StartCoroutine(DoCallWaitForUntil(waitUntil, act));
        }

        private static IEnumerator DoCallWaitForOneFrame(Action act)
        {
            // yield return null resumes on the next frame, so act runs one frame after the call.
            yield return null;
            act();
        }

        private static IEnumerator DoCallWaitForSeconds(float seconds, Action act)
        {
            // WaitForSeconds runs on scaled time, so a Time.timeScale of 0 holds the callback back
            // indefinitely.
            yield return new WaitForSeconds(seconds);
            act();
        }

        private static IEnumerator DoCallWaitForUntil(WaitUntil until, Action act)
        {
            yield return until;
            act();
        }

        public static GameObject InstantiateGameObject(this GameObject prefab, Transform parent = null,
            bool active = true)
        {
            // Instantiate copies the prefab's active state. An inactive prefab therefore gives an
            // inactive copy even with active true; the flag can only deactivate.
            var newGo = UnityEngine.Object.Instantiate(prefab);

            if (parent != null)
            {
                // worldPositionStays false keeps the prefab's local position, rotation and scale
                // under the new parent.
                newGo.transform.SetParent(parent, false);
            }

            // Unity appends "(Clone)" to copies; this restores the prefab's exact name.
            newGo.name = prefab.name;

            if (!active)
            {
                // An active copy has already run Awake and OnEnable inside Instantiate before it
                // is deactivated here.
                newGo.SetActiveCheck(false);
            }

            return newGo;
        }

        public static T InstantiateGetComponent<T>(this GameObject prefab, Transform parent = null,
            bool active = true) where T : Component
        {
            // If the copy has no T, GetComponent returns null, but the copy still exists in the
            // scene.
            return prefab.InstantiateGameObject(parent, active).GetComponent<T>();
        }

        /// <summary>
        /// Lacking this, it is called as an ordinary static method. AddComponent adds a new T even
        /// if the prefab already has one.
        /// </summary>
        public static T InstantiateAddComponent<T>(GameObject prefab, Transform parent = null, bool active = true)
            where T : Component
        {
            return prefab.InstantiateGameObject(parent, active).AddComponent<T>();
        }
    }
}
