/*
 * Adds small extension methods: a null-or-empty string check, a projection of a Vector3 onto the
 * x–z plane, and Transform helpers. The Transform helpers set or add single components of world or
 * local position, Euler angles and local scale. Each Transform helper reads the property into a
 * local copy, changes the components and assigns the whole value back. GetRelativePath builds a
 * slash-separated name path up the hierarchy.
 */
using System;
using Random = System.Random;
using Object = UnityEngine.Object;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using System.Linq.Expressions;

namespace GALDARA.Jalvirio.Core
{
   /// <summary>
   /// Being an extension method, it can be called on a null string reference and then returns true.
   /// </summary>
   public static class StringExtensionMethods
   {
      public static bool IsEmptyOrNull(this string targetStr)
      {
         return string.IsNullOrEmpty(targetStr);
      }
   }

   public static class VectorExtensions
   {
      /// <summary>
      /// Drops y and maps z into the result's y; for example, (1, 5, 3) becomes (1, 3).
      /// </summary>
      public static Vector2 ToPlane(this Vector3 target)
      {
         return new Vector2(target.x, target.z);
      }
   }

   /// <summary>
   /// Transform properties return struct copies, and setting a field on that copy is a compile
   /// error. So each helper copies the value, edits it and writes it back.
   /// </summary>
   public static class TransformExtensions
   {
      /// <summary>
      /// 设置坐标
      /// </summary>
      /// <param name="t"></param>
      /// <param name="pos"></param>
      public static void SetPosition(this Transform t, Vector3 pos)
      {
         // Copies all three components, so the result is the same as assigning pos to position.
         var position = t.position;
         position.x = pos.x;
         position.y = pos.y;
         position.z = pos.z;
         t.position = position;
      }

      public static void SetPositionX(this Transform t, float x)
      {
         var position = t.position;
         position.x = x;
         t.position = position;
      }

      public static void SetPositionY(this Transform t, float y)
      {
         var position = t.position;
         position.y = y;
         t.position = position;
      }

      public static void SetPositionZ(this Transform t, float z)
      {
         var position = t.position;
         position.z = z;
         t.position = position;
      }

      /// <summary>
      /// The Add helpers offset in world space; for example, AddPositionY(2) on y 3 gives y 5.
      /// </summary>
      public static void AddPositionX(this Transform t, float x)
      {
         var position = t.position;
         position.x += x;
         t.position = position;
      }

      public static void AddPositionY(this Transform t, float y)
      {
         var position = t.position;
         position.y += y;
         t.position = position;
      }

      public static void AddPositionZ(this Transform t, float z)
      {
         var position = t.position;
         position.z += z;
         t.position = position;
      }

      /// <summary>
      /// Local variants work relative to the parent, unlike the world-space versions above.
      /// </summary>
      public static void SetLocalPosition(this Transform t, Vector3 pos)
      {
         var localPosition = t.localPosition;
         localPosition.x = pos.x;
         localPosition.y = pos.y;
         localPosition.z = pos.z;
         t.localPosition = localPosition;
      }

      public static void SetLocalPosition(this Transform t, float x, float y, float z)
      {
         var localPosition = t.localPosition;
         localPosition.x = x;
         localPosition.y = y;
         localPosition.z = z;
         t.localPosition = localPosition;
      }

      public static void SetLocalPositionX(this Transform t, float x)
      {
         var localPosition = t.localPosition;
         localPosition.x = x;
         t.localPosition = localPosition;
      }

      public static void SetLocalPositionY(this Transform t, float y)
      {
         var localPosition = t.localPosition;
         localPosition.y = y;
         t.localPosition = localPosition;
      }

      public static void SetLocalPositionZ(this Transform t, float z)
      {
         var localPosition = t.localPosition;
         localPosition.z = z;
         t.localPosition = localPosition;
      }

      public static void AddLocalPositionX(this Transform t, float x)
      {
         var localPosition = t.localPosition;
         localPosition.x += x;
         t.localPosition = localPosition;
      }

      public static void AddLocalPositionY(this Transform t, float y)
      {
         var localPosition = t.localPosition;
         localPosition.y += y;
         t.localPosition = localPosition;
      }

      public static void AddLocalPositionZ(this Transform t, float z)
      {
         var localPosition = t.localPosition;
         localPosition.z += z;
         t.localPosition = localPosition;
      }

      /// <summary>
      /// 设置旋转角度
      /// </summary>
      /// <param name="t"></param>
      /// <param name="x"></param>
      public static void SetEulerAngleX(this Transform t, float x)
      {
         // eulerAngles is computed from the stored rotation, so values read back are normalised to
         // 0–360 and may differ from those written.
         Vector3 eulerAngles = t.eulerAngles;
         eulerAngles.x = x;
         t.eulerAngles = eulerAngles;
      }

