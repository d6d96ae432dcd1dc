// Stand-in for Stan's Assets common code (SA.Common.Pattern.Singleton<T> and the SA.Common.Animation namespace).
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>The scene's one T: found in the scene, else created on a new object named after T.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<T>();
                    if (!instance) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}

namespace SA.Common.Animation
{
    internal static class _NamespaceAnchor { }
}
