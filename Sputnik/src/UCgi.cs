/*
 * Holds one process-wide, writable flag that starts false; the static constructor sets nothing.
 */
using Sputnik.UParser;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;
using System.Net.Sockets;

namespace Sputnik
{
    public static class UCgi
    {
        public static bool IsCgi = false;

        static UCgi()
        {

        }
    }
}
