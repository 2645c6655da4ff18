/*
 * Implements the script function nbt, which builds an NBT tag from an ordinary script value, with
 * an optional tag name as the second argument. FunctionExecute hands the value and name to
 * NbtBase.ConvSvToTag, which chooses the tag type. The resulting tag is stored in the return
 * variable through NbtBase.SetTagToSv.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbt : IUFunction
    {
        public USpkFuncNbt( ) { }

        public string FunctionName
        {
            get { return "nbt"; }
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
            if ( !( args.Count == 1 || args.Count == 2 ) )
            {
                stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            // With one argument the name stays null. A second argument is converted with ToString
            // whatever its type, so unlike nbtnew a null second argument is not kept as a null
            // name.
            string name = ( args.Count >= 2 ) ? args[ 1 ].GetSv( paramStack ).ToString( ) : null;

            USv nbtSv = args[ 0 ].GetSv( paramStack );

            NbtBase nbt = NbtBase.ConvSvToTag( name, nbtSv );
            // A failed conversion comes back as an NbtTagError rather than null; here it only
            // resets the return variable and raises no error of its own.
            if ( nbt is NbtTagError )
            {
                stack.ResetRetVar( );
                return;
            }

            // SetTagToSv writes into the existing return variable in place, so that variable is
            // reset first.
            stack.ResetRetVar( );
            NbtBase.SetTagToSv( stack.GetRetVar( ), nbt );
        }
    }
}
