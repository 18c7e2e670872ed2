// Stand-in for the game server: the frame the game's MsgHead describes (data_len, protocol_id, CRC-64 check, body).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	/// <summary>A reply or push being written: header first, then the body; Bytes fills in length and CRC.</summary>
	public class Frame
	{
		// The seed MsgHead puts in the checksum slot before hashing.
		const ulong Seed = 84787443331725349ul;
		readonly ByteArray ba = new ByteArray();
		public readonly uint id;

		public Frame(uint id)
		{
			this.id = id;
			ba.write(0u);
			ba.write(id);
			ba.write(Seed);
		}

		public Frame U8(byte v) { ba.write(v); return this; }
		public Frame I8(sbyte v) { ba.write(v); return this; }
		public Frame U16(ushort v) { ba.write(v); return this; }
		public Frame U32(uint v) { ba.write(v); return this; }
		public Frame I32(int v) { ba.write(v); return this; }
		public Frame U64(ulong v) { ba.write(v); return this; }
		public Frame F32(float v) { ba.write(v); return this; }
		public Frame Str(string v) { ba.write(v ?? string.Empty); return this; }

		/// <summary>A list: its count (2 bytes), then each item written by the action.</summary>
		public Frame List<T>(ICollection<T> items, Action<Frame, T> write)
		{
			ba.write((ushort)items.Count);
			foreach (T item in items)
				write(this, item);
			return this;
		}

		public byte[] Bytes()
		{
			ba.update((uint)(ba.size - 4), 0);
			ba.update(Crc64.CRC64.Compute(ba.getBytes()), 8);
			return ba.getBytes();
		}
	}

	/// <summary>A request read from a frame: the header is checked, then fields are read in order.</summary>
	public class Request
	{
		readonly ByteArray ba;
		public readonly uint id;

		public Request(byte[] frame)
		{
			ba = new ByteArray(frame);
			uint len = 0;
			ulong check = 0;
			ba.read(ref len);
			ba.read(ref id);
			ba.read(ref check);
		}

		/// <summary>The CRC-64 of the frame with the seed back in the checksum slot.</summary>
		public static bool Valid(byte[] frame)
		{
			ByteArray read = new ByteArray(frame, 8);
			ulong check = 0;
			read.read(ref check);
			byte[] copy = (byte[])frame.Clone();
			ByteArray seed = new ByteArray();
			seed.write(84787443331725349ul);
			Array.Copy(seed.getBytes(), 0, copy, 8, 8);
			return Crc64.CRC64.Compute(copy) == check;
		}

		public byte U8() { byte v = 0; ba.read(ref v); return v; }
		public sbyte I8() { sbyte v = 0; ba.read(ref v); return v; }
		public ushort U16() { ushort v = 0; ba.read(ref v); return v; }
		public uint U32() { uint v = 0; ba.read(ref v); return v; }
		public ulong U64() { ulong v = 0; ba.read(ref v); return v; }
		public float F32() { float v = 0; ba.read(ref v); return v; }
		public string Str() { string v = string.Empty; ba.read(ref v); return v; }

		public List<uint> ListU32()
		{
			List<uint> list = new List<uint>();
			ushort n = U16();
			for (int i = 0; i < n; i++)
				list.Add(U32());
			return list;
		}
	}
}
