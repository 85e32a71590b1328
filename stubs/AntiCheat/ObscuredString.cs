// Stand-in for Anti-Cheat Toolkit's ObscuredString (kept plain: no job needs the obscuring).
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		string value;

		ObscuredString(string value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value.value; }
		public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

		public override bool Equals(object obj) { return obj is ObscuredString && value == ((ObscuredString)obj).value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value; }
	}
}
