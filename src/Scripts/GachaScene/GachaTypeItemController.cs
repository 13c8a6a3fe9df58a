using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Solnelix.Models;

// ガチャの筐体1台分（筐体のデータ・ガチャの種類・看板や背景のテクスチャ・割引の状態・演出の開始）
[RequireComponent(typeof(UIDragScrollView))]
public class GachaTypeItemController : MonoBehaviour
{
	const string READY_ANIM = "GachaReadyAnim";
	const int BACK_LEVEL_COUNT = 3;

	// 中身のない（ダミー）筐体ならtrue
	public bool m_IsEmpty;

	[SerializeField]
	Animation m_Anim;

	public int Index { get; set; }
	public bool Touchable { get; set; }

	public GachaChassisData m_ChassisData { get; private set; }
	public List<GachaOptionData> m_OptionData { get; private set; }

	// 看板・拡大画像・演出背景のアイテム・演出背景（レベル別）のロード
	SLoadObj m_SignboardLoader;
	public SLoadObj m_PictureLoader { get; private set; }
	public SLoadObj m_BackItemLoader { get; private set; }
	public SLoadObj[] m_BackLoader { get; private set; }

	GachaEffectController m_EffectCtrl;
	bool m_IsReGacha;
	bool m_IsDiscountLoaded;

	public void Init(int a_Index, GachaEffectController a_EffectCtrl, bool a_IsReGacha)
	{
		Index = a_Index;
		m_EffectCtrl = a_EffectCtrl;
		m_IsReGacha = a_IsReGacha;
		Touchable = true;
		m_OptionData = new List<GachaOptionData>();
	}

	/// <summary>
	/// 筐体の情報をセットする。回せるガチャがない場合はfalse
	/// </summary>
	public bool SetChassisData(GachaChassisData a_Data)
	{
		m_ChassisData = a_Data;
		m_OptionData = a_Data.Options == null ? new List<GachaOptionData>() : a_Data.Options.ToList();
		if (m_OptionData.Count == 0)
		{
			return false;
		}

		m_SignboardLoader = Load("GachaSignboard/", a_Data.AssetName);
		m_PictureLoader = Load("GachaPicture/", a_Data.AssetPictureName);
		m_BackItemLoader = Load("GachaBackground/", a_Data.AssetMaterialName);
		if (!string.IsNullOrEmpty(a_Data.AssetBgName))
		{
			m_BackLoader = new SLoadObj[BACK_LEVEL_COUNT];
			for (int i = 0; i < BACK_LEVEL_COUNT; i++)
			{
				m_BackLoader[i] = Load("GachaBackground/", a_Data.AssetBgName + "_" + (i + 1));
			}
		}

		Recv_IsDiscount(null);
		return true;
	}

	static SLoadObj Load(string a_Dir, string a_Name)
	{
		if (string.IsNullOrEmpty(a_Name))
		{
			return null;
		}
		return ResourceManager.Instance.LoadRequestStr(a_Dir + a_Name, string.Empty, EResDataType.ASSET_BUNDLE);
	}

	/// <summary>
	/// ロードしたテクスチャを貼る
	/// </summary>
	public void SetTexture(SLoadObj a_Loader, UITexture a_Texture)
	{
		if (a_Loader == null || !a_Loader.isLoaded || a_Texture == null)
		{
			return;
		}
		a_Texture.mainTexture = a_Loader.getTexture2D();
	}

	/// <summary>
	/// 看板を貼る。看板のロードと割引情報の取得が終わっていればtrue
	/// </summary>
	public bool SetSignboard(UITexture a_Texture)
	{
		if (!m_IsDiscountLoaded)
		{
			return false;
		}
		if (m_SignboardLoader == null)
		{
			return true;
		}
		if (!m_SignboardLoader.isLoaded)
		{
			return false;
		}
		SetTexture(m_SignboardLoader, a_Texture);
		return true;
	}

	/// <summary>
	/// 割引（1日限定価格）の残り回数をサーバーから取得し、各ガチャに反映する
	/// </summary>
	public void Recv_IsDiscount(Action a_OnFinish)
	{
		GachaModel.Instance.Get_IsDiscount(m_ChassisData.Chassis_Id).OnCompleted(result =>
		{
			int left = result.Success ? result.Result : 0;
			foreach (var option in m_OptionData)
			{
				option.IsDiscount = (left > 0 && option.CostType == GameItemType.Diamond && option.CountOneday > 0) ? 1 : 0;
			}
			m_IsDiscountLoaded = true;
			if (a_OnFinish != null)
			{
				a_OnFinish();
			}
		});
	}

	/// <summary>
	/// 選ばれなかった筐体を隠す
	/// </summary>
	public void Hide()
	{
		Touchable = false;
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)
			.OnComplete(() => gameObject.SetActive(false)));
	}

	/// <summary>
	/// ガチャを回す準備ができた（レバーを回して演出を開始する）
	/// </summary>
	public void SetReady()
	{
		Touchable = false;
		// 呼び出し側が筐体を付け替える（一旦非アクティブにする）ので、演出側で待つ
		m_EffectCtrl.StartCoroutine(IReady());
	}

	IEnumerator IReady()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_gacha_01");
		}
		m_Anim.Play(READY_ANIM);
		yield return new WaitForSeconds(m_IsReGacha ? 0.3f : 0.6f);
		m_EffectCtrl.StartEffectSequence();
	}
}
