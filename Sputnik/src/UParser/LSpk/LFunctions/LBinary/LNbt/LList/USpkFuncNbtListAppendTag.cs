/*
 * Implements the script function nbtlistappendtag, which adds an NBT tag to the end of an NBT tag
 * list. FunctionExecute takes exactly two arguments, the list object and the tag object, and
 * checks that each yields an object of the right kind. It then calls AppendTag on the list object
 * itself and returns true.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList
{
    public class USpkFuncNbtListAppendTag : IUFunction
    {
        public USpkFuncNbtListAppendTag( ) { }

        public string FunctionName
        {
            get { return "nbtlistappendtag"; }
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
            // Only sets the flag; a second call returns at once and nothing else is released.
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

            // If GetObject gives null, the call stops with ObjectNull, a reset return variable and
            // the list untouched.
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

            // The result is true whenever both objects were found. The list is modified in place,
            // so any script variable holding the same list sees the added tag.
            list.AppendTag( tag );

            stack.SetRetVar( true );
        }
    }
}
