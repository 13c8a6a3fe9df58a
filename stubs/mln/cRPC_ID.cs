// Stand-in for mln.cRPC_ID (mln realtime library): strings in RPC packets, as a 4-byte byte count and UTF-8 bytes.
using System.Text;

namespace mln
{
	public static class cRPC_ID
	{
		public static void SetStringToStream(string value, EndianStream stream, uint size)
		{
			stream.put(size);
			stream.putBytes(Encoding.UTF8.GetBytes(value ?? string.Empty));
		}

		public static uint GetStringFromStream(out string value, EndianStream stream, out uint readSize)
		{
			uint size;
			stream.get(out size);
			value = Encoding.UTF8.GetString(stream.getBytes((int)size));
			readSize = size;
			return 4 + size;
		}
	}
}
