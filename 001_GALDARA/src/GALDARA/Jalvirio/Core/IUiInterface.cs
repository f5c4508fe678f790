/*
 * UI open, close, show and hide calls, each taking an optional completion callback and returning a
 * bool.
 */
using System;

namespace GALDARA.Jalvirio.Core
{
    public interface IUiInterface
    {
        bool Open(Action onComplete = null);
        bool Close(Action onComplete = null);
        bool Show(Action onComplete = null);
        bool Hide(Action onComplete = null);
    }
}
