// Stand-in for mln.EndianStream (mln realtime library): a byte stream that writes and reads numbers in a fixed byte order.
using System;
using System.IO;

namespace mln
{
	public class EndianStream
	{
		public enum STREAM_ENDIAN { LITTLE_ENDIAN, BIG_ENDIAN }

		readonly MemoryStream m_Data;
		readonly bool m_Big;

		public EndianStream(STREAM_ENDIAN endian)
		{
			m_Data = new MemoryStream();
			m_Big = endian == STREAM_ENDIAN.BIG_ENDIAN;
		}

		public EndianStream(byte[] data, STREAM_ENDIAN endian)
		{
			m_Data = new MemoryStream(data, false);
			m_Big = endian == STREAM_ENDIAN.BIG_ENDIAN;
		}

		public byte[] ToArray() { return m_Data.ToArray(); }

		public long Remaining { get { return m_Data.Length - m_Data.Position; } }

		void Write(byte[] bytes)
		{
			if (m_Big == BitConverter.IsLittleEndian) Array.Reverse(bytes);
			m_Data.Write(bytes, 0, bytes.Length);
		}

		byte[] Read(int count)
		{
			var bytes = new byte[count];
			if (m_Data.Read(bytes, 0, count) != count) throw new EndOfStreamException("mln: packet too short");
			if (m_Big == BitConverter.IsLittleEndian) Array.Reverse(bytes);
			return bytes;
		}

		public void put(byte v) { m_Data.WriteByte(v); }
		public void put(bool v) { m_Data.WriteByte(v ? (byte)1 : (byte)0); }
		public void put(short v) { Write(BitConverter.GetBytes(v)); }
		public void put(ushort v) { Write(BitConverter.GetBytes(v)); }
		public void put(int v) { Write(BitConverter.GetBytes(v)); }
		public void put(uint v) { Write(BitConverter.GetBytes(v)); }
		public void put(long v) { Write(BitConverter.GetBytes(v)); }
		public void put(ulong v) { Write(BitConverter.GetBytes(v)); }
		public void put(float v) { Write(BitConverter.GetBytes(v)); }
		public void put(double v) { Write(BitConverter.GetBytes(v)); }
		public void putBytes(byte[] v) { m_Data.Write(v, 0, v.Length); }

		public void get(out byte v) { v = Read(1)[0]; }
		public void get(out bool v) { v = Read(1)[0] != 0; }
		public void get(out short v) { v = BitConverter.ToInt16(Read(2), 0); }
		public void get(out ushort v) { v = BitConverter.ToUInt16(Read(2), 0); }
		public void get(out int v) { v = BitConverter.ToInt32(Read(4), 0); }
		public void get(out uint v) { v = BitConverter.ToUInt32(Read(4), 0); }
		public void get(out long v) { v = BitConverter.ToInt64(Read(8), 0); }
		public void get(out ulong v) { v = BitConverter.ToUInt64(Read(8), 0); }
		public void get(out float v) { v = BitConverter.ToSingle(Read(4), 0); }
		public void get(out double v) { v = BitConverter.ToDouble(Read(8), 0); }

		public byte[] getBytes(int count)
		{
			var bytes = new byte[count];
			if (m_Data.Read(bytes, 0, count) != count) throw new EndOfStreamException("mln: packet too short");
			return bytes;
		}
	}
}
