/*
 * Packs a version into a uint whose decimal digits are, in order, major, minor, insignificant,
 * hotfix, revision and the state's byte value, and reads it back by taking digits from the right.
 * BuildVersion writes that layout, VersionToString and UnpackVersion parse it from the last digit
 * backwards, and Compare unpacks both numbers and orders them field by field.
 */
using Sputnik.LEnums;
using System;
using Sputnik.LGenerics;

namespace Sputnik.LUtils
{
    public static class UVersionUtils
    {
        /// <summary>
        /// Every field except major is clamped to 0–9 so each keeps one fixed digit position; major
        /// is only raised to 0 and may span several digits. For example, major 1, minor 2,
        /// insignificant 3, hotfix 0 and revision 4 give the digits 12304 followed by the state's
        /// value.
        /// </summary>
        public static uint BuildVersion(int major, int minor, int insignificant, UVersionType state = UVersionType.None, int hotfix = 0, int revision = 0)
        {
            if (major < 0) { major = 0; }
            if (minor > 9) { minor = 9; }
            if (minor < 0) { minor = 0; }
            if (insignificant > 9) { insignificant = 9; }
            if (insignificant < 0) { insignificant = 0; }
            if (hotfix > 9) { hotfix = 9; }
            if (hotfix < 0) { hotfix = 0; }
            if (revision > 9) { revision = 9; }
            if (revision < 0) { revision = 0; }
            return UStringUtils.StringToUInt32($"{major}{minor}{insignificant}{hotfix}{revision}{(byte) state}");
        }

        public static string VersionToString(uint version, bool numberOnly = true)
        {
            var v = version.ToString();
            // Fewer than four digits cannot hold a version digit plus the hotfix, revision and
            // state digits.
            if (v.Length < 4) { return "N/A"; }
            var state = UStringUtils.StringToInt32(v[v.Length - 1].ToString());
            var revision = UStringUtils.StringToInt32(v[v.Length - 2].ToString());
            var hotfix = UStringUtils.StringToInt32(v[v.Length - 3].ToString());
            // The remaining leading digits become one dotted part each, and a zero major or minor
            // that vanished from the uint is restored by the "0." prefixes: 123005 gives "1.2.3",
            // while 12005 (major 0) gives "1.2" and then "0.1.2".
            var vv = v.Substring(0, (v.Length - 3));
            var vvv = String.Join(".", vv.ToCharArray());
            var cc = UStringUtils.CountChars(vvv, '.');
            if (cc == 0) { vvv = $"0.0.{vvv}"; }
            if (cc == 1) { vvv = $"0.{vvv}"; }
            var num = vvv;
            if (numberOnly) { return num; }
            switch ((UVersionType) (byte) state)
            {
                case UVersionType.Final:
                    num += " Final";
                    break;
                case UVersionType.ReleaseCandidate:
                    num += " Release Candidate";
                    break;
                case UVersionType.Beta:
                    num += " Beta";
                    break;
                case UVersionType.Alpha:
                    num += " Alpha";
                    break;
                case UVersionType.PreAlpha:
                    num += " PreAlpha";
                    break;
                case UVersionType.None:
                default:
                    break;
            }
            // The parenthesised suffix appears only when revision or hotfix is non-zero, e.g. "
            // (Revision 2, HotFix 1)".
            if (revision > 0 || hotfix > 0) { num += " ("; }
            if (revision > 0) { num += $"Revision {revision}"; }
            if (revision > 0 && hotfix > 0) { num += $", "; }
            if (hotfix > 0) { num += $"HotFix {hotfix }"; }
            if (revision > 0 || hotfix > 0) { num += $")"; }
            return num;
        }

        public static void UnpackVersion(uint version, out int major, out int minor, out int insignificant, out UVersionType state, out int hotfix, out int revision)
        {
            var v = version.ToString().PadLeft(6, '0');
            // A major of 0 drops the leading digit, so the number is padded back to six digits.
            if (v.Length < 6)
            {
                major = 0; minor = 0; insignificant = 0; state = UVersionType.None; hotfix = 0; revision = 0;
                return;
            }
            state = (UVersionType)UStringUtils.StringToInt32(v[v.Length - 1].ToString());
            revision = UStringUtils.StringToInt32(v[v.Length - 2].ToString());
            hotfix = UStringUtils.StringToInt32(v[v.Length - 3].ToString());
            // After the three trailing fields are taken, insignificant and minor are popped from
            // the end and the digits left over form major, so 1234005 unpacks to major 12, minor 3
            // and insignificant 4.
            var vv = v.Substring(0, (v.Length - 3));
            var qm = vv.ToCharArray().ToArrayManager();
            insignificant = qm.Length > 0 ? UStringUtils.StringToInt32(qm.Pop().ToString()) : 0;
            minor = qm.Length > 0 ? UStringUtils.StringToInt32(qm.Pop().ToString()) : 0;
            major = qm.Length > 0 ? UStringUtils.StringToInt32(String.Join("", qm.Content)) : 0;
        }

        public static int Compare(uint a, uint b)
        {
            UnpackVersion(a, out var ma, out var na, out var oa, out var xa, out var pa, out var qa);
            UnpackVersion(b, out var mb, out var nb, out var ob, out var xb, out var pb, out var qb);
            var c = ma.CompareTo(mb);
            if (c != 0) { return c; }
            c = na.CompareTo(nb);
            if (c != 0) { return c; }
            c = oa.CompareTo(ob);
            if (c != 0) { return c; }
            // State is compared ahead of hotfix and revision; the result is the CompareTo value of
            // the first field that differs, or 0 when all six match.
            c = ((byte) xa).CompareTo((byte) xb);
            if (c != 0) { return c; }
            c = pa.CompareTo(pb);
            if (c != 0) { return c; }
            c = qa.CompareTo(qb);
            if (c != 0) { return c; }
            return 0;
        }
    }
}
