/*
 * Creates one DownloadNPC per serialized NPC and gives each NPC a drawing depth step based on its
 * vertical position. It forwards UpdateTimer every frame. Finished gives all NPCs the same random
 * pair of celebration animations, each with its own random delay. Once all of them report
 * finished, onFinish is invoked a single time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownloadNPCManager : MonoBehaviour
{
    [SerializeField]
    private NPC[] m_NPCs;
    private DownloadNPC[] m_DownloadNPCs;

    private NPCCompare m_Compare;
    private bool m_Finish;
    public System.Action onFinish;

	private void Start () {
        m_Compare = new NPCCompare();
        m_DownloadNPCs = new DownloadNPC[m_NPCs.Length];

        List<GameObject> objs = new List<GameObject>();
        for( int i = 0; i < m_NPCs.Length; i++ ) {
            GameObject obj = m_NPCs[i].gameObject;
            CharaDepthController.Instance.RegisterCharaDelta(obj);
            objs.Add(obj);

            m_DownloadNPCs[i] = new DownloadNPC();
            m_DownloadNPCs[i].SetNPC(m_NPCs[i]);
        }
        // NPCCompare sorts the higher y position first, and that NPC gets the smallest delta. For
        // three NPCs, the deltas are 40, 80 and 120 from top to bottom.
        if( objs.Count > 1 ) {
            objs.Sort( m_Compare );
        }

        for( int i = 0; i < objs.Count; i++ ) {
            CharaDepthController.Instance.ChangeDelta(objs[i], (i+1)*40);
        }

        m_Finish = false;
	}

	private void Update () {
        for( int i = 0; i < m_DownloadNPCs.Length; i++ ) {
            m_DownloadNPCs[i].UpdateTimer();
        }

        // m_Finish is set only by Finished and is cleared after firing, so onFinish runs once for
        // each call to Finished.
        if( m_Finish ) {
            bool finish = true;
            for( int i = 0; i < m_DownloadNPCs.Length; i++ ) {
                if( m_DownloadNPCs[i].IsFinished() == false ) {
                    finish = false;
                }
            }

            if( finish ) {
                if( onFinish != null ) {
                    onFinish();
                }

                m_Finish = false;
            }
        }
	}

    public void Finished() {
        string[] anims01 = {"HappyAnime", "JumpAnime"}; 
        string[] anims02 = { "BothHandSwingAnime", "HelloAnime" };

        string[] anims = new string[2];

        // The int overload of Random.Range excludes its maximum, so each index is 0 or 1.
        int num = UnityEngine.Random.Range(0,2);
        anims[0] = anims01[num];

        num = UnityEngine.Random.Range(0,2);
        anims[1] = anims02[num];


        for( int i = 0; i < m_DownloadNPCs.Length; i++ ) {
            float f = 0.0f;
            // The int overload yields a whole number from 1 to 19, used as the number of
            // UpdateTimer calls to wait before the animations start.
            f = UnityEngine.Random.Range( 1, 20 );

            m_DownloadNPCs[i].Finished( anims, f );
       }

       m_Finish = true;
    }

    /// <summary>
    /// Calls the NPCs directly, bypassing the DownloadNPC wrappers and their phases.
    /// </summary>
    public void RamdomAction() {
        for( int i = 0; i < m_NPCs.Length; i++ ) {
            m_NPCs[i].RandomAction();
        }
    }

    private class NPCCompare : IComparer<GameObject> 
    { 
        public int Compare(GameObject a, GameObject b) 
        { 
            // The difference is truncated to int, so NPCs less than one unit apart compare as
            // equal, and List.Sort may order them either way.
            return (int)(b.transform.localPosition.y - a.transform.localPosition.y); 
        } 
    } 
}
