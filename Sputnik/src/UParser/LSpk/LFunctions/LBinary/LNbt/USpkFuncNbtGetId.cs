/*
 * Implements the script function nbtgetid, which returns what an NBT tag's GetId method reports.
 * FunctionExecute requires exactly one argument holding an NBT object and returns that value
 * unchanged.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtGetId : IUFunction
    {
        public USpkFuncNbtGetId( ) { }

        public string FunctionName
        {
            get { return "nbtgetid"; }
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
            // A repeated dispose returns here, so the flag is set once and nothing else is
            // released.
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
            // Values that do not yield an NbtBase object stop the call with ObjectNull, leaving
            // the return variable reset instead of holding an id.
            NbtBase nbt = nbtSv.GetObject<NbtBase>( );
            if( nbt == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            // No mapping is applied here; the script sees exactly what GetId gives.
            stack.SetRetVar( nbt.GetId( ) );
        }
    }
}
