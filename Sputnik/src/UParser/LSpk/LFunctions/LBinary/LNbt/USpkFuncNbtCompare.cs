/*
 * Implements the script function nbtcompare, which tells whether two NBT tags are equal.
 * FunctionExecute requires exactly two arguments and checks in turn that each holds an NBT object.
 * It returns the boolean result of calling the first tag's Equals with the second, so what counts
 * as equal is decided by the NbtBase classes.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt
{
    public class USpkFuncNbtCompare : IUFunction
    {
        public USpkFuncNbtCompare( ) { }

        public string FunctionName
        {
            get { return "nbtcompare"; }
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

            // The first argument is checked before the second is even evaluated. Each failure
            // message names which argument was wrong.
            NbtBase nbt1 = args[ 0 ].GetSv( paramStack ).GetObject< NbtBase >( );

            if( nbt1 == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt (for first)", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            NbtBase nbt2 = args[ 1 ].GetSv( paramStack ).GetObject< NbtBase >( );

            if( nbt2 == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt (for second)", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            // The call is one-directional, nbt1.Equals(nbt2), so the rule used is the one
            // belonging to the first tag's type; swapping the arguments could change which class
            // decides.
            stack.SetRetVar( nbt1.Equals( nbt2 ) );
        }
    }
}
