/*
 * Method-only Unity PropertyAttribute in the global namespace; the enum type is not stored.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
    public class EnumButtonAttribute : UnityEngine.PropertyAttribute
    {
        public EnumButtonAttribute(Type targetEnum)
        {

        }
    }
