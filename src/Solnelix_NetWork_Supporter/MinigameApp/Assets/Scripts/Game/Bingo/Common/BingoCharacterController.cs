/*
 * Runs the bingo card presentation for the player's own block and the opponent blocks. Each block
 * has a local slot, 0 for MyBlock and i+1 for Opponents[i], which m_Define maps to the global
 * index used by Players and BingoRuleController. The coroutines sequence the card entry, turn
 * highlights, bingo and reach effects, and the move to battle, each awaited in turn. Bingo and
 * reach effects spawn a prefab inside the block, dim a shared curtain, and poll the effect until
 * its clip ends. The cheat (X-ray) skill methods work out per-block counts from player skill
 * states and wait for the longest block animation.
 */
using Solnelix.MiniGames;
using Solnelix.Models;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bingo
{
	public class BingoCharacterController : MonoBehaviour
	{
		public BingoOpponentController[]	Opponents;	///	自キャラを除く敵
		public BingoMyBlockController		MyBlock;	///	自キャラのブロック

		/// <summary>
		/// Effect prefabs are picked by count minus one, capped at 3; index 3 is the variant that
		/// also shows the actual count.
		/// </summary>
		[SerializeField]	private GameObject[]	m_Reach;
		[SerializeField]	private GameObject[]	m_Bingo;
		
		/// <summary>
		/// Shared dimming overlay, faded to half alpha behind each bingo or reach effect and hidden
		/// afterwards.
		/// </summary>
		[SerializeField]	private UISprite		m_Curtain;

		/// <summary> 初期化 </summary>
		public void Init(IList<GamePlayer> Players)
		{
			// Slot 0 is always the player's own block; m_Define turns each local slot into the
			// global index into Players.
			MyBlock.Init(0, Players[BingoQuizSceneController.Instance.m_Define.GetGlobalId(0)].Avatar.Skills);

			for(int i=0; i<Opponents.Length; ++i)
			{
				// Opponent i takes local slot i+1, so Opponents[0] is slot 1.
				Opponents[i].Init(i+1, Players[BingoQuizSceneController.Instance.m_Define.GetGlobalId(i+1)].Avatar.Skills);
			}
		}

		/// <summary> 初期化 </summary>
		private void Setup()
		{
			// Private, and called only from IStartBeginAnim before the cards are shown.
			MyBlock.Setup(PLAYERSTATUS_TYPE.BINGO_PLAYER);
            
            for(int i=0; i<Opponents.Length; ++i)
			{
				Opponents[i].Setup(PLAYERSTATUS_TYPE.BINGO_OPPONENT);
			}
		}

		public void CheckCallvalue()
		{			
			// 自キャラのブロック
			MyBlock.CheckCallvalue();

			// 敵キャラのブロック
			for(int i=0; i<Opponents.Length; ++i)
			{
				Opponents[i].CheckCallvalue();
			}
		}

		public void CloseBallom()
		{
			MyBlock.IsInMark( false );
			for( int i=0; i<Opponents.Length; ++i )
			{
				Opponents[i].IsInMark( false );
			}
		}
		
		/// ボタン有効無効
        public void ButtonEnable( bool l_flg)
        {
        	MyBlock.ButtonEnable( l_flg );
        }


		/// 敵キャラの数字表示の有効無効
		public void OpponentsNumEnable(bool l_flg)
        {
			for(int i=0; i<Opponents.Length; ++i)
            {
                Opponents[i].NumEnable(l_flg);
            }
        }


		public IEnumerator ICheckBingo()
		{
			// Blocks are checked in slot order and each animation is awaited, so several bingos
			// found in one call play one after another.
			if( MyBlock.Bingo() )
			{//自分のビンゴ
				MyBlock.IsInMark( true );
				yield return StartCoroutine(IBingoAnim(0, BingoRuleController.Instance.BingoCount[MyBlock.m_GlobalId], MyBlock.m_BlockArea));
			}
			
			for( int i=0; i<Opponents.Length; ++i )
			{
				if( Opponents[i].Bingo() )
				{//敵のビンゴ
					Opponents[i].IsInMark( true );
					yield return StartCoroutine(IBingoAnim(i+1, BingoRuleController.Instance.BingoCount[Opponents[i].m_GlobalId], Opponents[i].m_BlockArea ));
				}
			}
		}
		
		IEnumerator IBingoAnim(int a_LocalId, int a_Num, GameObject a_obj)
		{
			if(SoundManager.Instance!=null){
				SoundManager.Instance.PlaySE("Sound/SE/se_bingo_call", 1f, false);
			}
			
			// Picks the prefab from the bingo count: 2 bingos gives index 1; a count of 4 or more
			// uses index 3, whose NumberDisplaySet shows the real count, e.g. 6.
			int l_BingoNum =  a_Num - 1;
			if( l_BingoNum >= 3 )
			{
				l_BingoNum = 3;
			}
			
			GameObject obj = NGUITools.AddChild(a_obj, m_Bingo[l_BingoNum]);
			obj.transform.parent = a_obj.transform;
		    obj.transform.localPosition = Vector3.zero;
		    
 	      	BingoReachEffectController ctrl=obj.GetComponent<BingoReachEffectController>();
		   	ctrl.Init();
		   
		   	//リーチN回の0回目→「(Nが０のとき)ビンゴ」に差し替わり
		   	if(l_BingoNum==3){
				obj.GetComponent<NumberDisplaySet>().Init(a_Num, 2);
			}
		   
			m_Curtain.gameObject.SetActive( true );
			m_Curtain.alpha = 0.0f;
			// Moves the turn highlight to the block that scored while its effect plays.
			yield return StartCoroutine( IStartTurnAnim( BingoQuizSceneController.Instance.m_Define.GetGlobalId(a_LocalId) ) );
			HOTween.To(m_Curtain, 0.2f, new TweenParms().Prop("alpha", 0.5f ) );
			// Short pause, then the loop below waits frame by frame until the effect's clip ends;
			// with no Animation component it ends at once.
			yield return new WaitForSeconds(0.1f);
			
		   while( ctrl.IsPlay() )  yield return 0;
		   
		   	HOTween.To(m_Curtain, 0.2f, new TweenParms().Prop("alpha", 0.0f ) );

			// The effect is destroyed while the curtain fades out; the 0.2 s wait matches that
			// fade before the curtain is hidden.
			Destroy(obj);
			
			yield return new WaitForSeconds(0.2f);
			m_Curtain.gameObject.SetActive( false );
		}
		
		public IEnumerator ICheckReach()
		{
			if( MyBlock.Reach() )
			{//自分がリーチ
				yield return StartCoroutine(IReachAnim(0, BingoRuleController.Instance.ReachCount[MyBlock.m_GlobalId], MyBlock.m_BlockArea));
			}
			
			for( int i=0; i<Opponents.Length; ++i )
			{
				if( Opponents[i].Reach() )
				{//敵のリーチ
					// Only opponent cards are enlarged during their reach effect, and they return
					// to normal size once it ends.
					Opponents[i].IsEvent( true );
					yield return StartCoroutine(IReachAnim(i+1, BingoRuleController.Instance.ReachCount[Opponents[i].m_GlobalId], Opponents[i].m_BlockArea ));
					Opponents[i].IsEvent( false );
				}
			}
		}
		
		IEnumerator IReachAnim(int a_LocalId, int a_Num, GameObject a_obj)
		{
			if(SoundManager.Instance!=null){
				SoundManager.Instance.PlaySE("Sound/SE/se_bingo_reach", 1f, false);
			}
			
			// A reach count of 0 or less ends the coroutine here, after the sound has already
			// played, with no effect or curtain. Other counts map to prefabs as in IBingoAnim.
			int l_ReachNum =  a_Num - 1;
			if( l_ReachNum < 0 )
			{
				yield break;
			}
			
			if( l_ReachNum >= 3 )
			{
				l_ReachNum = 3;
			}
			
			GameObject obj= NGUITools.AddChild(a_obj,m_Reach[l_ReachNum]);
			obj.transform.parent = a_obj.transform;
		    obj.transform.localPosition = Vector3.zero;
		    
 	      	BingoReachEffectController ctrl=obj.GetComponent<BingoReachEffectController>();
		   	ctrl.Init();
		   	
		   	if(l_ReachNum==3){
				obj.GetComponent<NumberDisplaySet>().Init(a_Num, 2);
			}
		   	
			m_Curtain.gameObject.SetActive( true );
			m_Curtain.alpha = 0.0f;
			yield return StartCoroutine( IStartTurnAnim( BingoQuizSceneController.Instance.m_Define.GetGlobalId(a_LocalId) ) );
			HOTween.To(m_Curtain, 0.2f, new TweenParms().Prop("alpha", 0.5f ) );
			yield return new WaitForSeconds(0.1f);
			
		   while( ctrl.IsPlay() )  yield return 0;
			
			HOTween.To(m_Curtain, 0.2f, new TweenParms().Prop("alpha", 0.0f ) );
			
			Destroy(obj);
			
		   	// Unlike IBingoAnim, the turn highlight goes back to the player whose turn it is
		   	// before the curtain is hidden.
		   	yield return StartCoroutine( IStartTurnAnim( BingoRuleController.Instance.CurrentTurn  ) );
		   	
		   	m_Curtain.gameObject.SetActive( false );
		}
		
		/// 開始時のアニメ
		public IEnumerator IStartBeginAnim()
		{	
			Setup();

			//カードリセット
			for(int i=0; i<Opponents.Length; ++i) 
			{
				// Cards are parked before entry: opponents at y 900 and hidden, the own card at
				// scale 0 and y -260, so the tweens below bring them in.
				Opponents[i].m_Card.transform.localPosition = new Vector3(Opponents[i].m_Card.transform.localPosition.x, 900, 0);		
				Opponents[i].gameObject.SetActive(false);
			}
			
			MyBlock.m_Card.transform.localScale = Vector3.zero;
			MyBlock.m_Card.transform.localPosition = new Vector3(0,-260,0);
			MyBlock.gameObject.SetActive(false);

			// Opponents slide down to y 395 one by one, 0.2 s apart, before the own card scales
			// up.
			for(int i=0; i<Opponents.Length; ++i) 
			{
				if(SoundManager.Instance!=null){
					SoundManager.Instance.PlaySE("Sound/SE/se_bingo_card_in", 1f, false);
				}
				Opponents[i].gameObject.SetActive(true);
				HOTween.To(Opponents[i].m_Card.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(Opponents[i].m_Card.transform.localPosition.x, 395, 0) ).Ease(EaseType.EaseOutBack) );
				yield return new WaitForSeconds(0.2f);
			}			
			
			yield return new WaitForSeconds(0.1f);
			
			//プレイヤー
			if(SoundManager.Instance!=null){
				SoundManager.Instance.PlaySE("Sound/SE/se_bingo_card_in", 1f, false);
			}
			MyBlock.gameObject.SetActive(true);
			HOTween.To(MyBlock.m_Card.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack) );
			
			yield return new WaitForSeconds(0.3f);
			
			MyBlock.ShowWhenBegin();
			
			for(int i=0; i<Opponents.Length; ++i)
			{
				Opponents[i].ShowWhenBegin();
			}
			
			// Reapplies the X-ray displays once all cards are visible.
			StayRound_SkillEffect_Cheat();
			
			yield return new WaitForSeconds(1.5f);
		}

		/// ターン開始アニメ
		public IEnumerator IStartTurnAnim(int a_GlobalId)
		{
			// Only blocks whose global id matches get the turn highlight and all others are
			// cleared, so an id that matches no block clears every block.
			if( a_GlobalId == MyBlock.m_GlobalId )
			{
				MyBlock.IsInTurn(true);
			}
			else
			{
				MyBlock.IsInTurn(false);
			}
			
			for(int i=0; i<Opponents.Length; ++i)
			{
				if( a_GlobalId == Opponents[i].m_GlobalId )
				{
					Opponents[i].IsInTurn(true);
				}
				else
				{
					Opponents[i].IsInTurn(false);
				}
			}
			yield return new WaitForSeconds(0.3f);
		}
		
		/// バトルへの切り替えアニメ
		public IEnumerator IChangeToBattle()
		{
			// Highlights are cleared first; after 0.5 s the own card moves to y -1000 and
			// opponents back to y 900 while each block is closed.
			MyBlock.IsInTurn(false);
			for(int i=0; i<Opponents.Length; ++i)
			{
				Opponents[i].IsInTurn(false);
			}			
			yield return new WaitForSeconds(0.5f);
						
			HOTween.To(MyBlock.m_Card.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -1000, 0) ) );
			for(int i=0; i<Opponents.Length; ++i) 
			{
				HOTween.To(Opponents[i].m_Card.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(Opponents[i].m_Card.transform.localPosition.x, 900, 0) ) );
				Opponents[i].Close();
			}
			MyBlock.Close();
			
			yield return new WaitForSeconds(0.3f);
		}
				
		/************************************************************************************************
		スキル演出開始
		************************************************************************************************/
		//各キャラの演出を流して、少し待機
		public IEnumerator Popup_SkillEffect_Cheat(int a_GlobalId,int a_turn)
		{
			// Each block's effect starts in parallel and is not awaited; the caller waits only the
			// fixed 0.5 s. Blocks whose player is out are skipped.
			for(int i=0; i<Opponents.Length; ++i)
			{
				if( BingoQuizSceneController.Instance.m_Define.IsGameOver(Opponents[i].m_GlobalId) ){
					continue;
				}
				StartCoroutine(Opponents[i].Popup_SkillEffect_Cheat(a_GlobalId,a_turn));
			}
			
			if( ! BingoQuizSceneController.Instance.m_Define.IsGameOver(MyBlock.m_GlobalId) )
			{
				StartCoroutine(MyBlock.Popup_SkillEffect_Cheat(a_GlobalId,a_turn));
			}
			
			yield return new WaitForSeconds(0.5f);
		}
		
		public IEnumerator Update_SkillEffect_Cheat()
		{
			// Arrays are indexed by local slot: 0 is MyBlock and 1 to 3 are Opponents[0] to
			// Opponents[2]. Old values record the counts the blocks show now; Now values are
			// rebuilt from skill states.
			int[] l_My_OldShowNum = new int[4];
			int[] l_My_NowShowNum = new int[4];
			int[] l_Opponent_OldShowNum = new int[4];
			int[] l_Opponent_NowShowNum = new int[4];
			
			
			for (int i = 0; i < 4; ++i)
			{
				if( i == 0 ){
					l_My_OldShowNum[i] = MyBlock.My_XRay_Count;
					l_Opponent_OldShowNum[i] = MyBlock.Opponent_XRay_Count;
				}else{
					l_My_OldShowNum[i] = Opponents[i - 1].My_XRay_Count;
					l_Opponent_OldShowNum[i] = Opponents[i-1].Opponent_XRay_Count;
				}
				l_My_NowShowNum[i] = 0;
				l_Opponent_NowShowNum[i] = 0;
			}

		    //ビンゴに後、影響が出ないように、Viewの開放部は反映させない
			for( int index = 0;index < 4; ++index )
			{
				// Walks the players by local slot and looks only at their X-ray skills.
				int l_Global = BingoQuizSceneController.Instance.m_Define.GetGlobalId(index);
				GamePlayer l_Player = BingoQuizSceneController.Instance.m_RecvData.Players[l_Global];

                for( int i=0; i<l_Player.Avatar.Skills.Length; ++i )
                {
                    if( l_Player.Avatar.Skills[i].EffectType == SkillEffectType.BINGO_XRAY
                        || l_Player.Avatar.Skills[i].EffectType == SkillEffectType.BINGO_START_XRAY)
                    {
                        //データ保存
						if(index == 0){
							// The local player's X-ray state goes to every opponent slot that was
							// showing own X-ray counts, keeping the largest state. Example: slot 2
							// showed 2 and the state is now 1, so slot 2 gets 1.
							for(var j=1; j<4; j++){
								if( l_My_OldShowNum[j] <= 0 ){ continue; }
								if( l_My_NowShowNum[j] < l_Player.State.SkillState[i] ){
									l_My_NowShowNum[j] = l_Player.State.SkillState[i];
								}
							}
						}else{
							// Another player's X-ray state applies to every other slot, its own
							// skipped, that was showing opponent X-ray counts, again keeping the
							// largest.
							for(var j=0; j<4; j++){
								if( index == j ){ continue; }
								if( l_Opponent_OldShowNum[j] <= 0 ){ continue; }
								if( l_Opponent_NowShowNum[j] < l_Player.State.SkillState[i] ) {
									l_Opponent_NowShowNum[j] = l_Player.State.SkillState[i];
								}
							}
						}
						
                        // 画面内容更新
                        if( l_Player.State.SkillState[i] > 0 )
                        {
                            // A positive state updates the skill icon's number; zero or less
                            // removes the icon.
                            BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[l_Global].UpdateNum_SkillIcon( i, l_Player.State.SkillState[i] );                           
                        }
                        else
                        {
                            BingoQuizSceneController.Instance.m_Define.m_PlayerStatus[l_Global].PopOut_SkillIcon( i );
                        }
                    }
                }
			}
			
			// l_time keeps the longest duration any block returns, so the coroutine waits once for
			// all of them.
			float l_time = 0f;
			for (int i = 0; i < 4; ++i) 
			{
				float l_outTime = 0f;
				BingoCardBase l_Card;
				if(i==0){
					l_Card = MyBlock;
				}else{
					l_Card = Opponents[i-1];
				}

				// A block whose player is out but would still get a count is passed zeros and
				// skipped; if it would get none, it falls through to the normal check below.
				if( BingoQuizSceneController.Instance.m_Define.IsGameOver(l_Card.m_GlobalId) )
				{
					if(l_My_NowShowNum[i]>0 || l_Opponent_NowShowNum[i]>0)
					{
						l_outTime = l_Card.Stay_SkillEffect_Cheat(0,0);
						if(l_outTime>l_time){
							l_time = l_outTime;
						}
						continue;
					}
				}
				
				// Only blocks that were showing something are updated; one that now gets 0 from
				// both arrays is passed zeros.
				if(l_My_OldShowNum[i]>0 || l_Opponent_OldShowNum[i]>0){
					l_outTime = l_Card.Stay_SkillEffect_Cheat(l_My_NowShowNum[i],l_Opponent_NowShowNum[i]);
					if(l_outTime>l_time){
						l_time = l_outTime;
					}
				}
			}
			
			if(l_time>0){
				yield return new WaitForSeconds(l_time);
			}
			
			yield break;
		}
		
		public void StayRound_SkillEffect_Cheat()
		{
			// Own X-ray wins: a block with own counts only enables its numbers; otherwise one with
			// opponent X-ray animates in. Blocks of players who are out are skipped.
			for (int i = 0; i < 4; ++i) 
			{
				int l_My_XRay = 0;
				int l_Opponent_XRay = 0;
				BingoCardBase l_Card;
				if(i==0){
					l_My_XRay = MyBlock.My_XRay_Count;
					l_Opponent_XRay = MyBlock.Opponent_XRay_Count;
					l_Card = MyBlock;
				}else{
					l_My_XRay = Opponents[i - 1].My_XRay_Count;
					l_Opponent_XRay = Opponents[i - 1].Opponent_XRay_Count;
					l_Card = Opponents[i - 1];
				}

				if( BingoQuizSceneController.Instance.m_Define.IsGameOver(l_Card.m_GlobalId) )
				{
					continue;
				}
				
				if(l_My_XRay>0){
					l_Card.NumEnable(true);
					continue;
				}
				
				if(l_Opponent_XRay>0){
					StartCoroutine(l_Card.AnimIn());
					continue;
				}
			}
		}
		
		public void EndRound_SkillEffect_Cheat()
		{
			// Slot 0 is MyBlock and slots 1 to 3 are Opponents[i-1]; blocks of players who are out
			// are skipped.
			for (int i = 0; i < 4; ++i) 
			{
				if(i==0){
					if( BingoQuizSceneController.Instance.m_Define.IsGameOver( MyBlock.m_GlobalId) ) continue;
					StartCoroutine(MyBlock.AnimOut());
				}else{
					if( BingoQuizSceneController.Instance.m_Define.IsGameOver( Opponents[i - 1].m_GlobalId) ) continue;
					StartCoroutine(Opponents[i - 1].AnimOut());
				}
			}
		}

		#region シールド演出
		
		public IEnumerator Popup_SkillEffect_Defender(int a_GlobalId)
		{
			// Turns the global id into a local slot so the shield effect plays on the right block,
			// with slot 0 the own block.
			int l_LocalId = BingoQuizSceneController.Instance.m_Define.GetLocalId(a_GlobalId);
			
			if( l_LocalId == 0 )
			{
				yield return StartCoroutine(MyBlock.Popup_SkillEffect_Defender());
			}
			else
			{
				yield return StartCoroutine(Opponents[l_LocalId-1].Popup_SkillEffect_Defender());
			}
		}
		
		public IEnumerator Popup_SkillEffect_Charge(int a_GlobalId)
		{
			// Same slot lookup as the shield effect, for the charge effect.
			int l_LocalId = BingoQuizSceneController.Instance.m_Define.GetLocalId(a_GlobalId);
			
			if( l_LocalId == 0 )
			{
				yield return StartCoroutine(MyBlock.Popup_SkillEffect_Charge());
			}
			else
			{
				yield return StartCoroutine(Opponents[l_LocalId-1].Popup_SkillEffect_Charge());
			}
		}
		
		#endregion
	}
}
