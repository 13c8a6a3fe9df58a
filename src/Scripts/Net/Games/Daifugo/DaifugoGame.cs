/// <summary>
/// YP-DaifugoGame.cs
/// 大富豪（モックなし）
/// </summary>
using UnityEngine;
using Solnelix.Models;
using Newtonsoft.Json;
using Solnelix.Net.Services;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// このゲーム固有の処理
	/// </summary>
	public class DaifugoGame : TurnBasedMiniGame<
		DaifugoData, 			// MyGameNameData
		DaifugoGameInfoData, 	// MyGameNameGameData
		DaifugoStateData,		// MyGameNameStateData
		CommonQuizResultData<DaifugoData, DaifugoStateData>,	// CommonQuizResultData<MyGameNameData, MyGameNameStateData>
		CommonQuizSelectionResultData<			// CommonQuizSelectionResultData<MyGameNameData>
			DaifugoData>
		>
	{
	}
}
