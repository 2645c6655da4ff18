/*
 * Implements the script function nbtsetname, which renames an NBT tag in place. FunctionExecute
 * requires the tag object and a name. It sets the name on that same object with SetName and
 * returns true, so every script variable holding that tag sees the new name.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtSetName : IUFunction
    {
        public USpkFuncNbtSetName( ) { }

        public string FunctionName
        {
            get { return "nbtsetname"; }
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
            if( args.Count != 2 )
            {
                stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 2 params", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            USv nbtSv = args[ 0 ].GetSv( paramStack );
            NbtBase nbt = nbtSv.GetObject< NbtBase >( );
            if( nbt == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            USv nameSv = args[ 1 ].GetSv( paramStack );
            string name = null;
            // A null name argument is passed on as null, just as nbtnew does. Any other value is
            // converted with ToString, whatever its script type.
            if( nameSv.Type != USvType.Null )
            {
                name = nameSv.ToString( );
            }
            nbt.SetName( name );

            // True is returned whenever the tag was found; nothing from SetName is checked.
            stack.SetRetVar( true );
        }
    }
}
