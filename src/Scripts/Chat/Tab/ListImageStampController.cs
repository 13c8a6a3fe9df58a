/*
 * Fills paged image stamps from a list of sprite names, using the atlas passed in as obj.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListImageStampController : ListBaseStampController
{
	public override void SetStamp(List<string> stamps, System.Action onClick, System.Object obj)
	{
		// A null list leaves the current pages untouched.
		if (stamps == null)
		{
			return;
		}
		CreatePage(stamps.Count);
	    // Stamp i goes to page i / 6, slot i % 6; for example, i = 7 is page 1, slot 1.
	    for (int i = 0; i < stamps.Count; i++)
		{
			UIAtlas atlas = obj as UIAtlas;
			(m_Pages[i / 6] as ImageStampPageController).SetImage(i % 6, stamps[i], onClick, atlas);
		}
        
        // Only active pages are laid out; then the pager and the centring are refreshed.
        for (int i = 0; i < m_Pages.Count; i++)
        {
            if (m_Pages[i].gameObject.activeSelf)
            {
                m_Pages[i].RePosition();
            }
        }

        m_PagerController.RePosition();

        //Recalculate X coordinate of scroll handle
        UICenterOnChild center = GetComponent< UICenterOnChild >();
	    center.Recenter();
	}
};
