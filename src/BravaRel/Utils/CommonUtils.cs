/*
 * Static helpers for walking a GameObject hierarchy, overwriting chosen axes of a position, and
 * word-wrapping text. The iterators go depth first, visiting each child before its own
 * descendants, and never pass the starting object itself. The position helpers go through Vec3,
 * where NaN marks an axis to keep.
 */
using UnityEngine;

namespace BravaRel.Utils {
    public class CommonUtils : MonoBehaviour {
        public delegate void IterateTransformsHandler(Transform child);
        public delegate void IterateGameObjectsHandler(GameObject child);

        /// <summary>
        /// Calls callback on each direct child of target. With recursive true it descends into each
        /// child right after visiting it, so for A with children B (which holds C) and D the order
        /// is B, C, D.
        /// </summary>
        public static void IterateGameObjects(GameObject target, IterateGameObjectsHandler callback, bool recursive)
        {
            foreach (Transform child in target.transform)
            {
                callback(child.gameObject);
                if (recursive)
                {
                    IterateGameObjects(child.gameObject, callback, true);
                }
            }
        }

        /// <summary>
        /// Same walk as IterateGameObjects but hands over Transforms; target.transform on a
        /// Transform is that Transform itself.
        /// </summary>
        public static void IterateTransform(Transform target, IterateTransformsHandler callback, bool recursive)
        {
            foreach (Transform child in target.transform)
            {
                callback(child);
                if (recursive)
                {
                    IterateTransform(child, callback, true);
                }
            }
        }

        /// <summary>
        /// NaN is the default meaning "keep this axis". float.Equals, unlike ==, reports NaN as
        /// equal to NaN, so the checks below match. Example: Vec3((1,2,3), y: 5) returns (1,5,3).
        /// </summary>
        public static Vector3 Vec3(Vector3 pCurrent, float x = float.NaN, float y = float.NaN, float z = float.NaN)
        {
            if (x.Equals(float.NaN))
                x = pCurrent.x;
            if (y.Equals(float.NaN))
                y = pCurrent.y;
            if (z.Equals(float.NaN))
                z = pCurrent.z;
            return new Vector3(x, y, z);
        }

        public static void LocalPosition(GameObject pCurrent, float x = float.NaN, float y = float.NaN, float z = float.NaN)
        {
            // A null object is ignored rather than throwing.
            if (pCurrent != null)
                pCurrent.transform.localPosition = Vec3(pCurrent.transform.localPosition, x, y, z);
        }

        public static void Position(GameObject pCurrent, float x = float.NaN, float y = float.NaN, float z = float.NaN)
        {
            if (pCurrent != null)
                pCurrent.transform.position = Vec3(pCurrent.transform.position, x, y, z);
        }

        /// <summary>
        /// Splits on single spaces and fills lines greedily. Every line, the last one included,
        /// ends with a newline. Example with limit 5: "aa bb cc" gives "aa bb" and "cc", returned
        /// as "aa bb\ncc\n".
        /// </summary>
        public static string WrapTextWithMaxChars(string pText, int pMaxChars)
        {
            string[] words = pText.Split(new char[] { ' ' });
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

            string currentLine = string.Empty;

            foreach (string word in words)
            {
                // The space before the word counts once the line holds a word.
                if (currentLine.Length > pMaxChars || currentLine.Length + (currentLine.Length > 0 ? 1 : 0) + word.Length > pMaxChars)
                {
                    lines.Add(currentLine);
                    currentLine = string.Empty;
                }

                if (currentLine.Length > 0)
                {
                    currentLine += " " + word;
                }
                else
                    currentLine += word;
            }

            if (currentLine.Length > 0)
                lines.Add(currentLine);

            string returnText = string.Empty;
            foreach (string line in lines)
            {
                returnText += line;
                returnText += "\n";
            }

            return returnText;
        }
    }

}
