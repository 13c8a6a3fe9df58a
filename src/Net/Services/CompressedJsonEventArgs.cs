/*
 * Event arguments that carry a JSON string; game-start notifications reuse this type unchanged
 * through a sealed subclass.
 */
using System;

namespace Solnelix.Net.Services {
    /// <summary>
    /// プロセス間メッセージのイベント引数のベースクラス
    /// </summary>
    public class CompressedJsonEventArgs : EventArgs
    {
        internal CompressedJsonEventArgs(string json)
        {
            Json = json;
        }
        
        public string Json { get; private set; }
    }

    internal sealed class GameStartedEventArgs : CompressedJsonEventArgs
    {
		internal GameStartedEventArgs(string json):base(json){
		
		}
    }
}
