/*
 * Helpers for uGUI Graphic components that change one color channel while keeping the other three,
 * and that enable or disable with a null guard. Color is a struct, so each setter reads a copy,
 * edits one field and assigns the whole value back; writing graphic.color.r directly won't
 * compile.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALDARA.Jalvirio.Core
{
    public static class GraphicExtensionsMethods
    {
        public static void SetColorR(this Graphic graphic, float r)
        {
            // For example, color (1,0.5,0,1) with SetColorR(0.2) gives (0.2,0.5,0,1).
            var newColor = graphic.color;
            newColor.r = r;
            graphic.color = newColor;
        }

        public static void SetColorG(this Graphic graphic, float g)
        {
            var newColor = graphic.color;
            newColor.g = g;
            graphic.color = newColor;
        }

        public static void SetColorB(this Graphic graphic, float b)
        {
            var newColor = graphic.color;
            newColor.b = b;
            graphic.color = newColor;
        }

        public static void SetColorA(this Graphic graphic, float a)
        {
            var newColor = graphic.color;
            newColor.a = a;
            graphic.color = newColor;
        }

        /// <summary>
        /// Unity's == treats a destroyed Graphic as null, so both null and destroyed components are
        /// ignored. enabled is written only when it differs.
        /// </summary>
        public static void SetEnableCheck(this Graphic self, bool flag)
        {
            if (self == null)
            {
                return;
            }

            if (self.enabled == flag)
            {
                return;
            }

            self.enabled = flag;
        }
    }
}
