/*
 * Implements the script function nbtlistinserttag, which inserts an NBT tag into an NBT tag list
 * at a given position. FunctionExecute requires exactly three arguments in the order list, tag,
 * index. It checks that the first two hold NBT objects and converts the third to a 32-bit integer.
 * It returns whatever InsertTag returns, so the success rule and the valid index range are set by
 * NbtTagList, not here.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList
{
    public class USpkFuncNbtListInsertTag : IUFunction
    {
        public USpkFuncNbtListInsertTag( ) { }

        public string FunctionName
        {
            get { return "nbtlistinserttag"; }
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
            if( args.Count != 3 )
            {
                stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 3 params", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            NbtTagList list = args[ 0 ].GetSv( paramStack ).GetObject<NbtTagList>( );
            if( list == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt list", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            NbtBase tag = args[ 1 ].GetSv( paramStack ).GetObject<NbtBase>( );
            if( tag == null )
            {
                stack.Handler.ThrowException( UError.ObjectNull, "%s() expects an nbt", this.FunctionName );
                stack.ResetRetVar( );
                return;
            }

            // The index is evaluated only after both object checks pass. It is passed on without
            // any range check, so negative or too-large values are left to InsertTag to handle.
            Int32 index = args[ 2 ].GetSv( paramStack ).ToInt32( );

            stack.SetRetVar( list.InsertTag( index, tag ) );
        }
    }
}
