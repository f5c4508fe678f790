using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GALDARA.Jalvirio.Core;
using System;

namespace GALDARA.Jalvirio.Core
{
    public class UiEventNotificationCenter : IDisposable
    {
        /// <summary>
        /// Event names sent from the core data classes.
        /// </summary>
        public static class EventName
        {
            /// <summary>
            /// Keys are matched as exact strings, so listeners and dispatchers must use the same
            /// constant.
            /// </summary>
            public const string CharaHpChangedEvent = "CharaHpChangedEvent";
        }

        public delegate void OnNotification(UiEventNotification notification);
        private Dictionary<string, OnNotification> eventListenerDic;
        private static UiEventNotificationCenter instance;

        public static void Create()
        {
            // Create always replaces the current instance, and any listeners or waits held by the
            // old one go with it.
            instance = new UiEventNotificationCenter();
        }

        public static UiEventNotificationCenter I
        {
            get
            {
                if (instance == null)
                {
                    Create();
                }
                return instance;
            }
        }
        public static bool IsValid => (instance != null);

        // EventKeyを鍵にActionを紐付けておく辞書
        // WaitUntilEventDispatchで使う
        // addEventListenerでもできるけどone shotで、dispatch毎にlistener登録するのは嫌だったのでこれを使うようにしました
        private Dictionary<string, List<Action>> waitEventDispatchDic = new Dictionary<string, List<Action>>(8);

        private UiEventNotificationCenter()
        {
            if (eventListenerDic == null)
            {
                eventListenerDic = new Dictionary<string, OnNotification>(20);
                return;
            }
            eventListenerDic.Clear();
        }

        // まとめて通知が飛んできたときにどこに流れるかの案内人の配置
        public void AddEventListener(string eventKey, OnNotification eventListener)
        {
            // The value for a key is a multicast chain. Different listeners pile up under the same
            // key, while registering the same method a second time removes it and adds it back, so
            // it stays in the chain only once.
            if (!eventListenerDic.ContainsKey(eventKey))
            {
                eventListenerDic.Add(eventKey, eventListener);
            }
            else
            {
                // 同じイベントキーで登録できる案内人は高々一人だから、すでにこの値が存在している場合は、重複しないようRemoveしてからAdd
                eventListenerDic[eventKey] -= eventListener;
                eventListenerDic[eventKey] += eventListener;
            }
        }

        public void RemoveEventListener(string eventKey, OnNotification eventListener)
        {
            if (eventListenerDic.ContainsKey(eventKey))
            {
                // Removing the last delegate leaves the key mapped to null rather than deleting
                // the key, and both Dispatch paths skip a null entry.
                eventListenerDic[eventKey] -= eventListener;
            }
        }

        public void RemoveAllEventListener()
        {
            eventListenerDic.Clear();
        }

        // notificatinを全てのlistenerに送る
        public void Dispatch(UiEventNotification notification)
        {
            // Every listener under every key receives the same notification object, whatever key
            // it was registered under.
            foreach (var v in eventListenerDic.Values)
            {
                v?.Invoke(notification);
            }
        }

        // 特定のlistenerだけにnotificationを送る
        public void Dispatch(string eventKey, UiEventNotification notification)
        {
            if (eventListenerDic.ContainsKey(eventKey) && eventListenerDic[eventKey] != null)
            {
                eventListenerDic[eventKey](notification);
            }
        }

        // continuationでつながれた別コードがあり、listenerを使わずAddEventListenerできなかったり、listenerを使うとややこしくなるときに、
        // 上のwaitのトリガを引くためにこのメソッドを使う。パターンとして、WaitUntilEventDispatch(eventKey)をまず登録して、Dispach(eventKey)するパターン。
        public void Dispatch(string eventKey, object[] args = null, Action[] actionArray = null, Action<object>[] actionWithParamArray = null)
        {
            // Listeners run before the waits are released, and the key's wait list is removed
            // afterwards. For example, two coroutines waiting on "X" are both released by one
            // Dispatch("X"), and a second Dispatch("X") finds no waits.
            Dispatch(eventKey, new UiEventNotification(args, actionArray, actionWithParamArray));
            if (waitEventDispatchDic.ContainsKey(eventKey))
            {
                foreach (var action in waitEventDispatchDic[eventKey])
                {
                    action?.InvokeIfNotNull();
                }
                waitEventDispatchDic.Remove(eventKey);
            }
        }
        /// <summary>
        /// Loose arguments, e.g. Dispatch(key, damage, type, target), are sent as the args array.
        /// </summary>
        public void Dispatch(string eventKey, params object[] args) => Dispatch(eventKey, args, actionWithParamArray: null);

        /// <summary>
        /// Lambdas passed after the args array are sent as the action array.
        /// </summary>
        public void Dispatch(string eventKey, object[] args, params Action[] actionArray) => Dispatch(eventKey, args, actionArray, actionWithParamArray: null);

        public void Dispose()
        {
            // Waits registered through WaitUntilEventDispatch are not fired here; only the
            // listener dictionary is cleared.
            RemoveAllEventListener();
            instance = null;
        }

        public IEnumerator WaitUntilEventDispatch(string eventKey)
        {
            // The wait is registered when the coroutine first runs, not when the IEnumerator is
            // created. A dispatch of the key before that point does not count, so the coroutine
            // must start before the dispatch can happen.
            bool isEventDispatched = false;
            if (waitEventDispatchDic.ContainsKey(eventKey))
            {
                waitEventDispatchDic[eventKey].Add(() => isEventDispatched = true);
            }
            else
            {
                waitEventDispatchDic.Add(eventKey, new List<Action> { () => isEventDispatched = true });
            }
            yield return new WaitUntil(() => isEventDispatched);
        }

    }
    /// <summary>
    /// The payload handed to listeners: loose arguments plus optional callbacks, with or without a
    /// parameter. Any of the three arrays may be null, because the Dispatch overloads pass null
    /// when nothing is given.
    /// </summary>
    public class UiEventNotification
    {
        public object[] args;
        public Action[] actionArray;
        public Action<object>[] actionWithParamArray;

        public UiEventNotification(object[] args = null, Action[] actionArray = null, Action<object>[] actionWithParamArray = null)
        {
            this.args = args;
            this.actionArray = actionArray;
            this.actionWithParamArray = actionWithParamArray;
        }
    }
}
