/*
 * Implements the script function nbttovar, which turns an NBT tag into an ordinary script value,
 * the reverse direction of nbt. FunctionExecute requires one argument holding an NBT object and
 * returns what NbtBase.ConvTagToSv makes of it.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtToVar : IUFunction
    {
        public USpkFuncNbtToVar( ) { }

        public string FunctionName
        {
            get { return "nbttovar"; }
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

            NbtBase nbt = args[ 0 ].GetSv( paramStack ).GetObject< NbtBase >( );
            // Non-NBT values stop the call with ObjectNull and a reset return variable.
            if( nbt == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            // Unlike nbt and nbtclone, which write a tag into the return variable through
            // SetTagToSv, this passes the USv built by ConvTagToSv straight to SetRetVar.
            stack.SetRetVar( NbtBase.ConvTagToSv( nbt ) );
        }
    }
}
