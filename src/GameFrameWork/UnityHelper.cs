using UnityEngine;

namespace GameFrameWork
{
    public static class UnityHelper
    {
        /// <summary>
        /// Finds a descendant (active or not) by name: the direct children first, then each child's
        /// subtree in child order. Null if there is none.
        /// </summary>
        public static Transform FindTheChildNode(this GameObject goParent, string childName)
        {
            return FindTheChildNode(goParent.transform, childName);
        }

        public static Transform FindTheChildNode(this Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).name == childName)
                {
                    return parent.GetChild(i);
                }
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform found = FindTheChildNode(parent.GetChild(i), childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
