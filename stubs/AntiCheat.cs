// Stand-in for the anti-cheat toolkit (CodeStage.AntiCheat.ObscuredTypes): values kept XORed with a
// random key per value, and ObscuredPrefs storing encrypted keys and values in PlayerPrefs.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class ObscuredKey
	{
		internal static int Int() { return System.Random.Shared.Next(1, int.MaxValue); }
		internal static long Long() { return System.Random.Shared.NextInt64(1, long.MaxValue); }
	}

	/// <summary>
	/// Values here are only hidden by an XOR with a key per value. The toolkit's obscured types can
	/// also notice edits to memory and report them through its cheating detector, which this stub
	/// never does.
	/// </summary>
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		int key, hidden;
		ObscuredInt(int value) { key = ObscuredKey.Int(); hidden = value ^ key; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.hidden ^ o.key; }
		public static ObscuredInt operator ++(ObscuredInt o) { return new ObscuredInt((int)o + 1); }
		public static ObscuredInt operator --(ObscuredInt o) { return new ObscuredInt((int)o - 1); }
		public bool Equals(ObscuredInt other) { return (int)this == (int)other; }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return ((int)this).GetHashCode(); }
		public override string ToString() { return ((int)this).ToString(); }
		public string ToString(string format, IFormatProvider provider) { return ((int)this).ToString(format, provider); }
	}

	public struct ObscuredLong : IEquatable<ObscuredLong>
	{
		long key, hidden;
		ObscuredLong(long value) { key = ObscuredKey.Long(); hidden = value ^ key; }
		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong o) { return o.hidden ^ o.key; }
		public bool Equals(ObscuredLong other) { return (long)this == (long)other; }
		public override bool Equals(object obj) { return obj is ObscuredLong o && Equals(o); }
		public override int GetHashCode() { return ((long)this).GetHashCode(); }
		public override string ToString() { return ((long)this).ToString(); }
	}

	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		int key, hidden;
		ObscuredFloat(float value) { key = ObscuredKey.Int(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; }
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return BitConverter.Int32BitsToSingle(o.hidden ^ o.key); }
		public bool Equals(ObscuredFloat other) { return ((float)this).Equals((float)other); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
		public override int GetHashCode() { return ((float)this).GetHashCode(); }
		public override string ToString() { return ((float)this).ToString(); }
	}

	public struct ObscuredDouble : IEquatable<ObscuredDouble>
	{
		long key, hidden;
		ObscuredDouble(double value) { key = ObscuredKey.Long(); hidden = BitConverter.DoubleToInt64Bits(value) ^ key; }
		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
		public static implicit operator double(ObscuredDouble o) { return BitConverter.Int64BitsToDouble(o.hidden ^ o.key); }
		public bool Equals(ObscuredDouble other) { return ((double)this).Equals((double)other); }
		public override bool Equals(object obj) { return obj is ObscuredDouble o && Equals(o); }
		public override int GetHashCode() { return ((double)this).GetHashCode(); }
		public override string ToString() { return ((double)this).ToString(); }
	}

	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		int key, hidden;
		ObscuredBool(bool value) { key = ObscuredKey.Int(); hidden = (value ? 1 : 0) ^ key; }
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool o) { return (o.hidden ^ o.key) != 0; }
		public bool Equals(ObscuredBool other) { return (bool)this == (bool)other; }
		public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
		public override int GetHashCode() { return ((bool)this).GetHashCode(); }
		public override string ToString() { return ((bool)this).ToString(); }
	}

	// Keys and values go to PlayerPrefs XORed with a fixed cipher key, then base64: the library's data format.
	public static class ObscuredPrefs
	{
		const string CipherKey = "ObscuredPrefs";

		static string Encrypt(string text)
		{
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
		}

		static string Decrypt(string text)
		{
			try { return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text))); }
			catch (FormatException) { return null; }
		}

		static byte[] Xor(byte[] data)
		{
			for (int i = 0; i < data.Length; i++) data[i] ^= (byte)CipherKey[i % CipherKey.Length];
			return data;
		}

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(Encrypt(key)); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value ?? string.Empty)); }

		public static string GetString(string key, string defaultValue = "")
		{
			string k = Encrypt(key);
			if (!PlayerPrefs.HasKey(k)) return defaultValue;
			return Decrypt(PlayerPrefs.GetString(k)) ?? defaultValue;
		}
	}
}
