/*
 * Drives the rotating speech text of one worker NPC, with the caller polling UpdateMessage each
 * frame. Time adds up until it passes the current interval, then resets and a new interval is
 * picked, and the single message token is refreshed: either the next line from a list set through
 * SetData, wrapping to the first, or the text of the NPC record whose id was set. UpdateMessage
 * returns true only on those refresh ticks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using Solnelix.MiniGames;
using Solnelix.Models;

public class WorkerNPC
{
    /// <summary>
    /// -1 means no slot assigned, and UpdateMessage then does nothing.
    /// </summary>
    public int Index = -1;
    /// <summary>
    /// 次会話するまで
    /// </summary>
    private float m_Timer;
    private int m_Second = 10;

    //テキスト情報
    private int m_MessIndex;
    private int m_NPCID;
    public MessageToken[] Message;
    private NPCManager m_Manager;

    List<string> m_Text;


	// Use this for initialization
	void Start ()
    {        
        m_Second = UnityEngine.Random.Range(0, 5) + 5;
	}
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    public bool UpdateMessage()
    {
        if(Index < 0)
        {
            return false;
        }

        m_Timer += Time.deltaTime;
        if(m_Timer > m_Second)
        {            
            m_Timer = 0;
            // Integer Random.Range excludes its upper bound, so later intervals run 10 to 19
            // seconds.
            m_Second = UnityEngine.Random.Range(0, 10) + 10;


            if ((m_Text != null))
            {
                if (++m_MessIndex >= m_Text.Count)
                {//リストを超えたら最初に戻る
                    m_MessIndex = 0;
                }

                //テキスト更新
                SetMessage();
            }
            else
            {
                GetMessage();
            }
            return true;
        }

        
        return false;
    }

    public void SetData(int index, List<string> mess)
    {
        Index = index;
        m_Text = mess;
        SetMessage();

        // Staggers the first line by slot: index 3 gives 5 to 7 seconds, and index 0 gives 5.
        m_Second = UnityEngine.Random.Range(0, index) + 5;
    }

    public void SetData(int index, int id)
    {
        Index = index;
        // A null list makes UpdateMessage read the text from the NPC table by id.
        m_Text = null;
        m_NPCID = id;

        m_Second = UnityEngine.Random.Range(0, index) + 5;
    }

    private void SetMessage()
    {
        if (m_Text == null)
            return;

        MessageToken mess = new MessageToken(MessageTokenType.Freeword, m_Text[m_MessIndex]);
        if (Message == null)
        {
            Message = new MessageToken[1];
        }

        Message[0] = mess;
    }

    private void GetMessage()
    {
        IList<NpcData> npclist = global::Beltelio.Data.GameDb.From<NpcData>();
        var npcdatalist = npclist.ToList();
        var npcdata = npcdatalist.Find(obj => obj.Id == m_NPCID);
        if(npcdata == null)
        {
            return;
        }

        MessageToken mess = new MessageToken(MessageTokenType.Freeword, npcdata.Text);
        if (Message == null)
        {
            Message = new MessageToken[1];
        }

        Message[0] = mess;
    }
}
