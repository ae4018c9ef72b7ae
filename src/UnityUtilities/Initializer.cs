using UnityEngine;

namespace UnityUtilities
{
    /// <summary>
    /// The kept object the UnityUtilities managers attach to (AdManager.Initialize). Made on first
    /// use and kept across scene loads.
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        private static Initializer instance;

        public static Initializer Instance
        {
            get
            {
                if (instance == null)
                {
                    new GameObject("UnityUtilities").AddComponent<Initializer>();
                }
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
