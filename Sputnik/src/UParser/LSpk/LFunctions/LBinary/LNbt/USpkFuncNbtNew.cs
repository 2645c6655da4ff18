/*
 * Implements the script function nbtnew, which creates an NBT tag of a type given by number, with
 * an optional name and an optional initial value. FunctionExecute first validates the type with
 * NbtBase.IsTypeValid and then takes one of two paths. With a third argument, it converts that
 * value into a tag forced to the requested type through NbtBase.ConvSvToForcedTag. Without one, it
 * builds the tag with NbtBase.NewTag. Either way, the tag is written into the return variable with
 * NbtBase.SetTagToSv.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtNew : IUFunction
    {
        public USpkFuncNbtNew( ) { }

        public string FunctionName
        {
            get { return "nbtnew"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs( ); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose( )
        {
            if( IsFunctionDisposed )
            {
                return;
            }

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack )
        {
            return new USv( );
        }

        public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack )
        {
            if( !( args.Count == 1 || args.Count == 2 || args.Count == 3 ) )
            {
                stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            // The type byte must pass IsTypeValid before anything else is read, so a bad type is
            // reported as FunctionWrongParamType without evaluating the name or the value.
            Byte type = args[ 0 ].GetSv( paramStack ).ToByte( );
            if( !NbtBase.IsTypeValid( type ) )
            {
                stack.ResetRetVar( );
                stack.Handler.ThrowException( UError.FunctionWrongParamType, "%s() invalid NBT type specified", this.FunctionName );
                return;
            }

            string name = null;

            if( args.Count >= 2 )
            {
                USv nameSv = args[ 1 ].GetSv( paramStack );
                // A null second argument leaves the name null, so nbtnew(type, null, value) passes
                // the same null name that nbtnew(type) does.
                if( nameSv.Type != USvType.Null )
                {
                    name = nameSv.ToString( );
                }
            }

            if( args.Count >= 3 )
            {
                USv valueSv = args[ 2 ].GetSv( paramStack );

                NbtBase nbtv = NbtBase.ConvSvToForcedTag( name, valueSv, ( NbtType )type );
                // A forced conversion that fails yields an NbtTagError; the return variable is
                // reset and no further error is raised here.
                if( nbtv is NbtTagError )
                {
                    stack.ResetRetVar( );
                    return;
                }

                stack.ResetRetVar( );
                NbtBase.SetTagToSv( stack.GetRetVar( ), nbtv );
                return;
            }

            // NewTag is checked for null even though the type already passed IsTypeValid, so a
            // type the validator accepts but NewTag cannot build is still reported as
            // FunctionWrongParamType.
            NbtBase nbt = NbtBase.NewTag( type, name );
            if( nbt == null )
            {
                stack.ResetRetVar( );
                stack.Handler.ThrowException( UError.FunctionWrongParamType, "%s() invalid NBT type specified", this.FunctionName );
                return;
            }

            stack.ResetRetVar( );
            NbtBase.SetTagToSv( stack.GetRetVar( ), nbt );
        }
    }
}
