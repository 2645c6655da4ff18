/*
 * Script-callable type checks: each class implements IUFunction under a lowercase script name,
 * checks its argument count, reads arguments through GetSv(paramStack) and writes a boolean into
 * the stack's return value. A wrong argument count is reported through
 * stack.Handler.ThrowException and the return value is reset rather than set. Mismatched values
 * give false rather than an error, so scripts can branch on the result. The classes keep no state
 * between calls apart from their disposal flag, so the order of calls does not matter.
 */
using System;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes {
	/// <summary>
	/// isvararrayoflen takes the value, a type name, an exact length, then optional strict,
	/// recursive and list-only flags. It returns true only for a non-empty array of exactly that
	/// length that passes the optional list test and whose checked elements all match the type.
	/// </summary>
	public class USpkFuncIsVarArrayOfLen : IUFunction {
		public string FunctionName => "isvararrayoflen";
		public bool IsFunction => true;
		/// <summary>
		/// A new, empty USpkFunctionArgs is built on every read of this property.
		/// </summary>
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		public bool IsFunctionDisposed { get; set; }

		/// <summary>
		/// Disposal only sets the flag; the guard makes repeated calls do nothing.
		/// </summary>
		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		/// <summary>
		/// Every index gets an empty USv here; the real defaults for the optional arguments are
		/// chosen inside FunctionExecute from args.Count.
		/// </summary>
		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			// Allowed counts are 3 to 6. On a wrong count the error is raised first and the return
			// value is then cleared, so the caller never reads a result left over from an earlier
			// call.
			if ( args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 3, 4, 5 or 6 params",
					FunctionName );
				stack.ResetRetVar();
				return;
			}

			// A value that is not an array is a plain false, not an error.
			USv v = args[0].GetSv( paramStack );
			if ( v.Type != USvType.Array ) {
				stack.SetRetVar( false );
				return;
			}

			UAv array = v.GetArray();
			// An empty array fails even when the requested length is 0. For example,
			// isvararrayoflen([], "int", 0) gives false here, while isvararraylen([], 0) gives
			// true.
			if ( array.Count <= 0 ) {
				stack.SetRetVar( false );
				return;
			}

			// The length argument is converted with ToInt32 and compared exactly. A 3-element
			// array with len 3 continues; with len 2 or 4 it returns false.
			int len = args[2].GetSv( paramStack ).ToInt32();
			if ( array.Count != len ) {
				stack.SetRetVar( false );
				return;
			}

			// The && short-circuit means args[5] is only indexed when a sixth argument exists.
			// Without one, no list check is made.
			bool checkList = args.Count >= 6 && args[5].GetSv( paramStack ).ToBool();
			if ( checkList && !array.IsList ) {
				stack.SetRetVar( false );
				return;
			}

			// The type name is passed to UTypeUtils.IsTypeAssignableFrom both lowercased and as
			// written; that helper decides how each form is used.
			string typeStrOrig = args[1].GetSv( paramStack ).ToString();
			string typeStr     = typeStrOrig.ToLower();
			// strict and recursive both default to true when omitted. Supplied values are
			// converted by an explicit cast on the USv.
			bool strict = args.Count >= 4
				? (bool) args[3].GetSv( paramStack )
				: true;
			bool recursive = args.Count >= 5
				? (bool) args[4].GetSv( paramStack )
				: true;

			// Recursive mode tests the elements from GetHashRecursive; otherwise only GetHash is
			// tested. Any stops at the first element whose Value fails the type test, so a single
			// mismatch makes the result false.
			if ( recursive ) {
				if ( array.GetHashRecursive().Any( c => !UTypeUtils.IsTypeAssignableFrom( c.Value, typeStr, typeStrOrig, strict ) ) ) {
					stack.SetRetVar( false );
					return;
				}
			} else {
				if ( array.GetHash().Any( c => !UTypeUtils.IsTypeAssignableFrom( c.Value, typeStr, typeStrOrig, strict ) ) ) {
					stack.SetRetVar( false );
					return;
				}
			}

			// This is reached only after every earlier check has passed.
			stack.SetRetVar( true );
		}
	}
	
	/// <summary>
	/// isvararrayof works like isvararrayoflen without the length and list-only arguments: the
	/// value, a type name, then optional strict and recursive flags.
	/// </summary>
	public class USpkFuncIsVarArrayOf : IUFunction {
		public string FunctionName => "isvararrayof";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			// Allowed counts are 2 to 4. Each optional flag sits one index lower than in
			// isvararrayoflen because there is no length argument.
			if ( args.Count != 2 && args.Count != 3 && args.Count != 4 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params",
					FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			if ( v.Type != USvType.Array ) {
				stack.SetRetVar( false );
				return;
			}

			UAv array = v.GetArray();
			// An empty array is rejected, so an empty array never counts as an array of any type.
			if ( array.Count <= 0 ) {
				stack.SetRetVar( false );
				return;
			}

			string typeStrOrig = args[1].GetSv( paramStack ).ToString();
			string typeStr     = typeStrOrig.ToLower();
			// strict is read from index 2 and recursive from index 3; both are true when absent.
			bool strict = args.Count >= 3
				? (bool) args[2].GetSv( paramStack )
				: true;
			bool recursive = args.Count >= 4
				? (bool) args[3].GetSv( paramStack )
				: true;

			// The type test is the same as in isvararrayoflen: one element failing
			// IsTypeAssignableFrom makes the result false.
			if ( recursive ) {
				if ( array.GetHashRecursive().Any( c => !UTypeUtils.IsTypeAssignableFrom( c.Value, typeStr, typeStrOrig, strict ) ) ) {
					stack.SetRetVar( false );
					return;
				}
			} else {
				if ( array.GetHash().Any( c => !UTypeUtils.IsTypeAssignableFrom( c.Value, typeStr, typeStrOrig, strict ) ) ) {
					stack.SetRetVar( false );
					return;
				}
			}

			stack.SetRetVar( true );
		}
	}

	/// <summary>
	/// isvararraylen takes the value, an exact length and an optional list-only flag. Element types
	/// are not examined.
	/// </summary>
	public class USpkFuncIsVarArrayLen : IUFunction {
		public string FunctionName    => "isvararraylen";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 2 && args.Count != 3 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 2 or 3 params",
					FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			if ( v.Type != USvType.Array ) {
				stack.SetRetVar( false );
				return;
			}

			UAv array = v.GetArray();
			// There is no empty-array rejection here, so an empty array with length 0 gives true.
			int len = args[1].GetSv( paramStack ).ToInt32();
			// The list flag is only read when a third argument is present; when it is truthy, an
			// array whose IsList is false gives false before the length is compared.
			bool checkList = args.Count >= 3 && args[2].GetSv( paramStack ).ToBool();
			if ( checkList && !array.IsList ) {
				stack.SetRetVar( false );
				return;
			}

			// With 4 elements and len 4 the result is true; any other count gives false.
			stack.SetRetVar( array.Count == len );
		}
	}

	/// <summary>
	/// isvarbinary takes one argument and is true only when the value's type is Binary.
	/// </summary>
	public class USpkFuncIsVarBinary : IUFunction {
		public string FunctionName    => "isvarbinary";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );

			stack.SetRetVar( v.Type == USvType.Binary );
		}
	}

	/// <summary>
	/// isvarbinarylen takes a value and an exact byte length.
	/// </summary>
	public class USpkFuncIsVarBinaryLen : IUFunction {
		public string FunctionName    => "isvarbinarylen";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 2 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			// The length argument is read even when the value is not binary.
			int len = args[1].GetSv( paramStack ).ToInt32();

			// Because of the short-circuit, ToBinary is only called once the type is known to be
			// Binary. A 16-byte binary with len 16 gives true.
			stack.SetRetVar( v.Type == USvType.Binary && v.ToBinary().Length == len );
		}
	}

	/// <summary>
	/// isvararray takes one argument and matches on the Array type tag alone, whatever the size or
	/// contents.
	/// </summary>
	public class USpkFuncIsVarArray : IUFunction {
		public string FunctionName    => "isvararray";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );

			stack.SetRetVar( v.Type == USvType.Array );
		}
	}

	/// <summary>
	/// isvarstringbuilder takes one argument. It reads the value as an IUClass object and compares
	/// its class name.
	/// </summary>
	public class USpkFuncIsVarStringBuilder : IUFunction {
		public string FunctionName    => "isvarstringbuilder";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			IUClass asClass = v.GetObject<IUClass>();
			// A value that is not an IUClass, or one whose IsClass() is false, gives false before
			// any name comparison.
			if ( asClass == null || !asClass.IsClass() ) {
				stack.SetRetVar( false );
				return;
			}

			// The name test is an exact, case-sensitive match against the lowercase
			// "stringbuilder".
			stack.SetRetVar( asClass.GetClassName() == "stringbuilder" );
		}
	}

	/// <summary>
	/// isvarioref takes one argument. It is true for any file reference from GetFile that is
	/// non-null and not disposed, whether it points to a file or a folder.
	/// </summary>
	public class USpkFuncIsVarIoRef : IUFunction {
		public string FunctionName    => "isvarioref";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			Sputnik.LFileSystem.UFileRef asRef = v.GetFile();
			stack.SetRetVar( asRef != null && !asRef.IsDisposed );
		}
	}
	
	/// <summary>
	/// isvardirectoryref takes a value and an optional flag. Without the flag, or with a falsy one,
	/// it acts like isvarioref.
	/// </summary>
	public class USpkFuncIsVarDirectoryRef : IUFunction {
		public string FunctionName    => "isvardirectoryref";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 && args.Count != 2 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			Sputnik.LFileSystem.UFileRef asRef = v.GetFile();
			
			bool checkDirectory = args.Count >= 2 && args[1].GetSv( paramStack ).ToBool();
			// When the flag is truthy, the live reference must also report IsFolder().
			if ( checkDirectory ) {
				stack.SetRetVar( asRef != null && !asRef.IsDisposed && asRef.IsFolder() );
				return;
			}
			
			stack.SetRetVar( asRef != null && !asRef.IsDisposed );
		}
	}
	
	/// <summary>
	/// isvarfileref mirrors isvardirectoryref, but its optional flag requires IsFile() instead of
	/// IsFolder().
	/// </summary>
	public class USpkFuncIsVarFileRef : IUFunction {
		public string FunctionName    => "isvarfileref";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 && args.Count != 2 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			Sputnik.LFileSystem.UFileRef asRef = v.GetFile();
			
			bool checkFile = args.Count >= 2 && args[1].GetSv( paramStack ).ToBool();
			// When the flag is falsy, a live folder reference also passes the check below.
			if ( checkFile ) {
				stack.SetRetVar( asRef != null && !asRef.IsDisposed && asRef.IsFile() );
				return;
			}
			
			stack.SetRetVar( asRef != null && !asRef.IsDisposed );
		}
	}

	/// <summary>
	/// isvarnbt with one argument is true for any NbtBase object. With a second argument, the
	/// object's id must also equal that type byte.
	/// </summary>
	public class USpkFuncIsVarNbt : IUFunction {
		public string FunctionName    => "isvarnbt";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 && args.Count != 2 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			Sputnik.LNbt.NbtBase asNbt = v.GetObject<Sputnik.LNbt.NbtBase>();
			
			// args.Count was already limited to 1 or 2, so these two cases cover every call that
			// gets this far.
			switch ( args.Count ) {
				case 1:
					stack.SetRetVar( asNbt != null );
					break;
				case 2:
					// The null test comes before the type is checked, so a non-NBT value with an
					// invalid type byte gives false without an error.
					if ( asNbt == null ) {
						stack.SetRetVar( false );
						return;
					}
					
					// The type argument is converted with ToByte and then validated by
					// NbtBase.IsTypeValid.
					byte nbtType = args[ 1 ].GetSv( paramStack ).ToByte();
					if ( !Sputnik.LNbt.NbtBase.IsTypeValid( nbtType ) ) {
						// An invalid type is an error rather than false. Here the return value is
						// cleared before the error is raised, the reverse of the count check.
						stack.ResetRetVar();
						stack.Handler.ThrowException( UError.FunctionWrongParamType, "%s() invalid NBT type specified",
							FunctionName );
						return;
					}
					
					// The result is true only when GetId() of the object equals the requested type
					// byte.
					stack.SetRetVar( asNbt.GetId() == nbtType );
					break;
			}
		}
	}
	
	/// <summary>
	/// isvarbytebuffer takes one argument and uses the same class-name test as isvarstringbuilder,
	/// comparing case-sensitively against "bytebuffer".
	/// </summary>
	public class USpkFuncIsVarByteBuffer : IUFunction {
		public string FunctionName    => "isvarbytebuffer";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			IUClass asClass = v.GetObject<IUClass>();
			if ( asClass == null || !asClass.IsClass() ) {
				stack.SetRetVar( false );
				return;
			}

			stack.SetRetVar( asClass.GetClassName() == "bytebuffer" );
		}
	}
	
	/// <summary>
	/// isvartcpsocket takes one argument. It is true for a UTcpSocket object that is not disposed,
	/// so a socket that has been disposed gives false.
	/// </summary>
	public class USpkFuncIsVarTcpSocket : IUFunction {
		public string FunctionName    => "isvartcpsocket";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			Sputnik.LNetwork.UTcpSocket asSock = v.GetObject<Sputnik.LNetwork.UTcpSocket>();
			
			stack.SetRetVar( asSock != null && !asSock.IsDisposed );
		}
	}
	
	/// <summary>
	/// isvarstringlen takes a value and an exact length. The length is compared with .NET string
	/// Length, which counts UTF-16 code units: "abc" with 3 gives true.
	/// </summary>
	public class USpkFuncIsVarStringLen : IUFunction {
		public string FunctionName    => "isvarstringlen";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 2 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );
			int len = args[1].GetSv( paramStack ).ToInt32();

			// ToString is only reached after the String type test succeeds, so values of other
			// types are never converted here.
			stack.SetRetVar( v.Type == USvType.String && v.ToString().Length == len );
		}
	}

	/// <summary>
	/// isvarstring takes one argument and matches only the String type tag.
	/// </summary>
	public class USpkFuncIsVarString : IUFunction {
		public string FunctionName    => "isvarstring";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );

			stack.SetRetVar( v.Type == USvType.String );
		}
	}
	
	/// <summary>
	/// isvaruint64 takes one argument and matches only the UInt64 type tag; values with any other
	/// type tag give false.
	/// </summary>
	public class USpkFuncIsVarUInt64 : IUFunction {
		public string FunctionName    => "isvaruint64";
		public bool             IsFunction      => true;
		public USpkFunctionArgs FunctionArgs    => new USpkFunctionArgs();
		public UFunctionFlags   FunctionFlags   => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if ( IsFunctionDisposed ) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack ) {
			return new USv();
		}

		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack ) {
			if ( args.Count != 1 ) {
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv v = args[0].GetSv( paramStack );

			stack.SetRetVar( v.Type == USvType.UInt64 );
		}
	}
}
