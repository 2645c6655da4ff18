/*
 * Builds a comma-separated parameter list from a right-recursive grammar rule and lets code add
 * parameters by name. The list is executed and serialized as a whole.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkParams : USpkComputable
    {
        public USpkComputableList ComputableList;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Params> ::= <Param> ~',' <Params>")]
        public USpkParams(USpkComputable par, USpkComputable pars)
        {
            // The right side is either a USpkParams holding the rest of the list, whose list is
            // reused, or a single last parameter, which starts a new list. Each new parameter is
            // inserted at the front, so "$a, $b, $c" ends as $a, $b, $c. Null parts add nothing.
            ComputableList = pars is USpkParams ? (pars as USpkParams).ComputableList : new USpkComputableList();
            if (pars != null && !(pars is USpkParams))
            {
                ComputableList.Insert(0, pars);
            }
            if (par != null)
            {
                ComputableList.Insert(0, par);
            }
        }
        public USpkParams()
        {
            ComputableList = new USpkComputableList();
        }
        /// <summary>
        /// Prefixes the name with $ to form the variable and adds it through the default-bearing
        /// constructor with a null expression.
        /// </summary>
        public void AddParamByName(string name)
        {
            USpkSv sv = new USpkSv("$" + name);
            ComputableList.Add(new USpkParam(sv, null));
        }
        /// <summary>
        /// Works like the overload above but adds a flag string, passed as a single-quoted literal;
        /// the parameter's variadic bit then follows from a '.' in that literal's value.
        /// </summary>
        public void AddParamByName(string flags, string name)
        {
            USpkStaticStringLiteral flags_str = new USpkStaticStringLiteral("'" + flags + "'");
            USpkSv sv = new USpkSv("$" + name);
            ComputableList.Add(new USpkParam(flags_str, sv, null));
        }
        public override void Execute(UStack stack)
        {
            stack.Spk.Execute(stack, ComputableList);
        }
        public override void Serialize(UByteBuffer stream)
        {
            ComputableList.Serialize(stream);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ComputableList.Unserialize(stream);
        }
    }
}
