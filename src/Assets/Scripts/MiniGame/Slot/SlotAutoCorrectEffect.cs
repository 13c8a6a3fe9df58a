using UnityEngine;
using System;
using System.Collections.Generic;

public class SlotAutoCorrectEffect : BaseAutoCorrectSkill
{
    [SerializeField]
    /// <summary>
    /// The orb prefab property
    /// </summary>
    protected GameObject m_OrbPrefab;

    /// <summary>
    /// Orbs variable where list of Light orb control class would be stored
    /// </summary>
    protected List<LightOrbController> m_Orbs;

    /// <summary>
    /// Index 0 is the shared start point and reel i uses index i + 1, so this array must hold one
    /// more entry than there are orbs.
    /// </summary>
    private readonly Vector3[] ORB_POSITION = new Vector3[5] 
    {
        //Start position
        new Vector3(132, 52, 0),
        //Target position 1st orb
        new Vector3(54, 300, 0),
        //Target position 2nd orb
        new Vector3(190, 300, 0),
        //Target position 3rd orb
        new Vector3(330, 300, 0),
        //Target position 4th orb
        new Vector3(465, 300, 0)
    };

    /// <summary>
    /// Class initialization function
    /// </summary>
    public override void Init()
    {
        base.Init();
        m_Orbs = new List<LightOrbController>();
        // One orb per reel. ShowOrb indexes m_Orbs by reel, so valid reel indexes are 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            CreateNewOrb();
        }
    }

    /// <summary>
    /// Start orb animate from [132,52] to the target position of the reel
    /// </summary>
    /// <param name="reelIndex"></param>
    /// <param name="callback"></param>
    public void ShowOrb(int reelIndex, Action callback)
    {
        // For example, reelIndex 2 flies orb 2 from (132, 52) to (330, 300).
        m_Orbs[reelIndex].Show(ORB_POSITION[0], ORB_POSITION[reelIndex+1], callback);
    }

    /// <summary>
    /// A light orb would be added as gameobject to store in orb list
    /// </summary>
    protected void CreateNewOrb()
    {
        GameObject obj = NGUITools.AddChild(gameObject, m_OrbPrefab);
        // Orbs stay hidden until ShowOrb animates them.
        obj.SetActive(false);
        LightOrbController orbCtrl = obj.GetComponent<LightOrbController>();
        orbCtrl.Init();
        m_Orbs.Add(orbCtrl);
    }

}
