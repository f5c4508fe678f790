/*
 * Input block kinds stored as single bits in a byte, so several kinds can be combined with bitwise
 * OR and tested with HasFlag.
 */
using UnityEngine;
using System;

namespace GALDARA.Jalvirio.Core
{
    [Flags]
    // ブロック状態をフラグとして使いやすいよう、フラグ式列挙になっているので、状態としてはbyteの0,1,2,4,8だけと思ってＯＫ
    public enum InputBlockType : byte
    {
        Pointer = 1 << 0,
        Drag = 1 << 1,
        Ui = 1 << 2,
        Model = 1 << 3
    }
}
