/*
 * Shows one page of entries in a fixed set of slots, filling each slot with its entry for that
 * page and hiding slots that fall past the end of the data; PlantMax holds the slot count taken in
 * Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Beltelio;
using Solnelix.Models;

public class GamePlantPage : MonoBehaviour
{
	#pragma warning disable 0169
    [SerializeField]
    List<GamePlantSet> m_Plants;
    List<Solnelix.Models.ClassData> m_data;
    List<FriendData> ThanksList;
    #pragma warning restore 0169

    public int PlantMax {
        get;
        private set;
    }

    void Start() {
        if (m_Plants == null) {
            PlantMax = 0;
        } else {
            PlantMax = m_Plants.Count;
        }
    }

    public void SetData(int page, List<Solnelix.Models.ClassData> data, Action<int> click) {
        for (int i = 0; i < m_Plants.Count; i++) {
            // With 4 slots, page 2 covers entries 8–11; given 10 entries, slots 0 and 1 show
            // entries 8 and 9 and slots 2 and 3 are hidden.
            int index = m_Plants.Count * page + i;
            if (index >= data.Count) {
                m_Plants[i].gameObject.SetActive(false);
            } else {
                m_Plants[i].gameObject.SetActive(true);
                m_Plants[i].SetData(index,data[index], click);
            }
        }
    }

    void onClick(int index) {
        Debug.Log("GamePlantPage:onClick(" + index.ToString() + ")");
    }
}
