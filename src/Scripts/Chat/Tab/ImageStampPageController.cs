/*
 * Fills one page of image stamps, creating a stamp button the first time a slot is used and
 * reusing it afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ImageStampPageController : BaseStampPageController
{
    public void SetImage(int index, string spriteName, Action onClick, UIAtlas atlas)
    {
        if (m_Stamps == null)
        {
            m_Stamps = new List<StampController>();
        }
        Debug.Log ("[ADD CHAT]" + index + "--" + spriteName);
        // A new stamp is appended when index is past the end. Callers fill slots from 0 upward, so
        // the appended stamp lands at that index.
        if (index + 1 > m_Stamps.Count)
        {           
            GameObject button = NGUITools.AddChild(gameObject, m_StampPrefab);
            StampController stampCtrl = button.GetComponent<StampController>();
            stampCtrl.Image.atlas = atlas;
            stampCtrl.Image.spriteName = spriteName;
            stampCtrl.Image.MakePixelPerfect();

            m_Stamps.Add(stampCtrl);
            // The onClick given here stays with the button through later reuses. The handler acts
            // only once: m_Done is set after the first click, and later clicks do nothing while it
            // stays set.
            EventDelegate.Add(button.GetComponent<UIButton>().onClick, delegate
                {
					if(!m_Done)
					{
						stampCtrl.Click();
						if(onClick != null)
						{
							onClick();
						}
					}
					m_Done = true;
                });
        }
        else
        {
            m_Stamps[index].gameObject.SetActive(true);
            m_Stamps[index].Image.atlas = atlas;
            m_Stamps[index].Image.spriteName = spriteName;
            m_Stamps[index].Image.MakePixelPerfect();
        }
    }
};
