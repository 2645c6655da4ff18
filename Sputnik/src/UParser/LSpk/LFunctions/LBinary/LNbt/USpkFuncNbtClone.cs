/*
 * Implements the script function nbtclone, which returns a copy of an NBT tag. FunctionExecute
 * requires one argument holding an NBT object and calls its Copy method. The result is stored in
 * the return variable through NbtBase.SetTagToSv, so the return value holds the object Copy
 * produces instead of the argument's own tag.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtClone : IUFunction
    {
        public USpkFuncNbtClone( ) { }

        public string FunctionName
        {
            get { return "nbtclone"; }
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
            if( args.Count != 1 )
            {
                stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            USv nbtSv = args[ 0 ].GetSv( paramStack );
            // Any value that does not yield an NbtBase object is reported as ObjectNull, with the
            // return variable reset.
            NbtBase nbt = nbtSv.GetObject<NbtBase>( );
            if( nbt == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            stack.ResetRetVar( );
            // Copy's result is cast to NbtBase for SetTagToSv, and the cast throws
            // InvalidCastException if Copy gives any other type. The return variable is reset
            // first because SetTagToSv fills it in place.
            NbtBase.SetTagToSv( stack.GetRetVar( ), ( NbtBase )nbt.Copy( ) );
        }
    }
}
