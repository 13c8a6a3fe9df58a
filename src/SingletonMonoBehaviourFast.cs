using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// シーンに一つだけ置くMonoBehaviourのシングルトン（Awake前はシーンから探す）
    /// </summary>
    public class SingletonMonoBehaviourFast<T> : MonoBehaviour where T : SingletonMonoBehaviourFast<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = (T)this;
            }
        }
    }
}
