/*
 * Round result built by ResultAct: the winner's bonus damage and the losing seats with their card
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.MiniGames;
using ZendeTra;

public class LastRoundResult
{
	public int BonusDamage;
	public List<int> LoseIndex;
	public List<int> CurrentLoseCards;
}
