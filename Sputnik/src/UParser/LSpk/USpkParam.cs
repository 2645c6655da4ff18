/*
 * Represents one parameter in a list such as an enum body or a params list: a variable, an
 * optional flag string and an optional default expression. ParamType records which of the three
 * grammar forms built it, and a '.' anywhere in the flag string marks the parameter as variadic.
 * Executing a parameter does nothing; code that uses it reads the fields.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkParam : USpkComputable
    {
        public bool Variadic;
        public bool HasDefault;
        public USpkParamType ParamType;
        public string Flags;
        public USpkSv Sv;
		public USpkComputable ExprDefault;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Param> ::= SV ~'=' <Expression>")]
        public USpkParam(USpkSv sv, USpkComputable exprDefault)
		{
            ParamType = USpkParamType.SvDefault;
			Variadic = false;
			HasDefault = true;
			Flags = "";
			ExprDefault = exprDefault;
            Sv = sv;
		}

		[Rule("<Param> ::= StaticStringLiteral SV")]
        public USpkParam(USpkStaticStringLiteral flags, USpkSv sv)
		{
            ParamType = USpkParamType.OptSv;
			HasDefault = false;
			Flags = flags.Value;
			ExprDefault = null;
            Sv = sv;
			Variadic = Flags.IndexOf('.') >= 0;
		}

		[Rule("<Param> ::= StaticStringLiteral SV ~'=' <Expression>")]
        public USpkParam(USpkStaticStringLiteral flags, USpkSv sv, USpkComputable exprDefault)
		{
            ParamType = USpkParamType.OptSvDefault;
			Variadic = false;
			HasDefault = true;
			Flags = flags.Value;
			ExprDefault = exprDefault;
            Sv = sv;
			// This overrides the false set above, so flags such as "..." make the parameter
			// variadic even when it has a default.
			Variadic = Flags.IndexOf('.') >= 0;
		}

        /// <summary>
        /// Left empty for Unserialize, which fills every field.
        /// </summary>
        public USpkParam()
        {
        }
        public override void Execute(UStack stack) { }
        public override void Serialize(UByteBuffer stream)
        {
            // The field order here must match Unserialize: default expression, variable, three
            // single bytes for Variadic, HasDefault and ParamType, then the flag string. The Safe
            // helpers allow a null default or variable.
            stream.AppendPBinaryN(ToBinarySafe(ExprDefault));
            stream.AppendPBinaryN(ToBinarySafe(Sv));
            stream.AppendPack('C', Variadic ? 1 : 0);
            stream.AppendPack('C', HasDefault ? 1 : 0);
            stream.AppendPack('C', (byte)(ParamType));
            stream.AppendPStringN(Flags);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ExprDefault = FromBinarySafe(stream.ReadPBinaryN());
            Sv = FromBinarySafe<USpkSv>(stream.ReadPBinaryN());
            Variadic = stream.ReadUnpack('C').ToByte() != 0;
            HasDefault = stream.ReadUnpack('C').ToByte() != 0;
            ParamType = (USpkParamType)stream.ReadUnpack('C').ToByte();
            Flags = stream.ReadPStringN();
        }
    }
}
