/*
 * Builds and plays the quota results screen. Init creates bonus cards based on how many quota
 * clears crossed a five-stamp card boundary. It also creates one item row per cached quota, and
 * primes the experience gauge. Show fades the panel in and runs IShow, which reveals rows and
 * animates finished rows. IShow then waits for the gauge, and moves each finished row's stamp onto
 * the cards before invoking the callback. Hide slides the cards back to their start position and
 * fades the background.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Holoville.HOTween;

using Solnelix.Models;

public class MissionQuotaController : MonoBehaviour {
	[SerializeField] private GameObject m_ItemPrefab;
	[SerializeField] private GameObject m_ItemsParent;

	[SerializeField] private GameObject m_BonusCardPrefab;
	[SerializeField] private GameObject m_BonusCardParent;
	[SerializeField] private MissionExpProgressController m_ExpProgressCtrl;
	[SerializeField] private UISprite m_Background;
	private QuotaBonusCardsController[] m_BonusCardCtrls;
	private List<QuotaItemController> m_Items = null;
	
	public void Init(MissionResult result) {
		gameObject.SetActive(false);
		
		// Cards are built only when the clear count rose; otherwise m_BonusCardCtrls stays null
		// and IShow skips the whole stamp phase.
		if (result.PreviousClearedNormaCount < result.CurrentClearedNormaCount) {
			int previousIndex = result.PreviousClearedNormaCount%5;
			int currentIndex = result.CurrentClearedNormaCount%5;
			Debug.Log(previousIndex);
			Debug.Log(currentIndex);
			// One card suffices when the clears stay on the same card or exactly fill it, for
			// example 2 to 5 gives indexes 2 and 0. Two cards are needed when the count wraps, for
			// example 3 to 6 gives indexes 3 and 1.
			if (previousIndex < currentIndex || currentIndex == 0) {
				m_BonusCardCtrls = new QuotaBonusCardsController[1];
				GameObject card = NGUITools.AddChild(m_BonusCardParent, m_BonusCardPrefab);
				// Cards start at x 600, the same position Hide tweens them back to.
				card.transform.localPosition = new Vector3(600, 45, 0);
				m_BonusCardCtrls[0] = card.GetComponent<QuotaBonusCardsController>();
				m_BonusCardCtrls[0].Init(0, previousIndex, result.NormaClearRewardNews);
			} else {
				m_BonusCardCtrls = new QuotaBonusCardsController[2];
				for (int i = 0; i < 2; i++) {
					GameObject card = NGUITools.AddChild(m_BonusCardParent, m_BonusCardPrefab);
					card.transform.localPosition = new Vector3(600, 45, 0);
					m_BonusCardCtrls[i] = card.GetComponent<QuotaBonusCardsController>();
				}

				m_BonusCardCtrls[0].Init(0, previousIndex, result.NormaClearRewardNews);
				// The second card starts empty and carries no gift.
				m_BonusCardCtrls[1].Init(1, 0);
			}
		}
		
		m_ExpProgressCtrl.Init();
		
		m_Items = new List<QuotaItemController>();
		List<NormaData> cacheNormas = SystemManager.Instance.CacheNormas;
		var notFinish = SystemManager.Instance.CurrentMission.GetNorma();
		
		for (int i = 0; i < cacheNormas.Count; i++) {
			
			GameObject go = NGUITools.AddChild(m_ItemsParent, m_ItemPrefab);
			QuotaItemController quotaItem = go.GetComponent<QuotaItemController>();
			// A cached quota that no longer appears in the current mission's quota list is shown
			// as complete.
			bool forceComplete = !notFinish.Any(s => s.Id == cacheNormas[i].Id);
			quotaItem.Init(cacheNormas[i], forceComplete);
			quotaItem.transform.localPosition = new Vector3(0, -90 * i, 0);
			m_Items.Add(quotaItem);
			
		}
	}

	//アニメの実行
	public void Show(System.Action callback) {
		// Alpha is zeroed before activation so the fade in IShow starts from transparent.
		m_Background.alpha = 0;
		gameObject.SetActive(true);
		StartCoroutine(IShow(callback));
	}

	//card を消す演出
	public void Hide() {
		//card 消す
		if (m_BonusCardCtrls != null) {
			for (int i = 0; i < m_BonusCardCtrls.Length; i++) {
				HOTween.To(m_BonusCardCtrls[i].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(600, 45, 0)));
			}
		}
		HOTween.To(m_Background, 0.3f, new TweenParms().Prop("alpha", 0));
	}
	
	private IEnumerator IShow(System.Action callback) {
		HOTween.To(m_Background, 0.3f, new TweenParms().Prop("alpha", 1));
		yield return new WaitForSeconds(0.5f);

		// Reveals the first three rows, so at least three rows are expected.
		for (int i = 0; i < 3; i++) {
			m_Items[i].ShowItem();
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.3f);

		if (m_BonusCardCtrls != null) {
			var stampPositions = new List<KeyValuePair<int, Vector3>>();
			//finish anim of cleared norma
			int getExp = 0;
			for (int i = 0; i < m_Items.Count; i++) {
				if (m_Items[i].IsFinish) {
					//cache position of stamp
					stampPositions.Add(new KeyValuePair<int, Vector3>(i, m_Items[i].GetStampPosition()));
					m_Items[i].ShowFinishAnim();
					getExp += m_Items[i].Exp;
					yield return new WaitForSeconds(0.3f);
				}
			}
			
			//react exp progress
			m_ExpProgressCtrl.ShowChange();

			// Waits for the experience gauge's final tween before any card appears.
			while (m_ExpProgressCtrl.IsRunning) {
				yield return new WaitForSeconds(0.1f);
			}


			//show bonus card
			m_BonusCardCtrls[0].Show();
			yield return new WaitForSeconds(0.6f);

			if (m_BonusCardCtrls.Length > 1) {
				// diff is how many stamps the first card still needs. For example, with 3 stamps
				// and 3 finished rows, two stamps complete it and the remaining one goes to the
				// second card.
				int diff = 5 - m_BonusCardCtrls[0].CurrentStamp;
				if (diff == 1) {
					//アニメ設定
					m_Items[stampPositions[0].Key].HideStamp();
					m_BonusCardCtrls[0].AddNewStamp(stampPositions[0].Value);
					stampPositions.RemoveAt(0);
					yield return new WaitForSeconds(0.4f);
				} else if (diff == 2) {
					m_Items[stampPositions[0].Key].HideStamp();
					m_Items[stampPositions[1].Key].HideStamp();
					m_BonusCardCtrls[0].AddNewStamp(stampPositions[0].Value, stampPositions[1].Value);
					stampPositions.RemoveRange(0, 2);
					yield return new WaitForSeconds(0.8f);
				}

				// The completed first card shows its gift label before the second card slides in.
				m_BonusCardCtrls[0].ShowGift();
				yield return new WaitForSeconds(0.5f);

				m_BonusCardCtrls[1].Show();
				yield return new WaitForSeconds(0.5f);

				if (stampPositions.Count == 1) {
					m_Items[stampPositions[0].Key].HideStamp();
					m_BonusCardCtrls[1].AddNewStamp(stampPositions[0].Value);
				} else if (stampPositions.Count == 2) {
					m_Items[stampPositions[0].Key].HideStamp();
					m_Items[stampPositions[1].Key].HideStamp();
					m_BonusCardCtrls[1].AddNewStamp(stampPositions[0].Value, stampPositions[1].Value);
				}
			} else {
				for (int i = 0; i < stampPositions.Count; i++) {
					m_Items[stampPositions[i].Key].HideStamp();
				}
				// All stamps go to the single card in one call; AddNewStamp adds none if they
				// would exceed five.
				m_BonusCardCtrls[0].AddNewStamp(stampPositions.Select(s => s.Value).ToArray());
			}
		}
		// The callback runs whether or not any card was shown.
		callback();
	}
	
}
