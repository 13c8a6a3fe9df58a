/*
 * Maps a MiniGameType value to a concrete game and starts it through MiniGame.StartNew, so the
 * same single-game rule applies and a call while another game is running throws.
 */
using System;
using Beltelio.Practices.ServiceLocation;
using UnityEngine;
using Solnelix.Models;
using Solnelix.Net;
using Solnelix.Net.Mln;
using Solnelix.Net.Services;

namespace Solnelix.MiniGames
{
    public static class MiniGameFactory
    {
        public static MiniGame Create(MiniGameType gameType)
        {
            switch (gameType)
            {
                case MiniGameType.TruckRunner:
                    return MiniGame.StartNew<TruckRunner>();
                case MiniGameType.ChainSlot:
                    return MiniGame.StartNew<ChainSlot>();
                case MiniGameType.MagicalWord:
                    // MagicalWord is mapped to MagicalFire.
                    return MiniGame.StartNew<MagicalFire>();
                case MiniGameType.DAIFUGO:
                    return MiniGame.StartNew<DaifugoGame>();
                case MiniGameType.BINGO:
                    return MiniGame.StartNew<BingoGame>();
                case MiniGameType.LOBBY:
                    return MiniGame.StartNew<LobbyRunner>();
                default:
                    // Any value without a case, including LOBBY-like values not listed, is
                    // rejected with an ArgumentException.
                    throw new ArgumentException("Invalid game type.");
            }
        }
    }
}
