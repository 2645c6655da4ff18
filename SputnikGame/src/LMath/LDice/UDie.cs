/*
 * Holds one immutable die roll (its value, the point it was rolled at and its outcome type) and
 * converts it to and from a byte form written as type byte, then value, then rolledAt. The
 * constructor hashes that byte form with Crc32 once, and both equality and GetHashCode rely only
 * on that cached hash. Static helpers map outcome types to and from their names.
 */
using Sputnik.LBinary;
using Sputnik.LUtils;

namespace SputnikGame.LMath.LDice
{
  public class UDie
  {
    private readonly int          _hash;
    private readonly UDieType     _type;
    private readonly int          _value;
    private readonly int          _rolledAt;

    public UDie(int value, int rolledAt, UDieType type)
    {
      this._type        = type;
      this._value       = value;
      this._rolledAt    = rolledAt;

      // This must come after the field assignments because ToBinary reads them; since the fields
      // are readonly, the hash never goes stale.
      _hash = UBinaryUtils.Crc32(ToBinary());
    }

    public UDieType GetDieType()
    {
      return _type;
    }

    public int GetValue()
    {
      return _value;
    }

    public int GetRolledAt()
    {
      return _rolledAt;
    }

    public byte[] ToBinary()
    {
      byte[] ret;

      using (UByteBuffer buffer = new UByteBuffer())
      {
        buffer.AppendByte((byte)_type);
        buffer.AppendInt(_value);
        buffer.AppendInt(_rolledAt);

        ret = buffer.ReadAll();
      }

      return ret;
    }

    
    /// <summary>
    /// Reads the fields in the same order ToBinary writes them and rebuilds through the
    /// constructor, so the hash is recomputed and a round trip gives an equal die.
    /// </summary>
    public static UDie FromBinary(byte[] data)
    {
      UDie die;
      using(UByteBuffer buffer = new UByteBuffer(data))
      {
        UDieType     type      = (UDieType)buffer.ReadByte();
        int          value     = buffer.ReadInt();
        int          rolledAt  = buffer.ReadInt();

        die = new UDie(value, rolledAt, type);
      }
      return die;
    }

    public override string ToString()
    {
      string dtype = DieTypeToString(_type);

      // A negative rolledAt drops the rolled-at part, and the type is then shown only for Ignored;
      // e.g. value 4, rolledAt -1, type Hit gives "Die roll:4".
      if (_rolledAt < 0)
      {
        return "Die roll:" + _value + ((_type == UDieType.Ignored) ? " type:" + dtype : "");
      }
      else
      {
        return "Die roll:" + _value + " rolled at:" + _rolledAt + " type:" + dtype;
      }
    }

    public static string DieTypeToString(UDieType dieType)
    {
      switch (dieType)
      {
        case UDieType.Hit:     return "Hit";
        case UDieType.Miss:    return "Miss";
        case UDieType.Ignored: return "Ignored";
        case UDieType.Error:   return "Error";
      }

      // Any type not listed above gives an empty string.
      return "";
    }

    public static UDieType StringToDieType(string dieType)
    {
      switch (dieType)
      {
        case "Hit":     return UDieType.Hit;
        case "Miss":    return UDieType.Miss;
        case "Ignored": return UDieType.Ignored;
        case "Error":   return UDieType.Error;
      }

      // Unknown names, and null, fall back to Error.
      return UDieType.Error;
    }

    #region Equals

    public bool Equals(UDie other)
    {
      if (other == null)
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // Compares only the cached Crc32 hashes, not the fields themselves.
      return Equals(other.GetHashCode(), GetHashCode());
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      if (obj.GetType() != typeof(UDie))
      {
        return false;
      }

      return Equals((UDie)obj);

    }

    public override int GetHashCode()
    {
      return _hash;
    }

    public static bool operator ==(UDie left, UDie right)
    {
      // Static object.Equals handles null operands and identical references before it calls the
      // overridden Equals.
      return Equals(left, right);
    }

    public static bool operator !=(UDie left, UDie right)
    {
      return !Equals(left, right);
    }

    #endregion
  }
}
