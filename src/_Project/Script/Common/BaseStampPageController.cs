/*
 * Base for stamp page views: it holds the stamp instances, hides them all on reset, and lays the
 * children out again through the attached UIGrid.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseStampPageController : MonoBehaviour
{
	[SerializeField]
	protected GameObject  m_StampPrefab;

	protected List<StampController> m_Stamps;

	protected bool m_Done;

    public virtual void ResetStamp()
    {
        if (m_Stamps == null) return;
        for(int i=0;i< m_Stamps.Count;i++)
        {
            m_Stamps[i].gameObject.SetActive(false);
        }
    }

    public virtual void RePosition()
    {
        GetComponent<UIGrid>().Reposition();
    }
}
