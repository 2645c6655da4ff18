/*
 * Implements the script function nbtstringtotype, which turns text into an NBT type through
 * NbtBase.StringToType. FunctionExecute requires one argument, converts it to a string and returns
 * the type cast to a byte. That byte is the same form that nbtistypevalid, nbtnew and
 * nbttypetostring take as their type argument.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtStringToType : IUFunction
    {
        public USpkFuncNbtStringToType( ) { }

        public string FunctionName
        {
            get { return "nbtstringtotype"; }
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

            // Any value is accepted and converted with ToString, so no error is raised for
            // non-string input. What an unknown name maps to is decided by StringToType.
            string str = args[ 0 ].GetSv( paramStack ).ToString( );
            // The id is returned as a number, like nbtgetid, not as the enum's name.
            stack.SetRetVar( ( byte )NbtBase.StringToType( str ) );
        }
    }
}
