/*
 * Implements the script function nbttypetostring, which gives the text that NbtBase.TypeToString
 * returns for a type number. FunctionExecute requires one argument, converts it to a byte and
 * returns that result.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtTypeToString : IUFunction
    {
        public USpkFuncNbtTypeToString( ) { }

        public string FunctionName
        {
            get { return "nbttypetostring"; }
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

            // The argument is narrowed with ToByte and not checked with IsTypeValid first, so an
            // invalid type raises no error here; the result is whatever TypeToString gives for it.
            Byte type = args[ 0 ].GetSv( paramStack ).ToByte( );
            stack.SetRetVar( NbtBase.TypeToString( type ) );
        }
    }
}
