using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Sputnik.LBinary;
using LObjectArray;
using Sputnik.LMath;
using Sputnik.LNbt;
using Pitbull;
using Pitbull.Shared;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;
using Sputnik.LCrypt;
using Sputnik.LNetwork.Chat;
using PitbullSettings;
using Sputnik.LEvents;
using Data;
using Sputnik.LSystem;

namespace A
{
    public sealed class CardUtils
    {
        public CardUtils() {}

        public static string HashAscii(string a)
        {
            byte[] array = Md5.Hash(ASCIIEncoding.ASCII.GetBytes(a));
            if (array == null)
                return "";
            return UHex.Y(array);
        }

        // Высчитывает хеш указанной строки. b - версия хеширования: [0 - Md5.Hash, 1 - Ss_Md5.Hash, 2 - SHA256, 3 - MD5]
        public static string Hash(string a, uint b = 0u)
        {
            byte[] array = null;
            if (b == 0u)
            {
                array = Md5.Hash(ASCIIEncoding.ASCII.GetBytes(a));
            }
            else if (b == 1u)
            {
                array = Ss_Md5.Hash(ASCIIEncoding.ASCII.GetBytes(a));
            }
            else if (b == 2u)
            {
                array = SHA256.Create().ComputeHash(ASCIIEncoding.ASCII.GetBytes(a));
            }
            else if (b == 3u)
            {
                array = MD5.Create().ComputeHash(ASCIIEncoding.ASCII.GetBytes(a));
            }
            if (array == null)
                return "";

            return UHex.Y(array);
        }
        public static string HashPair(string a, string b, uint c = 0u)
        {
            byte[] array = null;
            if (c == 0u)
            {
                array = Md5.Hash(ASCIIEncoding.ASCII.GetBytes(a + b));
            }
            else if (c == 1u)
            {
                array = Ss_Md5.Hash(ASCIIEncoding.ASCII.GetBytes(a + b));
            }
            else if (c == 2u)
            {
                array = SHA256.Create().ComputeHash(ASCIIEncoding.ASCII.GetBytes(a + b));
            }
            else if (c == 3u)
            {
                array = MD5.Create().ComputeHash(ASCIIEncoding.ASCII.GetBytes(a + b));
            }
            if (array == null)
                return "";

            return UHex.Y(array);
        }

        // * Собирает ID категории из параметров
        public static UParameters BuildCategoryId(string a, string b, uint c, uint d)
        {
            if (a.Length <= 0 || (c < 1 || c > 3) || !Aga.Validity.LXmlVerify.Y(a, c)) return UParameters.nse; // Запрашивается карта с наборами/коллекциями.
            if (Settings.obj.cardLibrary.ContainsKey(a) && Settings.obj.cardLibrary[a].Count > 0) return new UParameters(false, UParameters.UType.if1); // Есть в библиотеке

            string id = "c" + c + "!" + a;
            if (b.Length <= 0) return new UParameters(false, id); // Обычный набор/коллекция
            if (d >= 0 && d < 256) return new UParameters(false, id + "?n" + d); // Указан номер
            else return new UParameters(false, id + "?n" + d + "-" + ((d & 0xFF00) >> 8)); // Указано имя
        }

        // * Собирает ID карты будь она в библиотеке из свойства VN
        public static UParameters BuildCardId(VN a, string b, uint c, uint d, bool e = false)
        {
            string tmp = a.bap;
            uint[] array = a.ocz();

            // Запрашивается карта с набора/коллекции. На надо узнать какой набор/коллекция и номер карты.
            if (tmp.Length <= 0 || !Aga.Validity.LXmlVerify.Y(tmp, c) || array.Length != 3) 
                return UParameters.nse;
            if (Settings.obj.cardLibrary.ContainsKey(tmp) && Settings.obj.cardLibrary[tmp].Count > 0) /* Есть в библиотеке */
            {
                uint num = 0;
                bool tmp2 = false;
                foreach (ML ml in Settings.obj.cardLibrary[tmp])
                {
                    if (ml.Name == b)
                        tmp2 = true;
                    else if (tmp2 == true)
                        num |= (1u << ml.XrPvr(true));
                }
                return new UParameters(false, UParameters.UType.if1, num); 
            }
            string str = "c" + c + "!" + tmp;
            if (b.Length <= 0) return new UParameters(false, str); // Обычный набор/коллекция
            uint num2 = ((e == false) ? 1u : ((b.Length != 0 && b[0] == '-') ? 2u : 4u)) << 10; // Карты могут быть дублированные
            num2 += (uint)b.Length & 63u; // Размер имени карты
            return new UParameters(false, str, num2, d); // Указано имя
        }

        public static bool HasFirstMark(uint a)
        {
            return ((a & XL.b11) != 0);
        }

        public static bool HasSecondMark(uint a)
        {
            return ((a & XL.b12) != 0);
        }

        public static bool HasThirdMark(uint a)
        {
            return ((a & XL.b13) != 0);
        }

        public static string GetCategoryPath(uint a, AS b = null)
        {
            string str = "";
            if ((a & XL.k11) != 0) str += "c1!units";
            if ((a & XL.k12) != 0) str += "c2!habitats";
            return str + ((a & XL.k13) != 0 ? "c3!constructions" : "");
        }

        public static (string, string) ValidateCredentials(string a)
        {
            string[] array = a.Split(':');
            if (array.Length != 2)
            {
                return ("E001", "Invalid request.");
            }
            string text = array[0];
            string text2 = array[1];
            if (text.Length <= 0 || text2.Length <= 0)
            {
                return ("E002", "Invalid request.");
            }
            if (text.Length < 4)
            {
                return ("E003", "Login is too short.");
            }
            if (text2.Length < 6)
            {
                return ("E004", "Password is too short.");
            }
            if (!Kit.SheildRegX(text))
            {
                return ("E019", "Incorrect login.");
            }
            return ("", "");
        }
    }
}
