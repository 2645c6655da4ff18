/*
 * Exposes a script-level StringBuilder class whose members wrap a UStringBuilder kept in each
 * instance's "@data" local variable. Most members fetch that builder through GetStringBuilder and
 * GetVar, convert their script arguments with Index and ToInt32, ToChar or ToString, call the
 * matching UStringBuilder method and wrap the result in a USv. The append operators go through
 * DoOperation, which either changes this instance's builder or appends to a clone placed in a new
 * instance. Equality works only between instances whose class name is "stringbuilder". __Destruct
 * disposes the builder and clears the slot.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LString;
using Sputnik.LUtils;

using Type = Sputnik.LEnums.USvType;

#nullable disable warnings

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses; 

public class USpkClassStringBuilder : USpkClass
{
	public USpkClassStringBuilder() : base( new USpkIdentifier( "StringBuilder" ) )
	{
		USpkClassUtils.AddFuncs( this , null );
	}

	public USv GetVar( USpkClassInstance cls )
	{
		var data = cls.GetLocalVar( "@data" );
		if ( IsBaseClass(cls) && !data.ObjectIs<UStringBuilder>() )
		{
			data.SetValueObject( new UOv( new UStringBuilder() ) );
		}
		var sb = data.GetObject<UStringBuilder>();
		if ( sb == null || sb.IsDisposed ) { data.SetValueObject( new UOv( new UStringBuilder() ) ); }
		return data;
	}

	public UStringBuilder GetStringBuilder( USpkClassInstance cls ) => GetVar( cls ).GetObject<UStringBuilder>();
	public void SetStringBuilder( USpkClassInstance cls, UStringBuilder x ) => cls.SetLocalVar( "@data" , new USv(new UOv(x)) );

	/// <summary>
	/// Yields the instance only when the value holds a class instance named exactly
	/// "stringbuilder". Any other value yields null, which GetValues and IsValid treat as "not
	/// comparable".
	/// </summary>
	public USpkClassInstance GetCls( USv sv )
	{
		USpkClassInstance i = sv.GetObject<USpkClassInstance>();
		if ( i == null || !i.IsClass() ) return null;
		if ( i.GetClassName() == "stringbuilder" ) return i;
		return null;
	}

	/// <summary>
	/// Builds a second instance from the same template. The temporary stack is disposed when this
	/// method returns, after the instance has been created.
	/// </summary>
	public USpkClassInstance NewCls( USpkClassInstance cls )
	{
		using var stack = cls.Stack.Spk.NewStack();
		var i = cls.Stack.Spk.NewClass( cls.Template, stack, ( USpkComputableList ) null, true ) as USpkClassInstance;
		if ( i != null && i.IsClass() ) return i;
		return null;
	}

	/// <summary>
	/// args[0] is the value to append and args[1] is the mutate flag. When mutating, the value is
	/// appended to this builder and this instance is returned. Otherwise the builder is cloned, the
	/// clone is appended to and stored in a new instance, and this instance stays unchanged.
	/// </summary>
	public USv DoOperation( USpkClassInstance cls, UOperationType op, params USv[] args )
	{
		USv data = args.Index( 0 );
		bool mutate = args.Index( 1 ).ToBool();

		UOv result = null;
		if ( mutate )
		{
			UStringBuilder data2 = GetStringBuilder( cls );
			DoOperationActual( data2, data, op );
			result = new UOv( cls );
		}
		else
		{
			USpkClassInstance newCls = NewCls( cls );

			// The clone is taken before appending, so the original's content is never changed on
			// the non-mutating path.
			UStringBuilder data2 = GetStringBuilder(cls).Clone();
			DoOperationActual( data2, data, op );
			SetStringBuilder( newCls, data2 );

			result = new UOv( newCls );
		}
		return new USv( result );
	}

	/// <summary>
	/// Appends the value's text according to its script type. Types not listed, such as null,
	/// append nothing.
	/// </summary>
	public void DoOperationActual( UStringBuilder x, USv value, UOperationType op )
	{
		USvType type = value.Type;
		switch ( type )
		{
			// The cast to object selects the object overload of Append for bools.
			case USvType.Bool: x.Append( ( object ) value.ToBool() ); break;
			case USvType.Char: x.Append( value.ToChar() ); break;
			case USvType.Int64:
			case USvType.IntPtr: x.Append( value.ToInt64() ); break;

			case USvType.UInt64:
			case USvType.UIntPtr: x.Append( value.ToUInt64() ); break;

			case USvType.Float: x.Append( value.ToFloat() ); break;
			case USvType.Double: x.Append( value.ToDouble() ); break;
			case USvType.String: x.Append( value.ToString() ); break;
			// Binary data also goes through the object overload, not a string conversion.
			case USvType.Binary: x.Append( ( object ) value.ToByteArray() ); break;
			case USvType.Array:
			{
				// Arrays are flattened recursively in hash order. For example, [1, "a", [true]]
				// appends 1, then "a", then the nested array's bool.
				foreach ( var item in value.GetArray().GetHash() )
				{
					DoOperationActual( x, item.Value, op );
				}
				break;
			}
		}
	}

	/// <summary>
	/// x is always this instance's builder. x2 is null unless the value is another stringbuilder
	/// instance.
	/// </summary>
	public void GetValues( USpkClassInstance cls , USv value , out UStringBuilder x , out UStringBuilder x2 )
	{
		x = GetStringBuilder( cls );
		var i = GetCls( value );
		x2 = ( i != null ) ? GetStringBuilder( i ) : null;
	}

	public bool IsValid( USv value ) => GetCls(value) != null;
	
	public bool IsBaseClass( USpkClassInstance cls ) => cls.GetClassName() == "stringbuilder";

	public USv __Construct( USpkClassInstance cls , params USv[] args )
	{
		switch ( args.Length )
		{
			case 1:
			{
				var x  = args.Index( 0 );
				switch ( x.Type )
				{
					case USvType.String: SetStringBuilder( cls , new UStringBuilder( x.ToString() ) ); break;
					case USvType.Binary: SetStringBuilder( cls , new UStringBuilder( UBinaryUtils.BinToString( x.ToByteArray() ) ) ); break;
				}
				break;
			}
			case 2:
			{
				USv source = args.Index( 0 );
				switch ( source.Type )
				{
					case USvType.String:
					{
						var arg2 = args.Index( 1 ).ToInt32();
						SetStringBuilder( cls , new UStringBuilder( source.ToString() , arg2 ) );
						break;
					}
					// Any non-string first argument is converted to a char and passed with the
					// second argument as an int.
					default:
					{
						var arg2 = args.Index( 1 ).ToInt32();
						SetStringBuilder( cls , new UStringBuilder( ( char ) source.ToChar() , arg2 ) );
						break;
					}
				}
				break;
			}
			case 3:
			{
				var source = args.Index( 0 ).ToString();
				var arg2 = args.Index( 1 ).ToInt32();
				var arg3 = args.Index( 2 ).ToInt32();
				SetStringBuilder( cls , new UStringBuilder( source , arg2 , arg3 ) );
				break;
			}
			default:
			{
				SetStringBuilder( cls , new UStringBuilder() );
				break;
			}
		}
		return new USv();
	}

	public USv __Destruct( USpkClassInstance cls , params USv[] args )
	{
		UStringBuilder x = GetStringBuilder(cls);

		// Disposes only a builder that exists and is not yet disposed. A null builder counts as
		// already disposed.
		if ( !( x?.IsDisposed ?? true ) )
		{
			x.Dispose();
		}
		
		// GetVar sees the builder just disposed and stores a new empty one. The slot is then set
		// to null and disposed.
		var sv = GetVar( cls );
		sv.SetValueNull();
		sv.Dispose();
		
		return new USv();
	}

	public USv IsDisposed( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( x.IsDisposed );
	}

	public USv Hash32( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		// The 32-bit hash is widened to long because script integers are Int64.
		return new USv( (long) x.GetHash32() );
	}

	public USv Hash64( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( x.GetHash64() );
	}

	public USv Size( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( (long) x.Size() );
	}

	public USv Capacity( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( (long) x.Capacity() );
	}

	public USv HasRemaining( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( x.HasRemaining() );
	}

	public USv Clear( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		x.Clear();
		return new USv( true );
	}

	public USv EnsureCapacity( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		x.EnsureCapacity( arg1 );
		// Returns the requested capacity, not the capacity the builder ends up with.
		return new USv( (long) arg1 );
	}

	public USv CalcLen( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		return new USv( (long) x.CalcLen( arg1 ) );
	}

	public USv Get( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		return new USv( x.Get( arg1 ) );
	}

	public USv Set( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		var arg2 = args.Index( 1 ).ToChar();
		x.Set( arg1 , arg2 );
		return new USv( true );
	}

	public USv SetData( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var source = args.Index( 0 ).ToString();
		x.SetData( source.ToCharArray() );
		return new USv( true );
	}

	public USv ModPos( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		x.ModPos( arg1 );
		// Each position method returns the position read after the change, so the script sees the
		// resulting position even when the builder adjusts it.
		return new USv( (long) x.GetPos() );
	}

	public USv SetPos( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		x.SetPos( arg1 );
		return new USv( (long) x.GetPos() );
	}

	public USv GetPos( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( (long) x.GetPos() );
	}

	public USv DecPos( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		x.DecPos();
		return new USv( (long) x.GetPos() );
	}

	public USv IncPos( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		x.IncPos();
		return new USv( (long) x.GetPos() );
	}

	public USv DecPosBy( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		x.DecPosBy( arg1 );
		return new USv( (long) x.GetPos() );
	}

	public USv IncPosBy( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		x.IncPosBy( arg1 );
		return new USv( (long) x.GetPos() );
	}

	public USv Mark( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		x.Mark( );
		return new USv( true );
	}

	public USv Reset( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		x.Reset( );
		return new USv( true );
	}

	public USv Rewind( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		x.Rewind( );
		return new USv( true );
	}

	/// <summary>
	/// With two or more arguments, the first two are passed as ints. Otherwise, only the first int
	/// is passed to the one-argument overload.
	/// </summary>
	public USv Remove( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		if ( args.Length > 1 )
		{
			var arg1 = args.Index( 0 ).ToInt32();
			var arg2 = args.Index( 1 ).ToInt32();
			x.Remove( arg1 , arg2 );
		}
		else
		{
			var arg1 = args.Index( 0 ).ToInt32();
			x.Remove( arg1 );
		}
		return new USv( true );
	}

	/// <summary>
	/// Three or more arguments select the (int, int, string) overload. Fewer select (int, string).
	/// </summary>
	public USv Replace( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		if ( args.Length > 2 )
		{
			var arg1 = args.Index( 0 ).ToInt32();
			var arg2 = args.Index( 1 ).ToInt32();
			var arg3 = args.Index( 2 ).ToString();
			x.Replace( arg1 , arg2 , arg3 );
		}
		else
		{
			var arg1 = args.Index( 0 ).ToInt32();
			var arg2 = args.Index( 1 ).ToString();
			x.Replace( arg1 , arg2 );
		}
		return new USv( true );
	}

	public USv Insert( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		var arg2 = args.Index( 1 ).ToString();
		x.Insert( arg1 , arg2 );
		return new USv( true );
	}

	public USv Append( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToString();
		x.Append( arg1 );
		return new USv( true );
	}

	public USv AppendLine( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToString();
		x.AppendLine( arg1 );
		return new USv( true );
	}

	/// <summary>
	/// Everything after the format string is copied into a new array. For example, args [fmt, a, b]
	/// give a = [a, b]. With only the format, one empty-string value is passed as the sole
	/// argument.
	/// </summary>
	public USv Appendf( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToString();
		if ( args.Length > 1 )
		{
			USv[] a = new USv[ args.Length - 1 ];
			for ( int i = 1; i < args.Length; i++ ) a[ i - 1 ] = args[ i ];
			x.Appendf( arg1 , a );
		}
		else x.Appendf( arg1 , new USv( UStringUtils.Empty ) );
		return new USv( true );
	}

	/// <summary>
	/// Argument handling matches Appendf, but the call goes to AppendLinef.
	/// </summary>
	public USv AppendLinef( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToString();
		if ( args.Length > 1 )
		{
			USv[] a = new USv[ args.Length - 1 ];
			for ( int i = 1; i < args.Length; i++ ) a[ i - 1 ] = args[ i ];
			x.AppendLinef( arg1 , a );
		}
		else x.AppendLinef( arg1 , new USv( UStringUtils.Empty ) );
		return new USv( true );
	}

	public USv CanRead( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		return new USv( x.CanRead( arg1 ) );
	}

	public USv Read( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		return new USv( x.Read( arg1 ) , true );
	}

	public USv ReadAll( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( x.ReadAll() , true );
	}

	public USv Peek( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		var arg1 = args.Index( 0 ).ToInt32();
		return new USv( x.Peek( arg1 ) , true );
	}

	public USv PeekAll( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		return new USv( x.PeekAll() , true );
	}

	/// <summary>
	/// One argument passes one int to ToString, two pass two ints, and any other count returns the
	/// whole content.
	/// </summary>
	public USv ToString( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		switch ( args.Length )
		{
			case 1:
			{
				var arg1 = args.Index( 0 ).ToInt32();
				return new USv( x.ToString( arg1 ) , true );
			}
			case 2:
			{
				var arg1 = args.Index( 0 ).ToInt32();
				var arg2 = args.Index( 1 ).ToInt32();
				return new USv( x.ToString( arg1 , arg2 ) , true );
			}
			default:
			{
				return new USv( x.ToString() , true );
			}
		}
	}
	
	/// <summary>
	/// Uses the same argument dispatch as ToString.
	/// </summary>
	public USv __ToString( USpkClassInstance cls , params USv[] args )
	{
		var x = GetStringBuilder( cls );
		switch ( args.Length )
		{
			case 1:
			{
				var arg1 = args.Index( 0 ).ToInt32();
				return new USv( x.ToString( arg1 ) , true );
			}
			case 2:
			{
				var arg1 = args.Index( 0 ).ToInt32();
				var arg2 = args.Index( 1 ).ToInt32();
				return new USv( x.ToString( arg1 , arg2 ) , true );
			}
			default:
			{
				return new USv( x.ToString() , true );
			}
		}
	}
	
	/// <summary>
	/// Checks run from cheapest to most costly: disposal state, size, position and remaining flag
	/// come before comparing the full content. Two builders with the same text but different
	/// positions are therefore unequal. A value that is not a stringbuilder instance gives false.
	/// </summary>
	public USv __OpEquate( USpkClassInstance cls , params USv[] args )
	{
		USv arg = args.Index(0);
		GetValues( cls , arg , out UStringBuilder x , out UStringBuilder x2 );

		if ( x2 == null ) return  new USv( false );
		if ( x.IsDisposed != x2.IsDisposed ) return  new USv( false );
		if ( x.Size() != x2.Size() ) return  new USv( false );
		if ( x.GetPos() != x2.GetPos() ) return  new USv( false );
		if ( x.HasRemaining() != x2.HasRemaining() ) return  new USv( false );
		if ( UStringUtils.StrCmp( x.PeekAll() , x2.PeekAll() ) != 0 ) return  new USv( false );
		return  new USv( true );
	}
	
	public USv __OpEquateStrict( USpkClassInstance cls , params USv[] args )
	{
		USv arg = args.Index(0);
		// Non-stringbuilder values are rejected up front before the shared comparison runs.
		if ( !IsValid(arg) ) return new USv( false );
		return __OpEquate( cls , args );
	}
	
	public USv __OpEquateNot( USpkClassInstance cls , params USv[] args )
	{
		// The result of the non-strict comparison is negated in place before it is returned.
		USv result = __OpEquate( cls , args );
		result.Negate();
		return result;
	}
	
	public USv __OpEquateNotStrict( USpkClassInstance cls , params USv[] args )
	{
		USv result = __OpEquateStrict( cls , args );
		result.Negate();
		return result;
	}
	
	/// <summary>
	/// Non-mutating use of either operator returns a new instance, and mutating use returns this
	/// one.
	/// </summary>
	public USv __OpAppendEq( USpkClassInstance cls , params USv[] args )
	{
		return DoOperation( cls , UOperationType.AppendEq , args );
	}
	
	public USv __OpAppendBackEq( USpkClassInstance cls , params USv[] args )
	{
		return DoOperation( cls , UOperationType.AppendBackEq , args );
	}
	
	public USv __Get( USpkClassInstance cls , params USv[] args )
	{
		UStringBuilder x = GetStringBuilder( cls );
		int arg = args.Index(0).ToInt32();
		
		char ch = x.Get(arg);
		
		return new USv( ch );
	}
	
	/// <summary>
	/// With two arguments, the char is written at the given index and read back from that index.
	/// Otherwise, the single char, or '\0' when there are no arguments, is written through
	/// Set(char). The result is the char at the position reported after that write.
	/// </summary>
	public USv __Set( USpkClassInstance cls , params USv[] args )
	{
		UStringBuilder x = GetStringBuilder( cls );

		if ( args.Length == 2 )
		{
			int arg1 = args.Index(0).ToInt32();
			char arg2 = args.Index(1).ToChar();

			x.Set( arg1 , arg2 );

			return new USv( x.Get( arg1 ) );
		}

		char ch = args.Length > 0 ? args.Index(0).ToChar() : '\0';
		
		x.Set( ch );

		int pos = x.GetPos();
		
		return new USv( x.Get( pos ) );	
	}
	
	public USv __GetFromEnd( USpkClassInstance cls , params USv[] args )
	{
		UStringBuilder x = GetStringBuilder( cls );
		int arg = args.Index(0).ToInt32();
		
		// Indexes from the end by subtracting the argument from the size. For example, size 5 and
		// argument 1 read index 4, the last char, while argument 0 reads index 5.
		char ch = x.Get( x.Size() - arg );
		
		return new USv( ch );
	}
	
	/// <summary>
	/// Uses the same end-relative index as __GetFromEnd for both the write and the read-back. With
	/// fewer or more than two arguments it behaves like __Set.
	/// </summary>
	public USv __SetFromEnd( USpkClassInstance cls , params USv[] args )
	{
		UStringBuilder x = GetStringBuilder( cls );

		if ( args.Length == 2 )
		{
			int arg1 = args.Index(0).ToInt32();
			char arg2 = args.Index(1).ToChar();

			x.Set( x.Size() - arg1 , arg2 );

			return new USv( x.Get( x.Size() - arg1 ) );
		}

		char ch = args.Length > 0 ? args.Index( 0 ).ToChar() : '\0';
		
		x.Set( ch );

		int pos = x.GetPos();
		
		return new USv( x.Get( pos ) );	
	}
	
}
