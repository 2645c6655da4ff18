using System.Windows.Forms;

namespace SputnikGame.LWidgitSystem
{
    /// <summary>
    /// Everything you need for constants in this project
    /// </summary>
    public static class UInterfaceUtils
    {
        /// <summary>
        /// Control code for a carrige return + line feed
        /// \r\n
        /// </summary>
        public const string CrLf = "\r\n";
        /// <summary>
        /// Control code for a line feed + carrige return
        /// \n\r
        /// </summary>
        public const string LfCr = "\n\r";
        /// <summary>
        /// Control code for a carrige return
        /// \r
        /// </summary>
        public const string Cr = "\r";
        /// <summary>
        /// Control code for a line feed
        /// \n
        /// </summary>
        public const string Lf = "\n";
        /// <summary>
        /// Control code for a tab
        /// \t
        /// </summary>
        public const string Tab = "\t";
        /// <summary>
        /// Control code for a vertical tab
        /// </summary>
        public static string Vt = ((char)11).ToString();
        /// <summary>
        /// Control code for a form feed (page break)
        /// </summary>
        public static string Ff = ((char)12).ToString();

        /// <summary>
        /// No-Break space
        /// </summary>
        public static string Nbsp = ((char)160).ToString();

        /// <summary>
        /// Normal space
        /// </summary>
        public static string Space = ((char)32).ToString();
    }
}
