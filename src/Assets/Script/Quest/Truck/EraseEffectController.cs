/*
 * Shows a short effect from a fixed pool of objects: Show puts the first inactive one at a
 * position and a coroutine keeps it active for 0.35 seconds, and Reset hides them all.
 */
using UnityEngine;
using System.Collections;

public class EraseEffectController : MonoBehaviour {

    [SerializeField]
    private GameObject[] m_Anims;

    public void Reset()
    {
        for (int i = 0; i < m_Anims.Length; i++)
        {
            m_Anims[i].SetActive(false);
        }
    }

    public void Show(Vector3 position)
    {
        for (int i = 0; i < m_Anims.Length; i++)
        {
            // If every object in the pool is active, the call shows nothing.
            if (m_Anims[i].activeSelf)
            {
                continue;
            }
            m_Anims[i].transform.position = position;
            StartCoroutine(IShow(m_Anims[i]));
            return;
        }
    }

    private IEnumerator IShow(GameObject obj)
    {
        obj.SetActive(true);
        yield return new WaitForSeconds(0.35f);
        obj.SetActive(false);
        yield break;
    }
}
