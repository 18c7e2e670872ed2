/*
 * Serializes and parses message bytes in one of two modes chosen by the constructor. The
 * parameterless constructor writes to a growable list; the other constructors read from a fixed
 * array with a cursor. Integers travel big-endian, floats and doubles in host order, and strings
 * and byte arrays with a 2-byte length prefix.
 */
using System.Collections.Generic;
using System;

public class ByteArray
{
    /// <summary>
    /// Null on a reading instance, so size, getBytes and every write throw NullReferenceException
    /// there.
    /// </summary>
    List<byte> writeBytes;

    /// <summary>
    /// Null on a writing instance, so reads and end throw there.
    /// </summary>
    byte[] readBytes;

    /// <summary>
    /// Cursor into readBytes. Each read advances it by the bytes consumed, and it can be set
    /// directly.
    /// </summary>
    public int readPos;

    public int size
    {
        get
        {
            return writeBytes.Count;
        }
    }

    public bool end
    {
        get
        {
            // True once the cursor reaches or passes the last byte; an empty array reports end at
            // once.
            return readPos >= readBytes.Length;
        }
    }

    public ByteArray()
    {
        writeBytes = new List<byte>();
    }

    public ByteArray(byte[] data, int pos = 0)
    {
        readBytes = data;
        readPos = pos;
    }

    public ByteArray(string data, int pos = 0)
    {
        // pos counts UTF-8 bytes, not characters.
        readBytes = System.Text.Encoding.UTF8.GetBytes(data);
        readPos = pos;
    }

    public byte[] getBytes()
    {
        return writeBytes.ToArray();
    }

    public string getStr()
    {
        // Hex dump: bytes 01 and AB give "01 AB " with a trailing space; an empty buffer gives an
        // empty string.
        string ret = string.Empty;
        foreach(byte v in getBytes())
        {
            ret += v.ToString("X2") + " ";
        }

        return ret;
    }

    /// <summary>
    /// Inserts in network byte order, as write(ushort) appends: 0x0102 goes in as 01 02.
    /// </summary>
    public void insert(ushort v, int p)
    {
        v = (ushort)System.Net.IPAddress.HostToNetworkOrder((short)v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.InsertRange(p, value);
    }

    public void update(uint v, int p)
    {
        // Overwrites four existing bytes at p in big-endian order without changing size; if p+3 is
        // past the end it throws ArgumentOutOfRangeException.
        v = (uint)System.Net.IPAddress.HostToNetworkOrder((int)v);
        byte[] value = BitConverter.GetBytes(v);
        for(int i = 0; i < value.Length; ++i)
        {
            writeBytes[p + i] = value[i];
        }
    }

    public void update(ulong v, int p)
    {
        v = (ulong)System.Net.IPAddress.HostToNetworkOrder((long)v);
        byte[] value = BitConverter.GetBytes(v);
        for(int i = 0; i < value.Length; ++i)
        {
            writeBytes[p + i] = value[i];
        }
    }

    public void write(sbyte v)
    {
        writeBytes.Add((byte)v);
    }

    public void write(byte v)
    {
        writeBytes.Add(v);
    }
    
    public void write(short v)
    {
        // The swap makes BitConverter's output big-endian, so 0x0102 is added as 01 02.
        v = System.Net.IPAddress.HostToNetworkOrder(v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(ushort v)
    {
        v = (ushort)System.Net.IPAddress.HostToNetworkOrder((short)v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(int v)
    {
        v = System.Net.IPAddress.HostToNetworkOrder(v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(uint v)
    {
        v = (uint)System.Net.IPAddress.HostToNetworkOrder((int)v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(long v)
    {
        v = System.Net.IPAddress.HostToNetworkOrder(v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(ulong v)
    {
        v = (ulong)System.Net.IPAddress.HostToNetworkOrder((long)v);
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(float v)
    {
        // Appended in host byte order with no swap, unlike the integer writes.
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(double v)
    {
        byte[] value = BitConverter.GetBytes(v);
        writeBytes.AddRange(value);
    }

    public void write(string v)
    {
        // The prefix counts UTF-8 bytes, not characters.
        byte[] value = System.Text.Encoding.UTF8.GetBytes(v);
        write(value);
    }

    public void write(byte[] v)
    {
        // The cast keeps only the low 16 bits: a 70000-byte array gets prefix 4464, yet all 70000
        // bytes are appended.
        write((ushort)v.Length);
        writeBytes.AddRange(v);
    }

    public void read(ref sbyte v)
    {
        v = (sbyte)readBytes[readPos];
        readPos++;
    }

    public void read(ref byte v)
    {
        v = readBytes[readPos];
        readPos++;
    }

    public void read(ref short v)
    {
        // Bytes 01 02 are read and then swapped, yielding 258 on any host.
        v = System.BitConverter.ToInt16(readBytes, readPos);
        v = System.Net.IPAddress.NetworkToHostOrder(v);
        readPos += 2;
    }

    public void read(ref ushort v)
    {
        v = System.BitConverter.ToUInt16(readBytes, readPos);
        v = (ushort)System.Net.IPAddress.NetworkToHostOrder((short)v);
        readPos += 2;
    }

    public void read(ref int v)
    {
        v = System.BitConverter.ToInt32(readBytes, readPos);
        v = System.Net.IPAddress.NetworkToHostOrder(v);
        readPos += 4;
    }

    public void read(ref uint v)
    {
        v = System.BitConverter.ToUInt32(readBytes, readPos);
        v = (uint)System.Net.IPAddress.NetworkToHostOrder((int)v);
        readPos += 4;
    }

    public void read(ref long v)
    {
        v = System.BitConverter.ToInt64(readBytes, readPos);
        v = System.Net.IPAddress.NetworkToHostOrder(v);
        readPos += 8;
    }

    public void read(ref ulong v)
    {
        v = System.BitConverter.ToUInt64(readBytes, readPos);
        v = (ulong)System.Net.IPAddress.NetworkToHostOrder((long)v);
        readPos += 8;
    }

    public void read(ref float v)
    {
        // No swap, matching write(float).
        v = System.BitConverter.ToSingle(readBytes, readPos);
        readPos += 4;
    }

    public void read(ref double v)
    {
        v = System.BitConverter.ToDouble(readBytes, readPos);
        readPos += 8;
    }

    /// <summary>
    /// The length prefix is unsigned, as write(string) writes it, so up to 65535 bytes read back.
    /// </summary>
    public void read(ref string str)
    {
        ushort len = 0;
        read(ref len);
        // A zero length gives an empty string and consumes only the prefix.
        str = System.Text.Encoding.UTF8.GetString(readBytes, readPos, len);
        readPos += len;
    }

    public byte[] readByteArray(int length)
    {
        byte[] ret = new byte[length];
        // Copies the bytes into a new array. If fewer than length bytes remain it throws before
        // readPos moves.
        Array.Copy(readBytes, readPos, ret, 0, length);
        readPos += length;
        return ret;
    }
}