      public static void SetEulerAngleY(this Transform t, float y)
      {
         Vector3 eulerAngles = t.eulerAngles;
         eulerAngles.y = y;
         t.eulerAngles = eulerAngles;
      }

      public static void SetEulerAngleZ(this Transform t, float z)
      {
         Vector3 eulerAngles = t.eulerAngles;
         eulerAngles.z = z;
         t.eulerAngles = eulerAngles;
      }

      /// <summary>
      /// The read value is the normalised one; for example, y 350 plus 20 writes 370, which reads
      /// back as 10.
      /// </summary>
      public static void AddEulerAngleX(this Transform t, float x)
      {
         Vector3 eulerAngles = t.eulerAngles;
         eulerAngles.x += x;
         t.eulerAngles = eulerAngles;
      }

      public static void AddEulerAngleY(this Transform t, float y)
      {
         Vector3 eulerAngles = t.eulerAngles;
         eulerAngles.y += y;
         t.eulerAngles = eulerAngles;
      }

      public static void AddEulerAngleZ(this Transform t, float z)
      {
         Vector3 eulerAngles = t.eulerAngles;
         eulerAngles.z += z;
         t.eulerAngles = eulerAngles;
      }

      public static void SetLocalEulerAngle(this Transform t, float x, float y, float z)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.x = x;
         localEulerAngles.y = y;
         localEulerAngles.z = z;
         t.localEulerAngles = localEulerAngles;
      }

      public static void SetLocalEulerAngleX(this Transform t, float x)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.x = x;
         t.localEulerAngles = localEulerAngles;
      }

      public static void SetLocalEulerAngleY(this Transform t, float y)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.y = y;
         t.localEulerAngles = localEulerAngles;
      }

      public static void SetLocalEulerAngleZ(this Transform t, float z)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.z = z;
         t.localEulerAngles = localEulerAngles;
      }

      public static void AddLocalEulerAngleX(this Transform t, float x)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.x += x;
         t.localEulerAngles = localEulerAngles;
      }

      public static void AddLocalEulerAngleY(this Transform t, float y)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.y += y;
         t.localEulerAngles = localEulerAngles;
      }

      public static void AddLocalEulerAngleZ(this Transform t, float z)
      {
         var localEulerAngles = t.localEulerAngles;
         localEulerAngles.z += z;
         t.localEulerAngles = localEulerAngles;
      }

      /// <summary>
      /// Sets all three axes to the same value, giving a uniform local scale.
      /// </summary>
      public static void SetLocalScale(this Transform t, float scale)
      {
         var localScale = t.localScale;
         localScale.x = scale;
         localScale.y = scale;
         localScale.z = scale;
         t.localScale = localScale;
      }

      public static void SetLocalScaleX(this Transform t, float x)
      {
         var localScale = t.localScale;
         localScale.x = x;
         t.localScale = localScale;
      }

      public static void SetLocalScaleY(this Transform t, float y)
      {
         var localScale = t.localScale;
         localScale.y = y;
         t.localScale = localScale;
      }

      public static void SetLocalScaleZ(this Transform t, float z)
      {
         var localScale = t.localScale;
         localScale.z = z;
         t.localScale = localScale;
      }

      /// <summary>
      /// Adds to one axis of local scale only; for example, 1 plus 0.5 gives 1.5.
      /// </summary>
      public static void AddLocalScaleX(this Transform t, float x)
      {
         var localScale = t.localScale;
         localScale.x += x;
         t.localScale = localScale;
      }

      public static void AddLocalScaleY(this Transform t, float y)
      {
         var localScale = t.localScale;
         localScale.y += y;
         t.localScale = localScale;
      }

      public static void AddLocalScaleZ(this Transform t, float z)
      {
         var localScale = t.localScale;
         localScale.z += z;
         t.localScale = localScale;
      }

      /// <summary>
      /// Returns an empty string when r is the target. Otherwise it prepends ancestor names until
      /// an ancestor whose name equals the target's name. For Root/Body/Arm with target Root, Arm
      /// gives "Body/Arm"; with no matching ancestor, the path runs up to and includes the root.
      /// </summary>
      public static string GetRelativePath(this Transform r, Transform targetTrans)
      {
         if (r == targetTrans)
            return string.Empty;

         string path = r.gameObject.name;
         var parent = r.parent;
         // The match is by name, not reference, so the first ancestor sharing the target's name
         // ends the walk.
         while (parent != null && parent.gameObject.name != targetTrans.gameObject.name)
         {
            path = $"{parent.name}/{path}";
            parent = parent.parent;
         }
         return path;
      }
   }
}
