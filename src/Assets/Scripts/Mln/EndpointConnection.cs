namespace Solnelix.Net.Mln
{
	/// <summary>
	/// エンドポイント接続情報
	/// </summary>
	internal class EndpointConnection
	{
		/// <summary>
		/// 接続IDを指定して初期化します。
		/// </summary>
		/// <param name="id">接続ID。</param>
		public EndpointConnection(ulong id)
		{
			// Set only here; the private setter keeps the ID fixed after construction.
			Id = id;
		}

		/// <summary>
		/// 接続IDを取得します。
		/// </summary>
		public ulong Id
		{
			get;
			private set;
		}
	}
}
