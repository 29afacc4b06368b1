using UnityEngine;

namespace BravaRel.Utils {
    /// <summary>
    /// Extension forms of CommonUtils' helpers; NaN arguments keep the current component.
    /// </summary>
    public static class CommonUtilsExtensions {
        public static Vector3 Vec3(this Vector3 pCurrent, float x = float.NaN, float y = float.NaN, float z = float.NaN)
        {
            return CommonUtils.Vec3(pCurrent, x, y, z);
        }

        public static void LocalPosition(this GameObject pCurrent, float x = float.NaN, float y = float.NaN, float z = float.NaN)
        {
            CommonUtils.LocalPosition(pCurrent, x, y, z);
        }
    }
}
