/*
 * Runs the local side of a turn. It shows and times the turn plate, tracks the local player's
 * selected cards, sets the decide button, sends the chosen cards or a pass, and picks the round
 * winner. Game state comes from DaifugoSceneController.Instance: its received data is indexed by
 * global seat 0 to 3, and its desk holds the cards on the table. Init must run first because it
 * creates m_SelectedCards, which the other methods read and change. TurnSetup slides the plate in,
 * TurnActive starts its countdown, and UseSelectedCards and PlayerPassTurn send the choice and
 * slide the plate out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.MiniGames;
using ZendeTra;

public class DaifugoTurnManager : MonoBehaviour
{
	[SerializeField]
	private DaifugoCharacterController m_CharaCtrl;

	public DaifugoTurnTimeLimit m_TurnPlate;

	[SerializeField]
	private DaifugoDecideButton m_DecideBtn;

	/// <summary>
	/// Filled by ResultAct with the winner's bonus damage and each other seat's remaining card
	/// count.
	/// </summary>
	public LastRoundResult LastResult;

	/// <summary>
	/// Set by TurnActive from SearchCanUseCard, only on the local player's turn.
	/// </summary>
	public bool m_IsUse
	{
		get;
		private set;
	}

	public CardSheaf m_SelectedCards
	{
		get;
		private set;
	}

	public void Init()
	{
		this.m_SelectedCards = new CardSheaf();
		this.m_IsUse = true;
		this.m_TurnPlate.Init();
	}

	/// <summary>
	/// Decides whether the table is cleared before the next play. Any rule below that matches sets
	/// the result, and none clears it again. Example: no special play, a single card on the desk,
	/// no seat holds a joker, IsNumBack is true and the desk card is Three or lower in CardNumber
	/// order, so the table resets.
	/// </summary>
	public bool IsTableReset()
	{
		DaifugoSceneController.Instance.m_Desk.AlertMarkSet();

		CardSheaf stairsCards = DaifugoSceneController.Instance.m_Desk.OnDeskCards;
		bool isTableReset = false;
		bool isPeronCard = false;
		// isPeronCard is true when any of the four seats has a JokerCardCount above zero; only the
		// single-card rule below reads it.
		for (int i = 0; i < 4; i++)
		{
			if (DaifugoSceneController.Instance.m_RecvData.JokerCardCount[i] > 0)
			{
				isPeronCard = true;
			}
		}

		bool isIncrease = DaifugoSceneController.Instance.m_Desk.IsNumBack();

		if (DaifugoSceneController.Instance.m_RecvData.Special_Cut8)
		{
			isTableReset = true;
		}
		if (stairsCards.Type == CardType.NotUse)
		{
			//出し手の場の開始の為、リセット
			isTableReset = true;
		}
		// The rank limit depends on the play type. Stairs use Five or King, and multi-card sets
		// and singles use Three or Two. The limits are compared in CardNumber's enum order, and
		// IsNumBack picks which side applies.
		if (DaifugoSceneController.Instance.m_RecvData.Special_Stairs)
		{
			if (isIncrease)
			{
				if (stairsCards.Number <= CardNumber.Five)
				{
					isTableReset = true;
				}
			}
			else
			{
				if (stairsCards.Number >= CardNumber.King)
				{
					isTableReset = true;
				}
			}
		}
		else if (stairsCards.Pair > 1)
		{
			if (isIncrease)
			{
				if (stairsCards.Number <= CardNumber.Three)
				{
					isTableReset = true;
				}
			}
			else
			{
				if (stairsCards.Number >= CardNumber.Two)
				{
					isTableReset = true;
				}
			}
		}
		else if (isPeronCard == false)
		{
			if (isIncrease)
			{
				if (stairsCards.Number <= CardNumber.Three)
				{
					isTableReset = true;
				}
			}
			else
			{
				if (stairsCards.Number >= CardNumber.Two)
				{
					isTableReset = true;
				}
			}
		}

		// Finds the seat after the answerer and the starter's seat, each skipping seats whose
		// FoulCardCount is negative. If they match, the table resets. Example: answerer 3 gives
		// seat 0, FoulCardCount[0] of -1 moves on to 1, and starter 1 then matches. Both loops
		// need at least one seat with a nonnegative count, or they never end.
		int globalNextPlayer = (DaifugoSceneController.Instance.m_RecvData.AnswererIndex + 1) % 4;
		while (DaifugoSceneController.Instance.m_RecvData.FoulCardCount[globalNextPlayer] < 0)
		{
			globalNextPlayer = (globalNextPlayer + 1) % 4;
		}
		int globalTurnOwnerIndex = DaifugoSceneController.Instance.m_RecvData.StarterPlayer;
		while (DaifugoSceneController.Instance.m_RecvData.FoulCardCount[globalTurnOwnerIndex] < 0)
		{
			globalTurnOwnerIndex = (globalTurnOwnerIndex + 1) % 4;
		}
		if (globalTurnOwnerIndex == globalNextPlayer)
		{
			isTableReset = true;
		}

		return isTableReset;
	}

	/// <summary>
	/// Uses each CardID below Pair as an index into the local player's m_PlayerCards to unselect
	/// that card, and only then clears the sheaf.
	/// </summary>
	public void SelectedCardInit()
	{
		if (this.m_SelectedCards.Pair > 0)
		{
			for (int i = 0; i < this.m_SelectedCards.Pair; i++)
			{
				DaifugoSceneController.Instance.m_Desk.m_PlayerCards[DaifugoSceneController.Instance.m_Define.MyGlobalId][this.m_SelectedCards.CardID[i]].UnSelect(false);
			}
		}
		this.m_SelectedCards.Init();
	}

	/// <summary>
	/// Clears the selection and locks the hand. The turn and thinking character animations start
	/// without waiting; only the plate sliding in is awaited.
	/// </summary>
	public IEnumerator TurnSetup(int a_TurnGlobalId, int a_time)
	{
		DaifugoSceneController.Instance.m_Desk.AlertMarkSet();

		ActiveSelect(false);
		StartCoroutine(m_CharaCtrl.SetTurn(DaifugoSceneController.Instance.m_Define.GetLocalId(a_TurnGlobalId)));
		StartCoroutine(m_CharaCtrl.ThinkInTurn(DaifugoSceneController.Instance.m_Define.GetLocalId(DaifugoSceneController.Instance.m_RecvData.AnswererIndex)));
		yield return StartCoroutine(m_TurnPlate.Show(a_TurnGlobalId, a_time));
	}

	public void TurnActive(int a_TurnGlobalId, int a_time)
	{
		this.m_TurnPlate.SetTime(a_time);

		if (a_TurnGlobalId == DaifugoSceneController.Instance.m_Define.MyGlobalId)
		{
			this.m_IsUse = DaifugoSceneController.Instance.m_Desk.SearchCanUseCard(this.m_SelectedCards);

			// A first desk CardID of -1 marks an empty desk, which gets SetMode(false, false); a
			// desk with cards gets SetMode(true, false).
			if (DaifugoSceneController.Instance.m_Desk.OnDeskCards.CardID[0] == -1)
			{
				this.m_DecideBtn.SetMode(false, false);
			}
			else
			{
				this.m_DecideBtn.SetMode(true, false);
			}
		}
	}

	/// <summary>
	/// The selection is cleared either way, but only false changes the hand and button, disabling
	/// all of the local player's cards.
	/// </summary>
	public void ActiveSelect(bool a_flg)
	{
		this.SelectedCardInit();

		if (a_flg == true)
		{

		}
		else
		{
			DaifugoSceneController.Instance.m_Desk.AllSetActiveCard(DaifugoSceneController.Instance.m_Define.MyGlobalId, false);
			this.m_DecideBtn.SetMode(false, false);
		}
	}

	/// <summary>
	/// Moves from a_WinGlobalId, wrapping modulo 4, to the first seat that has no cards left and a
	/// nonnegative FoulCardCount; such a seat must exist or the loop never ends. Example: winner 2
	/// still has 3 cards, and seat 3 has 0 cards and a count of 0, so the result is 3, and
	/// LoseIndex becomes 0, 1, 2 with their card counts.
	/// </summary>
	public int ResultAct(int a_WinGlobalId)
	{
		while (DaifugoSceneController.Instance.m_RecvData.PlayerCardCount[a_WinGlobalId] > 0 ||
			   DaifugoSceneController.Instance.m_RecvData.FoulCardCount[a_WinGlobalId] < 0)
		{
			a_WinGlobalId = (a_WinGlobalId + 1) % 4;
		}

		if (a_WinGlobalId != DaifugoSceneController.Instance.m_Define.MyGlobalId)
		{
			int player = DaifugoSceneController.Instance.m_Define.GetLocalId(a_WinGlobalId);

			// The winner's local id minus one is the index passed to GetOpponent; a win by the
			// local player skips this call.
			m_CharaCtrl.GetOpponent(player - 1).WinRound();
		}

		LastResult = new LastRoundResult();
		LastResult.BonusDamage = DaifugoSceneController.Instance.m_RecvData.BornusDamage[a_WinGlobalId];
		LastResult.LoseIndex = new List<int>();
		LastResult.CurrentLoseCards = new List<int>();

		StartCoroutine(m_CharaCtrl.SetTurn(-1));

		for (int i = 0; i < 4; i++)
		{
			if (i != a_WinGlobalId)
			{
				LastResult.LoseIndex.Add(i);
				LastResult.CurrentLoseCards.Add(DaifugoSceneController.Instance.m_RecvData.PlayerCardCount[i]);
			}
		}

		return a_WinGlobalId;
	}

	/// <summary>
	/// Appends CardID at index Pair, so CardID must have room for one more entry, and then sets the
	/// decide button. A stairs play (the special is active, or the selection reads as STAIRS) needs
	/// at least 3 cards for SetMode(true, true). Other plays need at least as many cards as the
	/// desk holds, so on an empty desk (Pair 0) any selection qualifies. Below that, the button
	/// gets SetMode(true, false) when the desk has cards and SetMode(false, false) when it has
	/// none.
	/// </summary>
	public void AddSelectedCard(int CardID)
	{
		Debug.Log("AddSelectedCard");
		this.m_SelectedCards.GlobalID = DaifugoSceneController.Instance.m_Define.MyGlobalId;
		this.m_SelectedCards.CardID[this.m_SelectedCards.Pair] = CardID;
		this.m_SelectedCards.Pair++;

		var OnDeskCards = DaifugoSceneController.Instance.m_Desk.OnDeskCards;

		if (DaifugoSceneController.Instance.m_RecvData.Special_Stairs ||
			DaifugoSceneController.Instance.m_Desk.SelectStairs(this.m_SelectedCards) == SelectState.STAIRS)
		{
			if (m_SelectedCards.Pair >= 3)
			{
				this.m_DecideBtn.SetMode(true, true);
			}
			else
			{
				if (OnDeskCards.Pair > 0)
				{
					this.m_DecideBtn.SetMode(true, false);
				}
				else
				{
					this.m_DecideBtn.SetMode(false, false);
				}
			}
		}
		else
		{
			if (this.m_SelectedCards.Pair >= OnDeskCards.Pair)
			{
				this.m_DecideBtn.SetMode(true, true);
			}
			else
			{
				if (OnDeskCards.Pair > 0)
				{
					this.m_DecideBtn.SetMode(true, false);
				}
				else
				{
					this.m_DecideBtn.SetMode(false, false);
				}
			}
		}

		DaifugoSceneController.Instance.m_Desk.SearchCanUseCard(this.m_SelectedCards);
	}

	/// <summary>
	/// A selection that reads as stairs is dropped whole: the other cards are unselected and the
	/// sheaf is cleared. Otherwise only CardID is removed, and later entries shift left. Example:
	/// removing 9 from [5, 9, 12] gives [5, 12] with Pair 2, and a leftover 12 stays past Pair.
	/// Pair drops by one even when CardID is not found, so CardID must be in the selection.
	/// </summary>
	public void RemoveSelectedCard(int CardID)
	{
		if (DaifugoSceneController.Instance.m_Desk.SelectStairs(this.m_SelectedCards) == SelectState.STAIRS)
		{
			if (this.m_SelectedCards.Pair > 0)
			{
				for (int i = 0; i < this.m_SelectedCards.Pair; i++)
				{
					if (this.m_SelectedCards.CardID[i] != CardID)
					{
						DaifugoSceneController.Instance.m_Desk.m_PlayerCards[DaifugoSceneController.Instance.m_Define.MyGlobalId][this.m_SelectedCards.CardID[i]].UnSelect(false);
					}
				}
			}
			this.m_SelectedCards.Init();
			if (DaifugoSceneController.Instance.m_Desk.OnDeskCards.Pair > 0)
			{
				this.m_DecideBtn.SetMode(true, false);
			}
			else
			{
				this.m_DecideBtn.SetMode(false, false);
			}
		}
		else
		{
			for (int i = 0; i < this.m_SelectedCards.Pair; i++)
			{
				if (this.m_SelectedCards.CardID[i] == CardID)
				{
					this.m_SelectedCards.CardID[i] = -1;

					for (int j = i; j < this.m_SelectedCards.Pair - 1; j++)
					{
						this.m_SelectedCards.CardID[j] = this.m_SelectedCards.CardID[(j + 1)];
					}
				}
			}

			this.m_SelectedCards.Pair--;

			if (DaifugoSceneController.Instance.m_Desk.OnDeskCards.Pair > 0)
			{
				this.m_DecideBtn.SetMode(true, false);
			}
			else
			{
				this.m_DecideBtn.SetMode(false, false);
			}
		}

		DaifugoSceneController.Instance.m_Desk.SearchCanUseCard(this.m_SelectedCards);
	}

	public void UseSelectedCards()
	{
		// While a send is in progress, the selection is kept and nothing is sent.
		if (DaifugoSceneController.Instance.m_Define.Get_NowCommunication())
		{
			return;
		}

		DaifugoSceneController.Instance.Send_ChooseCard(m_SelectedCards);
		this.m_SelectedCards.Init();

		StartCoroutine(m_TurnPlate.Hide());
	}

	public IEnumerator PlayerPassTurn()
	{
		SelectedCardInit();

		DaifugoSceneController.Instance.Send_ChoosePass();

		yield return StartCoroutine(m_TurnPlate.Hide());
	}

	/// <summary>
	/// Does nothing until received data exists; the plate itself also ignores updates while it is
	/// hidden.
	/// </summary>
	public void UpdatePlayerTurnCountDown(float time)
	{
		if (DaifugoSceneController.Instance.m_RecvData == null)
		{
			return;
		}
		this.m_TurnPlate.TimeUpdate(time);
	}
}
