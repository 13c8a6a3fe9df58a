// Stand-in for mln.PACKET_HEADER (mln realtime library): the RPC packet header (function type, destination interface,
// source address = connection id, payload size), 22 bytes.
namespace mln
{
	public struct PACKET_HEADER
	{
		public uint type;
		public ulong dadr;
		public ulong sadr;
		public ushort size;

		public void put(EndianStream stream)
		{
			stream.put(type);
			stream.put(dadr);
			stream.put(sadr);
			stream.put(size);
		}

		public void get(EndianStream stream)
		{
			stream.get(out type);
			stream.get(out dadr);
			stream.get(out sadr);
			stream.get(out size);
		}
	}
}
