using System;
using System.Runtime.InteropServices;

namespace Solnelix.Net.Mln
{
	/// <summary>
	/// 遠隔インターフェース情報
	/// </summary>
	/// <remarks>
	/// 構造体は、早いため、読み取り専用のイミュータブル構造体としています。
	/// Value Objectとしては、MLNに依存するのは望ましくはないが、構造体なのでコストは小さいと判断。
	/// </remarks>
	[StructLayout(LayoutKind.Sequential)]
	public struct MlnEndpoint
	{
		/// <summary>
		/// インターフェースのID
		/// </summary>
		private readonly int _interfaceId;

		/// <summary>
		/// リモートPUID
		/// </summary>
		private readonly ulong _remotePuid;

		/// <summary>
		/// エンドポイントのインターフェース型情報
		/// </summary>
		private readonly Type _interfaceType;

		/// <summary>
		/// エンドポイント情報を初期化します。
		/// </summary>
		/// <param name="interfaceId">インターフェースID。</param>
		/// <param name="puid">リモートPUID。</param>
		/// <param name="type">型情報</param>
		public MlnEndpoint(int interfaceId, ulong puid, Type type)
		{
			_interfaceId = interfaceId;
			_remotePuid = puid;
			_interfaceType = type;
		}

		/// <summary>
		/// エンドポイントのインターフェースIDを取得します。
		/// </summary>
		public int InterfaceId
		{
			get
			{
				return _interfaceId;
			}
		}

		/// <summary>
		/// リモートPUIDを取得します。
		/// </summary>
		public ulong RemotePuid
		{
			get
			{
				return _remotePuid;
			}
		}

		/// <summary>
		/// インターフェースの型情報を取得します。
		/// </summary>
		public Type InterfaceType
		{
			get
			{
				return _interfaceType;
			}
		}

		/// <summary>
		/// オブジェクトが等価かを判定
		/// </summary>
		public override bool Equals(object obj)
		{
			// The hash uses only the interface ID. Equal endpoints share it, and endpoints that
			// differ only in PUID or type fall into one bucket.
			if (obj != null && obj is MlnEndpoint)
			{
				var record = (MlnEndpoint)obj;
				// Equal only when interface ID, interface type and remote PUID all match.
				return this.InterfaceId == record.InterfaceId && this.InterfaceType == record.InterfaceType && this.RemotePuid == record.RemotePuid;
			}

			return false;
		}

		/// <summary>
		/// ハッシュコードを取得
		/// </summary>
		public override int GetHashCode()
		{
			// Dictionary の Hash に登録されるのは、複数のエンドポイントに接続可能な master だけなので、
			// この値で十分
			return this.InterfaceId.GetHashCode();
		}
	}
}
