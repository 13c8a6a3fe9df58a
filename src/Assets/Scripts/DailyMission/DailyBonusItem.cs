/*
 * One location on the monthly bonus board that claims its reward when clicked. Set must run first
 * to supply the location widget and data. A click starts the server pickup and plays the coin
 * reveal in IAnim. The coroutine then waits for the pickup result before showing the reward
 * popups. The navigation shield stays on from the click until the popup is shown or the wait gives
 * up.
 */
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;
using System.Collections;

public class DailyBonusItem : MonoBehaviour
{

	[SerializeField]
	private GameObject m_Coin;
	[SerializeField]
	private GameObject m_Particle;
	[SerializeField]
	private GameObject m_CoinParticle;

	private UIWidget m_LocationWidget;
	private MonthlyQuestLocation m_LocationData;
	private MonthlyQuestPickUpRewardData m_Reward;


	public void Set(UIWidget locationWidget,MonthlyQuestLocation locationData)
	{
		m_LocationWidget = locationWidget;
		m_LocationData = locationData;
	}

	void Start () {
				
		m_Particle.SetActive(true);
		m_Coin.SetActive(false);
		m_CoinParticle.SetActive(false);
	}
	
	void OnClick()
	{

		Debug.Log("DailyBonusItem:OnClick : " + (transform.parent == null ? gameObject.name : transform.parent.name));

		// 中身未取得状態にする
		m_Reward = null;
		GlobalUIController.Instance.EnableNaviShield(true);
		// クリアステータスを更新する
		MyPageModel.Instance.PickupMonthlyQuestRewardAsync(m_LocationData).OnCompleted( result => {
			if ( !result.Success ) {
			} else {
				m_Reward = result.Result;
			}
		});

		//クリックの当たり判定を消す。
		GetComponent<BoxCollider>().enabled = false;
		// The collider is disabled first, so each item can be claimed once; the coin then starts
		// small at the item's centre.
		m_Coin.transform.localScale = new Vector3(0.2f,0.2f,1);
		m_Coin.transform.localPosition = Vector3.zero;
		
		m_Coin.SetActive(true);
		
		m_Particle.SetActive(false);
		
		m_LocationWidget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		//SE 宝箱が開いた音
		SoundManager.Instance.PlaySE("Sound/SE/se_treasureGet", 1, false);
		StartCoroutine(IAnim());
	}
	
	IEnumerator IAnim()
	{

		int height = m_LocationWidget.height;
		//ブロックを小さくしてコインを浮かせる
		HOTween.To(m_LocationWidget, 0.15f, new TweenParms().Prop("height",(int)(height * 0.9f)).Ease(EaseType.EaseInOutSine).Loops(2, LoopType.Yoyo));
		
		// The height squash runs two 0.15 s yoyo loops, down to 90% and back, which this 0.3 s
		// wait covers.
		yield return new WaitForSeconds(0.3f);
		// The coin grows from 0.2 to 2 and rises to y = 50 over 0.5 s.
		HOTween.To(m_Coin.transform, 0.5f, new TweenParms().Prop("localScale",Vector3.one * 2).Prop("localPosition",new Vector3(0,50,0)).Ease(EaseType.EaseOutBack));
		m_CoinParticle.SetActive(true);
		
		yield return new WaitForSeconds(0.8f);
		//マスを消す。
		UIWidget mainWidget = GetComponent<UIWidget>();
		HOTween.To(mainWidget, 0.2f, new TweenParms().Prop("alpha",0));

		yield return new WaitForSeconds(0.2f);

		///データが取れてなかったら、しばしまつ。
		int wait = 0;
		// Polls every 0.1 s; wait passes 10 on the eleventh poll, about 1.1 s, and the coroutine
		// then drops the shield and ends without a popup.
		while( m_Reward == null )
		{
			yield return new WaitForSeconds(0.1f);
			wait++;
			if( wait > 10 ){
				GlobalUIController.Instance.EnableNaviShield(false);
				yield break;
			}
		}
		GlobalUIController.Instance.EnableNaviShield(false);
		// The completion popup opens only after the get-item popup calls back, and only when the
		// reward includes a collection complete reward.
		PopUp.CreateSimpleGetItemPopup(m_Reward, () => {			
			if( m_Reward.CollectionCompleteReward != null ){
				PopUp.CreateMonthlyCloverCompletedPopup(GetItemPopupType.MonthlyCloverBonus,m_Reward.CollectionCompleteReward,m_Reward.RewardCount);
			}
		});
	}
}
