/*
 * Converts between CLR values and USv script values, and gives USv its comparison and arithmetic
 * operators. FromObject sets this instance from a CLR value according to its runtime type, and
 * turns arrays and lists into a UAv holding one USv per element. The To* methods read values back
 * out through USv's explicit conversion operators. Each serialize helper opens a serializer bound
 * to a UStack for a single call. The operators that take two USv operands first re-initialize any
 * disposed operand, then pick one shared type and switch on it; the arithmetic ones write the
 * result into the left operand and return that same instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;

namespace Sputnik.LEngine
{
  public partial class USv : IUDisposable
  {
    /// <summary>
    /// Replaces this value with one built from a CLR value, using the first runtime-type test that
    /// matches. It returns true for null and for every recognised type. Only the final fallback can
    /// return false: when the value's ToString is null or empty, this value becomes Null and false
    /// is returned.
    /// </summary>
    public bool FromObject(Object value)
    {
      if(value == null)
      {
        // A null argument becomes Null and still counts as success.
        SetValueNull();
        return true;
      }

      // Scalars are stored as one of the 64-bit kinds: signed integers become Int64, unsigned ones
      // UInt64 and Single becomes Double. A Char becomes a one-character string built with the
      // invariant culture.
      if(value is Boolean   ) SetValueBool((bool)value);
      else
      if(value is Char      ) SetValueString( ((Char)value).ToString(CultureInfo.InvariantCulture) );
      else
      if(value is Byte      ) SetValueUInt64( (UInt64)(Byte)value );
      else
      if(value is SByte     ) SetValueInt64( (Int64)(SByte)value );
      else
      if(value is Int16     ) SetValueInt64( (Int64)(Int16)value );
      else
      if(value is Int32     ) SetValueInt64( (Int64)(Int32)value );
      else
      if(value is Int64     ) SetValueInt64( (Int64)value );
      else
      if(value is UInt16    ) SetValueUInt64( (UInt64)(UInt16)value );
      else
      if(value is UInt32    ) SetValueUInt64( (UInt64)(UInt32)value );
      else
      if(value is UInt64    ) SetValueUInt64( (UInt64)value );
      else
      if(value is Single     ) SetValueDouble( (Double)(Single)value );
      else
      if(value is Double     ) SetValueDouble( (Double)value );
      else
      if(value is IntPtr    ) SetValueIntPtr( (IntPtr)value );
      else
      if(value is UIntPtr   ) SetValueUIntPtr( (UIntPtr)value );
      else
      if(value is String    ) SetValueString( (String)value );
      else
      if(value is Char[]    )
      {
        // Each array or list branch first makes this value an array, then pushes one new USv per
        // element in source order. An empty collection leaves the array with nothing pushed.
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Char m in (Char[])value)
        {
          // Char elements are stored as one-character strings, matching how a lone Char is handled
          // above.
          arr.Push(new USv(m.ToString(CultureInfo.InvariantCulture)));
        }
      }
      else
      if(value is Boolean[]    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Boolean m in (Boolean[])value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is Byte[]    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Byte m in (Byte[])value)
        {
          // Byte elements are pushed as Int64, while a lone Byte becomes UInt64 above. UInt16 and
          // UInt32 elements are also pushed as Int64, and only UInt64 elements keep an unsigned
          // type.
          arr.Push( new USv((Int64)m) );
        }
      }
      else
      if(value is SByte[]   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(SByte m in (SByte[])value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is Int16[]  )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Int16 m in (Int16[])value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is Int32[]   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Int32 m in (Int32[])value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is Int64[]  )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Int64 m in (Int64[])value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is UInt16[]    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UInt16 m in (UInt16[])value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is UInt32[]   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UInt32 m in (UInt32[])value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is UInt64[]    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UInt64 m in (UInt64[])value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is Single[]     )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Single m in (Single[])value)
        {
          // Single elements go to the USv constructor as Single, whereas a lone Single is widened
          // to Double before it is stored.
          arr.Push(new USv(m));
        }
      }
      else
      if(value is Double[]     )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Double m in (Double[])value)
        {
          arr.Push( new USv(m) );
        }
      }
      else
      if(value is IntPtr[]    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(IntPtr m in (IntPtr[])value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is UIntPtr[]   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UIntPtr m in (UIntPtr[])value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is String[]    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(String m in (String[])value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is List<Char>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Char m in (List<Char>)value)
        {
          // The List<T> branches mirror the array branches element for element, including the
          // Int64 mapping of the smaller unsigned types.
          arr.Push(new USv(m.ToString(CultureInfo.InvariantCulture)));
        }
      }
      else
      if(value is List<Boolean>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Boolean m in (List<Boolean>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else

      if(value is List<Byte>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Byte m in (List<Byte>)value)
        {
          arr.Push( new USv((Int64)m) );
        }
      }
      else
      if(value is List<SByte>   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(SByte m in (List<SByte>)value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is List<Int16>  )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Int16 m in (List<Int16>)value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is List<Int32>   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Int32 m in (List<Int32>)value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is List<Int64>  )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Int64 m in (List<Int64>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is List<UInt16>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UInt16 m in (List<UInt16>)value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is List<UInt32>   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UInt32 m in (List<UInt32>)value)
        {
          arr.Push(new USv((Int64)m));
        }
      }
      else
      if(value is List<UInt64>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UInt64 m in (List<UInt64>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is List<Single>     )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Single m in (List<Single>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is List<Double>     )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(Double m in (List<Double>)value)
        {
          arr.Push( new USv(m) );
        }
      }
      else
      if(value is List<IntPtr>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(IntPtr m in (List<IntPtr>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is List<UIntPtr>   )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(UIntPtr m in (List<UIntPtr>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is List<String>    )
      {
        SetValueArray();
        UAv arr = this.GetArray();
        foreach(String m in (List<String>)value)
        {
          arr.Push(new USv(m));
        }
      }
      else
      if(value is UOv      )
      {
        // UOv and UAv inputs are stored as clones rather than as the caller's instance.
        this.SetValueObject( ((UOv)value).Clone() );
      }
      else
      if(value is UAv      )
      {
        this.SetValueArray( ((UAv)value).Clone() );
      }
      else
      if(value is USv         )
      {
        // A USv input is cloned and the clone's Data and Type are copied onto this instance. Type
        // is read from the clone before Data is assigned and is written last, so the final Type is
        // the clone's.
        USv other = ((USv)value).Clone();
        USvType type = other.Type;
        this.Data = other.Data;
        this.Type = type;
      }
      else
      {
        // For any other type, the value's ToString result is kept as a string when it is
        // non-empty.
        String val = value.ToString();
        if( !String.IsNullOrEmpty(val) )
        {
          this.SetValueString(val);
          return true;
        }

        this.SetValueNull();
        return false;
      }

      return true;
    }

    /// <summary>
    /// Unlike FromObject, a USv argument is returned as the same instance, not a copy. Anything
    /// else, including strings, numbers and null, is wrapped whole as a UOv object value instead of
    /// being converted.
    /// </summary>
    public static USv FromRawObject(Object obj)
    {
      USv s = obj as USv;
      if(s != null) return s;

      s = new USv();
      s.SetValueObject( new UOv(obj) );
      return s;
    }


    public String Serialize(UStack stack)
    {
      // Each call creates a USerializer on the given stack and disposes it once the text is
      // produced; Unserialize below follows the same single-call lifetime.
      using(var ses = new USerializer(stack)) {
        return ses.Serialize(this);
      }
    }

    public static USv Unserialize(
      String      serialization,
      UStack      stack
    )
    {
      using(var ses = new USerializer(stack)) {
        return ses.Unserialize(serialization);
      }
    }


    /// JSON
    


    public String SerializeJson(UStack stack)
    {
      using(var s = new USerializerJson(stack))
      {
        // JSON output from this method is always pretty-printed.
        s.SetEncodeOptions(USerializerJson.JsonEncodeOptions.PrettyPrint);
        s.Serialize(this);
        // The serializer's text is wrapped in a USv built with the extra true flag and then cast
        // back to String, so the result is whatever USv's String conversion yields for that value.
        return (String)new USv(s.ToString(), true);
      }
    }

    public static USv UnserializeJson(
      String      serialization,
      UStack      stack
    )
    {
      using(var s = new USerializerJson(stack)) {
        return s.Unserialize(serialization);
      }
    }
     


    /// Octets
    public UOctets SerializeOctets(
      UStack      stack
    )
    {
      // Binary form: a serializer bound to the stack is created per call and disposed when the
      // UOctets result is returned.
      using(var s = new USerializerOctets(stack)) {
        return s.Serialize(this);
      }
    }

    public static USv UnserializeOctets(
      UOctets     serialization,
      UStack      stack
    )
    {
      using(var s = new USerializerOctets(stack)) {
        return s.Unserialize(serialization);
      }
    }









    // TO IMPLEMENTATIONS
    public T To<T>()
    {
      // Tries three sources in turn: a wrapped object of type T, then GetElement<T> with index -1,
      // then a general conversion through ToObject. For a non-nullable value type T, val != null
      // is always true, so GetObject<T>'s result is returned directly.
      T val = GetObject<T>();
      if(val != null) return val;

      val = GetElement<T>(-1);
      if(val != null) return val;

      bool ok;
      // The ok flag is discarded. The cast to T throws if ToObject returns an object of another
      // type, or returns null when T is a value type.
      return (T)ToObject(typeof(T), out ok);
    }

    public Boolean ToBool()
    {
      // Each To* method here is a thin wrapper over the matching explicit conversion operator on
      // USv, so range and rounding follow that operator.
      return (Boolean)this;
    }

    public Char ToChar()
    {
      return (Char)this;
    }

    public SByte ToSByte()
    {
      return (SByte)this;
    }

    public Byte ToByte()
    {
      return (Byte)this;
    }

    public Int16 ToInt16()
    {
      return (Int16)this;
    }

    public Int32 ToInt32()
    {
      return (Int32)this;
    }

    public Int64 ToInt64()
    {
      return (Int64)this;
    }

    public UInt16 ToUInt16()
    {
      return (UInt16)this;
    }

    public UInt32 ToUInt32()
    {
      return (UInt32)this;
    }

    public UInt64 ToUInt64()
    {
      return (UInt64)this;
    }

    public IntPtr ToIntPtr()
    {
      return (IntPtr)this;
    }

    public UIntPtr ToUIntPtr()
    {
      return (UIntPtr)this;
    }

    public Single ToFloat()
    {
      return (Single)this;
    }

    public Double ToDouble()
    {
      return (Double)this;
    }

    public override String ToString()
    {
      // Overriding ToString routes string formatting and concatenation of a USv through the String
      // conversion.
      return (String)this;
    }

    public String ToStringLc()
    {
      // ToLower and ToUpper use the current culture, so results can differ between cultures, for
      // example for the Turkish dotted and dotless i.
      return this.ToString().ToLower();
    }

    public String ToStringUc()
    {
      return this.ToString().ToUpper();
    }

    public UByteString ToBinary()
    {
      return (UByteString)this;
    }


    public UByteString ToBinary(String packFormat)
    {
      // Packs this single value according to packFormat using UBitConverter.PackSingle and wraps
      // the packed bytes. The meaning of the format string is PackSingle's.
      Byte[] packed = UBitConverter.PackSingle(packFormat, this);
      var binary = new UByteString(packed, true);
      return binary;
    }

    public Byte[] ToByteArray()
    {
      // Returns the Data array of the UByteString produced by the binary conversion.
      return this.ToBinary().Data;
    }

    public Byte[] ToByteArray(String packFormat)
    {
      return this.ToBinary(packFormat).Data;
    }

    public UAv ToArray()
    {
      return (UAv)this;
    }


    public static bool operator !  (USv x)
    {
      // Tests truthiness through IsTrue, not just whether the value is Null.
      return !x.IsTrue();
    }

    public static bool operator !=(USv  x, Object value)
    {
      // Both != overloads are the plain negation of the matching == overload.
      return !(x == value);
    }

    public static bool operator !=(USv  x, USv y)
    {
      return !(x == y);
    }




    public static bool operator ==(USv x, Object value)
    {
      // Wraps the raw value in a temporary USv so the USv overload decides equality.
      using(var val = new USv(value))
      {
        bool res = x == val;
        // The temporary is reset to Null before the using block disposes it, so its Data is
        // detached from it first. The same pattern is used by every Object overload below.
        val.Data = null;
        val.Type = USvType.Null;
    
        return res;
      }
    }

    public static bool operator ==(USv x, USv y)
    {
      // The casts to object force reference comparison; writing x == null here would call this
      // operator again and recurse.
      if((object)x == null && (object)y == null) {
        return true;
      }

      if((object)x == null || (object)y == null) {
        return false;
      }

      // The same instance is always equal to itself, so no conversion is needed.
      if((object)x == (object)y) {
        return true;
      }

      // A disposed operand is re-initialized in place before its Type is read, so comparing can
      // change a disposed argument.
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(y.IsDisposed) {
        y.ReInit();
      }

      USvType t1 = x.Type;
      USvType t2 = y.Type;

      if(t1 == USvType.Null && t2 == USvType.Null)
      {
        return true;
      }

      // GetComparisionType chooses the single type both operands are compared as; a result of Null
      // means no common type was found.
      USvType comparisionType = x.GetComparisionType(x, y);

      //special comparision of objects
      if(comparisionType == USvType.Null && t1 == USvType.Object && t2 == USvType.Object)
      {
        // For two object values without a common type: if both expose IUClass and report IsClass,
        // equality depends only on the class id.
        IUClass cx = x.GetObject<IUClass>();
        IUClass cy = y.GetObject<IUClass>();
        if(cx != null && cx.IsClass() && cy != null && cy.IsClass()) {
          return cx.GetClassId() == cy.GetClassId();  
        }

        var objx = x.GetObject();
        var objy = y.GetObject();

        // Otherwise the wrapped objects are equal exactly when their Id values match.
        if(objx.Id == objy.Id) {
          return true;
        }

        if(objx.Id != objy.Id) {
          return false;
        }

        var nx = objx.Object();
        var ny = objy.Object();              

        if(nx == null && ny == null) {
          return true;
        }

        if(nx == null || ny == null) {
          return false;
        }

        if(nx == ny) {
          return true;
        }

        if(nx.GetType() != ny.GetType()) {
          return false;
        }

        return nx.GetHashCode() == ny.GetHashCode();
      }

      switch(comparisionType)
      {
        case USvType.Null:
          // With comparison type Null, a Null side is equal to a numeric-only side that IsTrue
          // reports false, to a string that is null or empty, and to an array with no elements.
          if(t1 == USvType.Null && y.IsNumericOnly() == true) {
            return !y.IsTrue();
          }

          if(x.IsNumericOnly() == true && t2 == USvType.Null) {
            return !x.IsTrue();
          }

          if(t1 == USvType.Null && t2 == USvType.String) {
            return String.IsNullOrEmpty((String)y);
          }

          if(t1 == USvType.String && t2 == USvType.Null) {
            return String.IsNullOrEmpty((String)x);
          }

          if(t1 == USvType.Null && t2 == USvType.Array) {
            return y.GetArray().Count == 0; //empty array == NULL is ok
          }

          if(t1 == USvType.Array && t2 == USvType.Null) {
            return x.GetArray().Count == 0; //empty array == NULL is ok
          }

          if(t1 == USvType.Null && t2 == USvType.Null) {
            return true;
          }

          //in other cases |SShould| return false
          return false;

        case USvType.Bool:
          // Booleans, chars and integer kinds compare by their converted values; IntPtr and
          // UIntPtr compare as widened 64-bit numbers.
          return x.ToBool() == y.ToBool();

        case USvType.Char:
          return x.ToChar() == y.ToChar();

        case USvType.Int64:
          return x.ToInt64() == y.ToInt64();

        case USvType.UInt64:
          return x.ToUInt64() == y.ToUInt64();

        case USvType.IntPtr:
          return x.ToIntPtr().ToInt64() == y.ToIntPtr().ToInt64();

        case USvType.UIntPtr:
          return x.ToUIntPtr().ToUInt64() == y.ToUIntPtr().ToUInt64();

        case USvType.Float:            
          // Single.Epsilon is the smallest positive Single, so this test holds only when the
          // difference is exactly zero. A NaN operand makes it false.
          return Math.Abs(x.ToFloat() - y.ToFloat()) < Single.Epsilon;

        case USvType.Double:
          return Math.Abs(x.ToDouble() - y.ToDouble()) < Double.Epsilon;

        case USvType.String: {
          // String.Compare with two arguments is a culture-sensitive, case-sensitive comparison in
          // the current culture.
          return String.Compare((String)x, (String)y) == 0;
        }

        case USvType.Binary:          
          UByteString b1 = x.ToBinary();
          UByteString b2 = y.ToBinary();
          // Byte strings of different lengths are unequal before any byte comparison is made.
          if(b1.Length != b2.Length) {
            return false;
          }
          return UByteString.Compare(b1, b2) == 0;

        default:
          // Any other comparison type gives false.
          return false;
      }      
    }



    public static bool operator > (USv x, Object value)
    {
      // Same wrap-and-reset pattern as the Object overload of ==.
      using(var val = new USv(value))
      {
        bool res = x > val;
        val.Data = null;
        val.Type = USvType.Null;

        return res;
      }
    }

    public static bool operator > (USv x, USv y)
    {
      // Both operands must be non-null, because IsDisposed is read without a null check; the same
      // holds for <, >= and <=.
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(y.IsDisposed) {
        y.ReInit();
      }
      
      USvType comparisionType = x.GetComparisionType(x, y);

      switch(comparisionType)
      {
        case USvType.Null:
          // Operands whose comparison type is Null are ordered by their Int64 conversions.
          return x.ToInt64() > y.ToInt64(); //null  > null = false
          
        case USvType.Bool:
        {
          // Only true > false holds.
          return x.ToBool() == true && y.ToBool() == false;
        }

        case USvType.Char:
        {
          return x.ToChar() > y.ToChar();
        }
        
        case USvType.Int64:
        {
          return x.ToInt64() > y.ToInt64();
        }

        case USvType.UInt64:
        {
          return x.ToUInt64() > y.ToUInt64();
        }

        case USvType.IntPtr:
        {
          return x.ToIntPtr().ToInt64() > y.ToIntPtr().ToInt64();
        }

        case USvType.UIntPtr:
        {
          return x.ToUIntPtr().ToUInt64() > y.ToUIntPtr().ToUInt64();
        }

        case USvType.Float:
        {
          return x.ToFloat() > y.ToFloat();
        }

        case USvType.Double:
        {
          return x.ToDouble() > y.ToDouble();
        }
        
        case USvType.String: {       
          return String.Compare((String)x, (String)y) > 0;        
        }

        case USvType.Binary:         
          UByteString b1 = x.ToBinary();
          UByteString b2 = y.ToBinary();
          // Byte strings of different lengths are never ordered: >, <, >= and <= all return false
          // for them, so only equal-length values reach Compare.
          if(b1.Data.Length != b2.Data.Length) {
            return false;
          }
          return UByteString.Compare(b1, b2) > 0;

        default:
          return false;
      }      
    }
     




    public static bool operator < (USv x, Object value)
    {
      using(var val = new USv(value))
      {
        bool res = x < val;
        val.Data = null;
        val.Type = USvType.Null;

        return res;
      }
    }

    public static bool operator < (USv x, USv y)
    {
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(y.IsDisposed) {
        y.ReInit();
      }
      
      USvType comparisionType = x.GetComparisionType(x, y);

      switch(comparisionType)
      {
        case USvType.Null:
          // Operands whose comparison type is Null are ordered by their Int64 conversions, as in
          // >.
          return x.ToInt64() < y.ToInt64(); //null < null = false
          
        case USvType.Bool:
        {
          // Only false < true holds.
          return x.ToBool() == false && y.ToBool() == true;
        }

        case USvType.Char:
        {
          return x.ToChar() < y.ToChar();
        }
        
        case USvType.Int64:
        {
          return x.ToInt64() < y.ToInt64();
        }

        case USvType.UInt64:
        {
          return x.ToUInt64() < y.ToUInt64();
        }

        case USvType.IntPtr:
        {
          return x.ToIntPtr().ToInt64() < y.ToIntPtr().ToInt64();
        }

        case USvType.UIntPtr:
        {
          return x.ToUIntPtr().ToUInt64() < y.ToUIntPtr().ToUInt64();
        }

        case USvType.Float:
        {
          return x.ToFloat() < y.ToFloat();
        }

        case USvType.Double:
        {
          return x.ToDouble() < y.ToDouble();
        }
        
        case USvType.String: {       
          return String.Compare((String)x, (String)y) < 0;        
        }

        case USvType.Binary:         
          UByteString b1 = x.ToBinary();
          UByteString b2 = y.ToBinary();
          if(b1.Data.Length != b2.Data.Length) {
            return false;
          }
          return UByteString.Compare(b1, b2) < 0;

        default:
          return false;
      }      
    }
     




    public static bool operator >=(USv x, Object value)
    {
      using(var val = new USv(value))
      {
        bool res = x >= val;
        val.Data = null;
        val.Type = USvType.Null;

        return res;
      }
    }

    public static bool operator >=(USv x, USv y)
    {
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(y.IsDisposed) {
        y.ReInit();
      }
      
      USvType comparisionType = x.GetComparisionType(x, y);

      switch(comparisionType)
      {
        case USvType.Null:
        {
          USvType t1 = x.Type;
          USvType t2 = y.Type;

          // Two Nulls count as equal here, so >= is true for them even though > is false.
          if(t1 == USvType.Null && t2 == USvType.Null) {
            return true;
          }

          return x.ToInt64() >= y.ToInt64();
        }

        case USvType.Bool:
        {
          // The only false case is false >= true.
          return x.ToBool() == true || y.ToBool() == false;
        }

        case USvType.Char:
        {
          return x.ToChar() >= y.ToChar();
        }
        
        case USvType.Int64:
        {
          return x.ToInt64() >= y.ToInt64();
        }

        case USvType.UInt64:
        {
          return x.ToUInt64() >= y.ToUInt64();
        }

        case USvType.IntPtr:
        {
          return x.ToIntPtr().ToInt64() >= y.ToIntPtr().ToInt64();
        }

        case USvType.UIntPtr:
        {
          return x.ToUIntPtr().ToUInt64() >= y.ToUIntPtr().ToUInt64();
        }

        case USvType.Float:
        {
          return x.ToFloat() >= y.ToFloat();
        }

        case USvType.Double:
        {
          return x.ToDouble() >= y.ToDouble();
        }
        
        case USvType.String: {       
          return String.Compare((String)x, (String)y) >= 0;
        }

        case USvType.Binary:    
          UByteString b1 = x.ToBinary();
          UByteString b2 = y.ToBinary();
          if(b1.Data.Length != b2.Data.Length) {
            return false;
          }
          return UByteString.Compare(b1, b2) >= 0;
          
        default:
          return false;
      }      
    }
    
    public static bool operator <=(USv x, Object value)
    {
      using(var val = new USv(value))
      {
        bool res = x <= val;
        val.Data = null;
        val.Type = USvType.Null;

        return res;
      }
    }

    public static bool operator <=(USv x, USv y)
    {
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(y.IsDisposed) {
        y.ReInit();
      }
      
      USvType comparisionType = x.GetComparisionType(x, y);

      switch(comparisionType)
      {
        case USvType.Null:
        {
          USvType t1 = x.Type;
          USvType t2 = y.Type;

          // Two Nulls count as equal here, so <= is true for them.
          if(t1 == USvType.Null && t2 == USvType.Null) {
            return true;
          }

          return x.ToInt64() <= y.ToInt64();
        }
          
        case USvType.Bool:
        {
          // The only false case is true <= false.
          return x.ToBool() == false || y.ToBool() == true;
        }

        case USvType.Char:
        {
          return x.ToChar() <= y.ToChar();
        }
        
        case USvType.Int64:
        {
          return x.ToInt64() <= y.ToInt64();
        }

        case USvType.UInt64:
        {
          return x.ToUInt64() <= y.ToUInt64();
        }

        case USvType.IntPtr:
        {
          return x.ToIntPtr().ToInt64() <= y.ToIntPtr().ToInt64();
        }

        case USvType.UIntPtr:
        {
          return x.ToUIntPtr().ToUInt64() <= y.ToUIntPtr().ToUInt64();
        }

        case USvType.Float:
        {
          return x.ToFloat() <= y.ToFloat();
        }

        case USvType.Double:
        {
          return x.ToDouble() <= y.ToDouble();
        }
        
        case USvType.String: {       
          return String.Compare((String)x, (String)y) <= 0;
        }

        case USvType.Binary:    
          UByteString b1 = x.ToBinary();
          UByteString b2 = y.ToBinary();
          if(b1.Data.Length != b2.Data.Length) {
            return false;
          }          
          return UByteString.Compare(b1, b2) <= 0;

        default:
          return false;
      }      
    }




    /// <summary>
    /// Increments x in place and returns the same instance. For this reference type, x++ therefore
    /// yields an object that already holds the new value.
    /// </summary>
    public static USv operator ++(USv x)
    {
      // The cast to Object selects the Object overload of +, which wraps the boxed Int32 1 in a
      // temporary USv.
      x += (Object)1;
      return x;
    }

    /// <summary>
    /// Decrements x in place through the Object overload of -, mirroring ++.
    /// </summary>
    public static USv operator --(USv x)
    {
      x -= (Object)1;
      return x;
    }
    

    public static USv operator +(USv x, Object value)
    {
      using(var val = new USv(value))
      {
        // Compound assignment runs the USv overload of +, which changes x, so the returned value
        // is x itself.
        x += val;
        val.Data = null;
        val.Type = USvType.Null;

        return x;
      }
    }

    /// <summary>
    /// Adds x2 into x and returns x, so a + b changes a. Callers that need a to stay unchanged must
    /// pass a copy.
    /// </summary>
    public static USv operator +(USv x, USv x2)
    {
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(x2.IsDisposed) {
        x2.ReInit();
      }
      
      // HandleVops gets the first chance; when it reports the operation handled, x is returned
      // without running any of the numeric steps.
      if(HandleVops(x, x2, USv.VOperation.Add)) return x;

      // The switch below reads only x.Type, so this conversion step has to run first.
      x.ConvertToDoubleOrIntIfPossible(x2);      

      USvType  type = x.Type;
      switch(type)
      {
        //x is always same type as x2
        case USvType.Bool:
        {
          // If true converts to 1 and false to 0, the sum is positive unless both sides are false,
          // so Bool addition behaves like OR.
          x.Data = ((Int64)x + (Int64)x2) > 0;
          break;
        }

        case USvType.Char:
        {
          Char val = (Char)x;
          // If x holds 'a' (97) and x2 converts to 2, the Int32 sum 99 is cast back to Char,
          // giving 'c'.
          val = (Char)(val + (Int32)x2);
          x.Data = val;
          break;
        }
                            
        case USvType.Int64:
        {
          Int64 val = (Int64)x;
          val += (Int64)x2;
          x.Data = val;
          break;
        }
          
        case USvType.UInt64:
        {
          UInt64 val = (UInt64)x;
          val += (UInt64)x2;
          x.Data = val;
          break;
        }

        case USvType.IntPtr:
        {
          //adress adding is not safe
          Int64 val = x.ToInt64();
          // The pointer is widened to Int64 for the sum and rebuilt with new IntPtr(Int64). In a
          // 32-bit process this throws OverflowException when the result does not fit.
          val += (Int64)x2;
          x.Data = new IntPtr(val);
          break;
        }

        case USvType.UIntPtr:
        {
          //adress adding is not safe
          UInt64 val = x.ToUInt64();
          // new UIntPtr(UInt64) likewise throws OverflowException in a 32-bit process when the sum
          // exceeds 32 bits.
          val += (UInt64)x2;
          x.Data = new UIntPtr(val);
          break;
        }

        case USvType.Float:
        {
          // Float sums are computed as Single and stored in Data as Single.
          Single val = (Single)x;
          val += (Single)x2;
          x.Data = val;
          break;
        }

        case USvType.Double:
        {
          Double val = (Double)x;
          val += (Double)x2;
          x.Data = val;
          break;
        }

        case USvType.String:
        {                      
          // Two strings are concatenated. Otherwise a string x is read as a number, as Double when
          // IsFloatCapable says so and as Int64 otherwise, and x takes that numeric type.
          if(x2.Type == USvType.String) {
            x.Concat(x2.ToString());            
            break;
          } else if(x.IsFloatCapable()) {
            Double val = (Double)x;
            val += (Double)x2;
            x.SetValueDouble(val);
          } else {
            Int64 val = (Int64)x;
            val += (Int64)x2;
            x.SetValueInt64(val);
          }
          break;
        }
      }

      // Types without a case, such as Null or Binary, skip the switch, so x keeps whatever the
      // earlier steps left in it.
      return x;
    }


    //SUB OPERATIONS
    public static USv operator -(USv x, Object value)
    {
      using(var val = new USv(value))
      {
        // Compound assignment runs the USv overload of -, which changes x and returns it.
        x -= val;
        val.Data = null;
        val.Type = USvType.Null;

        return x;
      }
    }

    /// <summary>
    /// Subtracts x2 from x in place and returns x, with the same HandleVops and conversion steps,
    /// in the same order, as +.
    /// </summary>
    public static USv operator -(USv x, USv x2)
    {
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(x2.IsDisposed) {
        x2.ReInit();
      }
      
      if(HandleVops(x, x2, USv.VOperation.Sub)) return x;

      x.ConvertToDoubleOrIntIfPossible(x2);      

      USvType  type = x.Type;
      
      switch(type)
      {
        //x is always same type as x2
        case USvType.Bool:
        {
          // If true converts to 1 and false to 0, only true - false (1 - 0) is positive and gives
          // true; true - true and false - true both give false.
          x.Data = ((Int64)x - (Int64)x2) > 0;
          break;
        }

        case USvType.Char:
        {
          Char val = (Char)x;
          // If x holds 'c' (99) and x2 converts to 2, the result 97 is cast back to 'a'.
          val = (Char)(val - (Int32)x2);
          x.Data = val;
          break;
        }
                            
        case USvType.Int64:
        {
          Int64 val = (Int64)x;
          val -= (Int64)x2;
          x.Data = val;
          break;
        }
          
        case USvType.UInt64:
        {
          UInt64 val = (UInt64)x;
          val -= (UInt64)x2;
          x.Data = val;
          break;
        }

        case USvType.IntPtr:
        {
          //adress adding is not safe
          Int64 val = x.ToInt64();
          // The IntPtr and UIntPtr cases rebuild the pointer from a 64-bit result, with the same
          // OverflowException in a 32-bit process as in +.
          val -= (Int64)x2;
          x.Data = new IntPtr(val);
          break;
        }

        case USvType.UIntPtr:
        {
          //adress adding is not safe
          UInt64 val = x.ToUInt64();
          val -= (UInt64)x2;
          x.Data = new UIntPtr(val);
          break;
        }

        case USvType.Float:
        {
          Single val = (Single)x;
          val -= (Single)x2;
          x.Data = val;
          break;
        }

        case USvType.Double:
        {
          Double val = (Double)x;
          val -= (Double)x2;
          x.Data = val;
          break;
        }

        case USvType.String:
        {                      
          // Subtraction has no string branch: a string x is always treated as a number, Double
          // when IsFloatCapable says so and Int64 otherwise.
          if(x.IsFloatCapable()) {
            Double val = (Double)x;
            val -= (Double)x2;
            x.SetValueDouble(val);
          } else {
            Int64 val = (Int64)x;
            val -= (Int64)x2;
            x.SetValueInt64(val);
          }          
          break;
        }
      }      
      return x;
    }




    //MUL OPERATIONS
    public static USv operator *(USv x, Object value)
    {
      using(var val = new USv(value))
      {
        // Compound assignment runs the USv overload of *, which changes x and returns it.
        x *= val;
        val.Data = null;
        val.Type = USvType.Null;

        return x;
      }
    }

    /// <summary>
    /// Multiplies x by x2 in place and returns x, after the same HandleVops and conversion steps,
    /// in the same order, as +.
    /// </summary>
    public static USv operator *(USv x, USv x2)
    {
      if(x.IsDisposed) {
        x.ReInit();
      }

      if(x2.IsDisposed) {
        x2.ReInit();
      }
      
      if(HandleVops(x, x2, USv.VOperation.Mul)) return x;
      
      x.ConvertToDoubleOrIntIfPossible(x2);      

      USvType  type = x.Type;
      
      switch(type)
      {
        //x is always same type as x2
        case USvType.Bool:
        {
          // If true converts to 1 and false to 0, the product is positive only when both are true,
          // so Bool multiplication behaves like AND.
          x.Data = ((Int64)x * (Int64)x2) > 0;
          break;
        }

        case USvType.Char:
        {
          Char val = (Char)x;
          // If x holds 'A' (65) and x2 converts to 2, the product 130 is cast back to Char.
          val = (Char)(val * (Int32)x2);
          x.Data = val;
          break;
        }
                            
        case USvType.Int64:
        {
          Int64 val = (Int64)x;
          val *= (Int64)x2;
          x.Data = val;
          break;
        }
          
        case USvType.UInt64:
        {
          UInt64 val = (UInt64)x;
          val *= (UInt64)x2;
          x.Data = val;
          break;
        }

        case USvType.IntPtr:
        {
          //address multiplication is not safe
          Int64 val = x.ToInt64();
          val *= (Int64)x2;
          x.Data = new IntPtr(val);
          break;
        }

        case USvType.UIntPtr:
        {
          //address multiplication is not safe
          UInt64 val = x.ToUInt64();
          val *= (UInt64)x2;
          x.Data = new UIntPtr(val);
          break;
        }

        case USvType.Float:
        {
          Single val = (Single)x;
          val *= (Single)x2;
          // The Single product is widened to Double and stored through SetValueDouble, the setter
          // FromObject uses for Double values, instead of being written to Data as Single as + and
          // - do.
          x.SetValueDouble(val);
          break;
        }

        case USvType.Double:
        {
          Double val = (Double)x;
          val *= (Double)x2;
          x.SetValueDouble(val);
          break;
        }

        case USvType.String:
        {                      
          // A string x is multiplied as a number, Double when IsFloatCapable says so and Int64
          // otherwise; there is no string repetition.
          if(x.IsFloatCapable()) {
            Double val = (Double)x;
            val *= (Double)x2;
            x.SetValueDouble(val);
          } else {
            Int64 val = (Int64)x;
            val *= (Int64)x2;
            x.SetValueInt64(val);
          }          
          break;
        }
      }      
      return x;
    }




    //DIV OPERATIONS
    public static USv operator /(USv x, Object value)
    {
      using(var val = new USv(value))
      {
        // Compound assignment runs the USv division overload on x, and x itself is returned as the
        // quotient.
        x /= val;
        val.Data = null;
        val.Type = USvType.Null;

        return x;
      }
    }
  }
}
