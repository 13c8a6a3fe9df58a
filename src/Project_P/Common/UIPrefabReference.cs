using System.Collections.Generic;
using UnityEngine;

namespace Teldanor
{
    /// <summary>
    /// A numbered list of prefabs, set in the scene, that lists and popups instantiate.
    /// A missing entry gives a blank inactive prefab, as other missing art does.
    /// </summary>
    public class UIPrefabReference : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_Prefabs;

        private readonly Dictionary<int, GameObject> _blanks = new Dictionary<int, GameObject>();

        public int Count
        {
            get { return m_Prefabs != null ? m_Prefabs.Length : 0; }
        }

        public GameObject this[int index]
        {
            get
            {
                if (m_Prefabs != null && index >= 0 && index < m_Prefabs.Length && m_Prefabs[index] != null)
                {
                    return m_Prefabs[index];
                }

                GameObject blank;
                if (!_blanks.TryGetValue(index, out blank) || blank == null)
                {
                    Debug.LogWarning(string.Format("UIPrefabReference({0}): no prefab #{1}, using a blank one.", name, index));
                    blank = new GameObject(name + "_" + index);
                    blank.SetActive(false);
                    blank.transform.parent = transform;
                    _blanks[index] = blank;
                }
                return blank;
            }
        }
    }
}
