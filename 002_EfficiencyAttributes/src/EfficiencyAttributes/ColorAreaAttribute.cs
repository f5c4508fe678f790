/*
 * Repeatable field decorator whose constructors take a color as a preset number, float channels,
 * integer channels or an RGBA hex string. Every constructor body is empty, so no color is kept.
 */
using System;

namespace EfficiencyAttributes
{
    [AttributeUsage(AttributeTargets.Field,Inherited = true,AllowMultiple = true)]
    public class ColorAreaAttribute:DecoratorAttribute
    { 
        public ColorAreaAttribute(int defaultColorNum)
        {

        }

        public ColorAreaAttribute(float r = 1f, float g = 1f, float b = 1f, float a = 1f)
        {

        }

        /// <summary>
        /// Integer channels default to 255, the top of the byte range.
        /// </summary>
        public ColorAreaAttribute(int r = 255, int g = 255, int b = 255, int a = 255)
        {

        }

        public ColorAreaAttribute(string htmlStringRGBA = "FFFFFFFF")
        {

        }
    }
}
