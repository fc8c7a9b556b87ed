// Stand-in for the Anti-Cheat Toolkit plug-in: values held XOR-encrypted in memory with a random
// key per value, converting implicitly to and from their plain type.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class ObscuredKey
    {
        public static int Next() { return System.Random.Shared.Next(1, int.MaxValue); }
    }

    /// <summary>
    /// Each read XORs the hidden field with this value's random key. The Anti-Cheat Toolkit's
    /// obscured types also keep a decoy plain copy and report a mismatch to
    /// ObscuredCheatingDetector while that detector runs. This stub, like the other types here,
    /// makes no such check, so an edited hidden field simply reads back as a different value.
    /// </summary>
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int key, hidden;

        private ObscuredInt(int value) { key = ObscuredKey.Next(); hidden = value ^ key; }
        private int Value { get { return hidden ^ key; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt o) { return o.Value; }
        public static ObscuredInt operator ++(ObscuredInt o) { return o.Value + 1; }
        public static ObscuredInt operator --(ObscuredInt o) { return o.Value - 1; }
        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.Value == b.Value; }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.Value != b.Value; }

        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o ? Equals(o) : obj is int i && i == Value; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private int key, hidden;

        private ObscuredFloat(float value) { key = ObscuredKey.Next(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; }
        private float Value { get { return BitConverter.Int32BitsToSingle(hidden ^ key); } }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat o) { return o.Value; }
        public static bool operator ==(ObscuredFloat a, ObscuredFloat b) { return a.Value == b.Value; }
        public static bool operator !=(ObscuredFloat a, ObscuredFloat b) { return a.Value != b.Value; }

        public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o ? Equals(o) : obj is float f && f.Equals(Value); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private int key, hidden;

        private ObscuredBool(bool value) { key = ObscuredKey.Next(); hidden = (value ? 1 : 0) ^ key; }
        private bool Value { get { return (hidden ^ key) != 0; } }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool o) { return o.Value; }
        public static bool operator !(ObscuredBool o) { return !o.Value; }
        public static bool operator ==(ObscuredBool a, ObscuredBool b) { return a.Value == b.Value; }
        public static bool operator !=(ObscuredBool a, ObscuredBool b) { return a.Value != b.Value; }

        public bool Equals(ObscuredBool other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o ? Equals(o) : obj is bool b && b == Value; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private readonly char key;
        private readonly char[] hidden;

        private ObscuredString(string value)
        {
            key = (char)System.Random.Shared.Next(1, char.MaxValue);
            hidden = value.ToCharArray();
            for (int i = 0; i < hidden.Length; i++) hidden[i] ^= key;
        }

        private string Value
        {
            get
            {
                char[] plain = (char[])hidden.Clone();
                for (int i = 0; i < plain.Length; i++) plain[i] ^= key;
                return new string(plain);
            }
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString o) { return o?.Value; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

        public bool Equals(ObscuredString other) { return other is not null && Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredString o ? Equals(o) : obj is string s && s == Value; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value; }
    }

    public struct ObscuredVector3 : IEquatable<ObscuredVector3>
    {
        private int key, hx, hy, hz;

        private ObscuredVector3(Vector3 value)
        {
            key = ObscuredKey.Next();
            hx = BitConverter.SingleToInt32Bits(value.x) ^ key;
            hy = BitConverter.SingleToInt32Bits(value.y) ^ key;
            hz = BitConverter.SingleToInt32Bits(value.z) ^ key;
        }

        public float x { get { return BitConverter.Int32BitsToSingle(hx ^ key); } }
        public float y { get { return BitConverter.Int32BitsToSingle(hy ^ key); } }
        public float z { get { return BitConverter.Int32BitsToSingle(hz ^ key); } }
        private Vector3 Value { get { return new Vector3(x, y, z); } }

        public static implicit operator ObscuredVector3(Vector3 value) { return new ObscuredVector3(value); }
        public static implicit operator Vector3(ObscuredVector3 o) { return o.Value; }

        public bool Equals(ObscuredVector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
        public override bool Equals(object obj) { return obj is ObscuredVector3 o ? Equals(o) : obj is Vector3 v && Equals((ObscuredVector3)v); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return Value.ToString(); }
    }
}
