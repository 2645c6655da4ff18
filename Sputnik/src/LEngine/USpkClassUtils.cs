using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine
{
    /// <summary>
    /// Class helpers as seen from the engine: the GetFunction extension for code that holds a
    /// script object through IUClass, and AddFuncs for the class files whose using directives sit
    /// inside their namespace (so this class is found before Sputnik.UParser.LSpk.USpkClassUtils).
    /// Both hand over to Sputnik.UParser.LSpk.USpkClassUtils.
    /// </summary>
    public static class USpkClassUtils
    {
        /// <summary>
        /// The class's function of that name, or null when the object provides no functions or
        /// the function is missing, no longer callable or disposed.
        /// </summary>
        public static IUFunction GetFunction(this IUClass cls, string name)
        {
            return global::Sputnik.UParser.LSpk.USpkClassUtils.GetFunction(cls, name);
        }

        /// <summary>
        /// Registers every public method of the class object that has the script-function shape
        /// as a function of the class (see Sputnik.UParser.LSpk.USpkClassUtils.AddFuncs).
        /// </summary>
        public static void AddFuncs(USpkClass cls, UAv renames = null)
        {
            global::Sputnik.UParser.LSpk.USpkClassUtils.AddFuncs(cls, renames);
        }
    }
}
