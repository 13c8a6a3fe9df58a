/*
 * Shows up to three quota rows. Init must run first: it creates three rows spaced 65 units apart.
 * Set fills the rows from a quota list and hides the rows that have no data.
 */
using UnityEngine;

using System.Collections.Generic;
using Solnelix.Models;

public class SimpleQuotaController : MonoBehaviour {
	[SerializeField] private GameObject m_ItemPrefab;
	[SerializeField] private GameObject m_ItemsParent;

	private List<QuotaItemController> m_Items;

	public void Init() {
		m_Items = new List<QuotaItemController>();
		for (int i = 0; i < 3; i++) {
			GameObject go = NGUITools.AddChild(m_ItemsParent, m_ItemPrefab);
			QuotaItemController quotaItem = go.GetComponent<QuotaItemController>();
			quotaItem.transform.localPosition = new Vector3(0, -65*i, 0);
			m_Items.Add(quotaItem);
		}
	}

	public void Set(List<NormaData> data) {
		int count = data.Count;
		// Entries beyond the third are ignored.
		if (count > 3) {
			count = 3;
		} else if (count < 3) {
			int disableStart = count;
			for (int i = disableStart; i < 3; i++) {
				// With one quota, rows 1 and 2 are hidden.
				m_Items[i].gameObject.SetActive(false);
			}
		}
		
		for (int i = 0; i < count ; i++) {
			m_Items[i].Init(data[i]);
			// Activation must come after Init, because Init deactivates rows whose prefab has a
			// stamp object.
			m_Items[i].gameObject.SetActive(true);
		}
	}
}
