/*
 * Keeps one persistent instance that loads sprites and prefabs from Resources on first request and
 * serves later requests for the same path from two separate caches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Soft.Samurai.Oosouji
{
    public class GameResourceManager : SingletonMonoBehaviourFast<GameResourceManager>
    {

        /// <summary>
        /// リソースリスト
        /// </summary>
        public Dictionary<string, Sprite> resourcesList = new Dictionary<string, Sprite>();

        /// <summary>
        /// プレハブリソースリスト
        /// </summary>
        public Dictionary<string, GameObject> resourcesPrefabList = new Dictionary<string, GameObject>();

        protected override void Awake()
        {
            base.Awake();
            // Any copy other than the registered singleton destroys its whole GameObject and stops
            // here, so the first instance is the one kept across scene loads.
            if (this != SingletonMonoBehaviourFast<GameResourceManager>.Instance)
            {
                Destroy(this.gameObject);

                return;
            }

            DontDestroyOnLoad(this.gameObject);
        }
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// リソースを取得
        /// </summary>
        /// <returns>リソース</returns>
        public Sprite GetResource(string filePath)
        {
            if (!resourcesList.ContainsKey(filePath))
            {
                // Resources.Load returns null for a missing asset, and that null is cached as
                // well, so the same path is not loaded again.
                resourcesList.Add(filePath, Resources.Load<Sprite>(filePath));
            }

            return resourcesList[filePath];
        }

        /// <summary>
        /// プレハブリソースを取得
        /// </summary>
        /// <returns>プレハブリソース</returns>
        public GameObject GetResourcePrefab(string filePath)
        {
            if (!resourcesPrefabList.ContainsKey(filePath))
            {
                // Same caching as GetResource, kept in a separate dictionary so one path can map
                // to both a sprite and a prefab.
                resourcesPrefabList.Add(filePath, Resources.Load<GameObject>(filePath));
            }

            return resourcesPrefabList[filePath];
        }
    }
}
