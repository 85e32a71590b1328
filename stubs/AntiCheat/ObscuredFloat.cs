// Stand-in for Anti-Cheat Toolkit's ObscuredFloat (kept plain: no job needs the obscuring).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		float value;

		ObscuredFloat(float value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		/// <summary>
		/// Reading never calls ObscuredCheatingDetector here; the real ObscuredFloat reports a
		/// value changed behind its back.
		/// </summary>
		public static implicit operator float(ObscuredFloat value) { return value.value; }
		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.value + 1); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.value - 1); }
		public static bool operator ==(ObscuredFloat a, ObscuredFloat b) { return a.value == b.value; }
		public static bool operator !=(ObscuredFloat a, ObscuredFloat b) { return a.value != b.value; }

		public bool Equals(ObscuredFloat other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}
}
