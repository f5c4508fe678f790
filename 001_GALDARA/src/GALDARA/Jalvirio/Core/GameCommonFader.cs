/*
 * Fader whose mask fade types are the single-member MaskFaderType enum.
 */
using System;
using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    public class GameCommonFader : GameFaderBase
    {
        public enum MaskFaderType
        {
            Common,
        }

        public override Type MaskFadeTypeEnumType { get { return typeof(MaskFaderType); } }
    }
}
