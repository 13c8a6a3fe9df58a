/*
 * Shows one required evolution material. SetEvolData counts how many of that material or equipment
 * the current profile holds, sets the icon and the owned and required labels, and CheckEnable
 * styles the slot as ready or not. A shine icon carries the use animation: UseItemAnim gives it
 * the material's sprite and fades the slot background, ShowLight lights its frame, and MoveToRing
 * flies it toward a target point. Init must run first, because it records the starting position
 * that DebugReset restores.
 */
using UnityEngine;

using System;
using System.Linq;

using Beltelio.Data;

using Holoville.HOTween;

using Solnelix.Models;

public class EvolMaterialItemController : MaterialItemController
{
	/// <summary>
	/// Background fade length in seconds; EvolMaterialSlotController also exposes it as AnimTime.
	/// </summary>
	public const float USE_TIME = 0.4f;

    [SerializeField]
	protected UILabel m_PrefixCountLabel;

    [SerializeField]
	protected UILabel m_ReqLabel;

	[SerializeField]
	protected UISprite m_Background;

    [SerializeField]
    protected ShineIconController m_ShineIcon;
    /// <summary>
    /// Captured in Init so DebugReset can undo the move made by MoveToRing.
    /// </summary>
    private Vector3 m_ShineIconPositon;

    [HideInInspector]
    public float EffectAlpha = 1f;

    public override void Init()
    {
        base.Init();
        this.m_ShineIconPositon = this.m_ShineIcon.transform.localPosition;
        if (this.m_ShineIcon.gameObject.activeSelf)
        {
            this.m_ShineIcon.gameObject.SetActive(false);
        }
        this.m_ShineIcon.Reset();
    }

	/// <summary>
	/// 合成品作成に必要な素材かアイテムをセット
	/// </summary>
	/// <param name="type">素材種類</param>
	/// <param name="id">マスタID</param>
	/// <param name="req">必要素材数</param>
    public void SetEvolData(EvolutionMaterialType type, int id, int req)
    {
        int count = 0;

		// 武器の場合のみ
        if (this.m_EquipmentIconTrans != null)
        {
			// 武器
	        if (type == EvolutionMaterialType.Equipment)
	        {
	            this.m_EquipmentIconTrans.gameObject.SetActive(true);
	            this.m_MaterialIcon.gameObject.SetActive(false);
	        }
	        else // 素材
	        {
	            this.m_EquipmentIconTrans.gameObject.SetActive(false);
	            this.m_MaterialIcon.gameObject.SetActive(true);
	        }
        }

		// 素材の場合（武器がない場合も）
        if (type == EvolutionMaterialType.EvolutionMaterial)
        {
            count = 0;
            // Count is the Amount of the first profile entry with this id, or 0 when none is
            // owned.
            var material = SystemManager.Instance.CurrentProfile.EvolutionMaterials.FirstOrDefault(s => s.Data.Id == id);

            if (material != null)
            {
                count = material.Amount;
            }
            
            this.Data = new MaterialItemData { Id = id, Type = MaterialItemType.Evol };
            this.ApplyMaterialId();

            var sprite = this.m_ShineIcon.GetComponent<UISprite>();

            sprite.atlas = this.m_MaterialIcon.atlas;
            sprite.spriteName = this.m_MaterialIcon.spriteName;
        }
        else if (type == EvolutionMaterialType.Equipment)
        {
            var equipment = SystemManager.Instance.CurrentProfile.Equipments.FirstOrDefault(s => s.Data.Id == id);

            if (equipment != null)
            {
                // Equipment is counted per entry rather than by amount, so three owned copies give
                // a count of 3.
                count = SystemManager.Instance.CurrentProfile.Equipments.Count(s => s.Data.Id == id);

                var data = DataTableGenericExtensions.Get<EquipmentData, int>(GameDb.From<EquipmentData>(), id);
                this.m_EquipmentIconController.Set(data);

                var sprite = this.m_ShineIcon.GetComponent<UISprite>();

                sprite.atlas = this.m_MaterialIcon.atlas;
                sprite.spriteName = this.m_MaterialIcon.spriteName;
            }
            else
            {
                // Unowned equipment still gets its master-data icon, with a count of 0.
                var data = DataTableGenericExtensions.Get<EquipmentData, int>(GameDb.From<EquipmentData>(), id);
                this.m_EquipmentIconController.Set(data);
                count = 0;
            }

            this.m_MaterialIcon.enabled = true;
        }
        else
        {
            // Any other type hides the slot and skips the labels; the slot controller's
            // UseMaterial and MoveToRing pass over hidden slots.
            this.gameObject.SetActive(false);
            return;
        }

        // D2 pads to two digits, so a requirement of 5 shows as 05 and 12 stays 12.
        this.m_ReqLabel.text = string.Format("{0:D2}", req);
        this.m_CountLabel.text = string.Format("{0:D2}", count);
        this.CheckEnable(count, req);
    }

    public override void UseItemAnim()
    {
        this.m_ShineIcon.ApplyMaterialIcon(this.m_MaterialIcon);
        this.m_ShineIcon.gameObject.SetActive(true);

        HOTween.To(this.m_Background, USE_TIME,
            new TweenParms()
            .Prop("alpha", 0));
    }

    public void ShowLight()
    {
        this.m_ShineIcon.ShineFrame();
    }

    public void MoveToRing(Vector3 position)
    {
        var trans = this.m_ShineIcon.transform;

        // The ring's world position is expressed relative to the shine icon, then x is forced to 0
        // and y lowered by 120 before it becomes the tween's localPosition.
        var destination = trans.InverseTransformPoint(position);
        destination.x = 0;
        destination.y -= 120;

        // The 0.2 s centre glow plays first; only then does the callback start the 0.6 s hide and
        // move together, and the icon is deactivated when the move ends.
        var seq = new Sequence();

        seq.Append(this.m_ShineIcon.ShineCenter());

        seq.AppendCallback(() => 
        {
            this.m_ShineIcon.Hide(0.6f, EaseType.EaseInQuart);

            HOTween.To(trans,
                    0.6f,
                    new TweenParms()
                    .Prop("localPosition", destination)
                    .Ease(EaseType.EaseInQuart)
                    .OnComplete(() =>
                       {
                            this.m_ShineIcon.gameObject.SetActive(false);
                       })
                   );
        });

        seq.Play();
    }

    protected void CheckEnable(int current, int req)
    {
        // Equal counts are ready: 3 of 3 gives a white icon and the ready background.
        if (current >= req)
        {
            this.m_MaterialIcon.color = Color.white;
            this.m_Background.spriteName = "bg_slot_ready";
		}
		else
		{
			this.m_MaterialIcon.color = Color.gray;
			this.m_Background.spriteName = "bg_slot_not ready";
			this.m_PrefixCountLabel.color = Color.red;
	        this.m_CountLabel.color = Color.red;
		}
    }
    
    /// <summary>
    /// デバッグ機能でリセット
    /// </summary>
    public void DebugReset()
    {
        // Also restores the background alpha that UseItemAnim faded to 0.
        this.m_ShineIcon.transform.localPosition = this.m_ShineIconPositon;
        this.m_ShineIcon.Reset();
        this.m_Background.alpha = 1f;
    }
}
