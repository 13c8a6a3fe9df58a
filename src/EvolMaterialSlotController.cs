/*
 * Runs up to five EvolMaterialItemController slots as one group. Init and DebugReset pass to every
 * slot, and Create fills slots 0 to 4 from the five required-material fields of an EvolutionData.
 * UseMaterial, ShowLight and MoveToRing play the stages of the use animation across the slots.
 * Create indexes slots 0 to 4 directly, so the array needs at least five entries.
 */
using UnityEngine;


using Holoville.HOTween;

using Solnelix.Models;

public class EvolMaterialSlotController : MonoBehaviour
{
	/// <summary>
	/// Stays 0 until UseMaterial sets it to the slots' background fade time, which callers can wait
	/// for.
	/// </summary>
	public float AnimTime { get; private set; }

    [SerializeField]
    private EvolMaterialItemController[] m_Slots;

    [SerializeField]
    private GameObject m_Ring;

    private int m_EnableCount;

    private float m_AnimDelayTime = 0.1f;

    public void Init()
    {
        for (var i = 0; i < this.m_Slots.Length; i++)
        {
            this.m_Slots[i].Init();
        }
    }

    public void DebugReset()
    {
        for (var i = 0; i < this.m_Slots.Length; i++)
        {
            this.m_Slots[i].DebugReset();
        }
    }

    public void Create(EvolutionData data)
    {
        this.m_Slots[0].SetEvolData(data.RequiredMaterialType1, data.RequiredMaterialId1, data.RequiredMaterialAmount1);
        this.m_Slots[1].SetEvolData(data.RequiredMaterialType2, data.RequiredMaterialId2, data.RequiredMaterialAmount2);
        this.m_Slots[2].SetEvolData(data.RequiredMaterialType3, data.RequiredMaterialId3, data.RequiredMaterialAmount3);
        this.m_Slots[3].SetEvolData(data.RequiredMaterialType4, data.RequiredMaterialId4, data.RequiredMaterialAmount4);
        this.m_Slots[4].SetEvolData(data.RequiredMaterialType5, data.RequiredMaterialId5, data.RequiredMaterialAmount5);
    }

    public void UseMaterial()
    {
		this.AnimTime = EvolMaterialItemController.USE_TIME;

		for (var i = 0; i < this.m_Slots.Length; i++)
		{
			// Slots hidden by SetEvolData for an unsupported type are skipped here and in
			// MoveToRing.
			if (this.m_Slots[i].gameObject.activeSelf)
			{
				this.m_Slots[i].UseItemAnim();
			}
		}
    }

    public void ShowLight()
    {
        for (var i = 0; i < this.m_Slots.Length; i++)
        {
            this.m_Slots[i].ShowLight();
        }
    }

    public void MoveToRing()
    {
        for (var i = 0; i < this.m_Slots.Length; i++)
        {
            if (this.m_Slots[i].gameObject.activeSelf)
            {
                // Every active slot flies toward the same ring world position.
                this.m_Slots[i].MoveToRing(this.m_Ring.transform.position);
            }
        }
    }
}
