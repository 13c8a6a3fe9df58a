/*
 * Wraps one NPC in a small phase machine driven by DownloadNPCManager. Finished stops the NPC's
 * action and arms phase 1. UpdateTimer then counts calls until the delay passes, plays the given
 * animations and, when they complete, sets the end flag and returns the NPC to StandAnime.
 */
using UnityEngine;


public class DownloadNPC
{
    private NPC m_NPC;
    private int m_Phase;
    private bool m_End;

    private float m_Frame;
    private float m_Delay;

    private string[] m_Anims;

	private void Start () {
        m_Phase = 0;
        m_End = false;
	}

    public void UpdateTimer() {
        switch( m_Phase ) {
            case 0:
            break;

            //とりあえず飛んどきます
            case 1:

            // m_Frame counts UpdateTimer calls, not seconds: with a delay of 5 the animations
            // start on the sixth call, and the phase moves to 2 so they start only once.
            m_Frame++;
            if( m_Frame > m_Delay ) {
                m_NPC.PlayAnime( m_Anims, () => {
                    //完了フラグを立てておいて、しばらくしたら勝手に終わる
                    m_End = true;
                    m_NPC.PlayAnime( "StandAnime", 0.0f );
                } );

                m_Phase++;
            }

            break;

            //動かない
            case 2:
            break;
        }
    }

    public void RandomAction() {
        if( m_NPC != null ) {
            m_NPC.RandomAction();
        }
    }

    /// <summary>
    /// Resets the counter on each call, so calling again restarts the wait with the new animations
    /// and delay.
    /// </summary>
    public void Finished( string[] anims, float delay ) {
        if( m_NPC != null ) {
            m_NPC.StopAction();
        }
        m_Frame = 0.0f;
        m_Delay = delay;
        m_Anims = anims;
        m_Phase = 1;
    }

    public bool IsFinished() {
        return m_End;
    }

    public void SetNPC( NPC npc ) { m_NPC = npc; }
}
