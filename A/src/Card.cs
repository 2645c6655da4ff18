using System;
using System.Drawing;
using Sputnik.LBinary;
using LObjectArray;
using Microsoft.Win32;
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
using PServer.Legacy.Data;
using Sputnik.LNetwork;

namespace A
{
    /* Карта - базовый класс, из которого происходят все карты.
     * 
     * Требуемые данные:
     *   uint id
     *   uint cap
     *   string name
     *   string description
     */
    public partial class Card : IUNbtSerializable
    {
        public string CreatorUid;
        public uint Id;
        public uint Health;
        public string Name;
        public string OriginalName;
        public uint Kind, Capacity;
        public System.Drawing.Color PrimaryColor;
        public System.Drawing.Color SecondaryColor;
        public string Description;
        public UDateTimeStamp CreationTime;

        public Card() { this.Reset(); }
        public Card(uint a, string b) : this() { Id = a; Name = b; }
        public Card(uint a, uint b, uint c, string d) : this() { Id = a; Health = b; Capacity = c; Name = d; }

        public Card(string a) : this() { Name = a; OriginalName = a; }
        public Card(string a, string b) : this() { Name = a; OriginalName = b; }
        public Card(string a, string b, string c) : this() { Name = a; OriginalName = b; CreatorUid = c; }
        public Card(string a, string b, UDateTimeStamp c) : this() { Name = a; OriginalName = b; CreationTime = c; }
        public Card(string a, string b, string c, UDateTimeStamp d) : this() { Name = a; OriginalName = b; CreatorUid = c; CreationTime = d; }

        public Card(ImageCard a) // Создает копию без изображений 
        {
            CreatorUid = "";
            Id = a.Id;
            Health = 0;
            Kind = 0;
            Capacity = ((Card)a).Capacity;
            Name = a.Name;
            OriginalName = a.OriginalName;
            PrimaryColor = a.PrimaryColor;
            SecondaryColor = a.SecondaryColor;
            tr = a.tr.K;
            Description = a.Description;
            CreationTime = UServerTime.Now;
        }
        // Только из карты с сервера
        public Card(VN a)
        {
            CreatorUid = a.bam;
            Id = a.bak;
            Health = BEM.Y(a);
            Capacity = a.Y;
            Name = ZEM.Y(a);
            OriginalName = CEM.Y(a);
            PrimaryColor = REM.Y(a);
            SecondaryColor = DEM.Y(a);
            tr = TEM.Y(a).K;
            Description = LEM.Y(a);
            CreationTime = UServerTime.Now;
        }

        // Базовые свойства
        public static Card Empty { get => new Card(); }
        public bool IsCopied
        {
            get => Settings.obj.copies.ContainsKey((int)this.Id);
        }
        public bool IsKnown
        {
            get
            {
                foreach (ID a in Main.nsh)
                    if (a.Name == this.Name) return true;
                return false;
            }
        }
        public bool HasBaseType
        {
            get => ((this.tr & 0x1FF) == 512);
        }

        public static bool IsPlainCard(Card a)
        {
            return a != null && a.GetType().Name == nameof(Card);
        }

        public void Reset()
        {
            CreatorUid = "";
            Id = 0;
            Health = 0;
            Kind = 0;
            Capacity = 0;
            Name = "";
            OriginalName = "";
            PrimaryColor = System.Drawing.Color.Transparent;
            SecondaryColor = System.Drawing.Color.Transparent;
            tr = 0;
            Description = "";
            CreationTime = UDateTimeStamp.Empty;
        }

        // Создает копию 
        public Card Clone()
        {
            Card copy = new Card();
            copy.CreatorUid = this.CreatorUid;
            copy.Id = this.Id;
            copy.Health = this.Health;
            copy.Kind = this.Kind;
            copy.Capacity = this.Capacity;
            copy.Name = this.Name;
            copy.OriginalName = this.OriginalName;
            copy.PrimaryColor = this.PrimaryColor;
            copy.SecondaryColor = this.SecondaryColor;
            copy.tr = this.tr;
            copy.Description = this.Description;
            copy.CreationTime = this.CreationTime;
            return copy;
        }

        // Сравнение карт
        public bool IsSame(Card a)
        {
            if (a == null || this.Id != a.Id)
                return false;
            return true;
        }

        public string ToDisplayString(bool a)
        {
            return this.Name + " [" + this.Capacity + "]" + (a ? " - [" + (this.Id % 1000) + "]" : "");
        }

        // Массивы байт 
        public void Load(byte[] a)
        {
            if (a == null) throw new Exception("Карта не получена.");

            VN vn = new VN(a);

            // Переменные
            this.CreatorUid = vn.bam;
            this.Id = vn.bak;
            this.Health = BEM.Y(vn);
            this.Kind = 0; // не используется
            this.Capacity = vn.Y;
            this.Name = ZEM.Y(vn);
            this.OriginalName = CEM.Y(vn);
            this.PrimaryColor = REM.Y(vn);
            this.SecondaryColor = DEM.Y(vn);
            this.tr = TEM.Y(vn).K;
            this.Description = LEM.Y(vn);
        }
        public byte[] ToBytes()
        {
            return ToBytes(false);
        }
        public byte[] ToBytes(bool a)
        {
            VN card = new VN();
            card.bam = this.CreatorUid;
            card.bak = this.Id;
            card.bal = (int)this.Health;
            card.bao = (ushort)this.Kind;
            card.L = (byte)this.Capacity;
            card.bƨ = this.Name;
            card.bơ = this.OriginalName;
            card.bư = this.PrimaryColor;
            card.bɏ = this.SecondaryColor;
            card.TypeFlags = this.tr;
            card.bƴ = this.Description;
            return card.ype(a);
        }
        public static Card FromBytes(byte[] array)
        {
            VN vn = new VN(array);
            return new Card(vn);
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            NbtTagCompound nbt2 = new NbtTagCompound();

            // Пишем переменные карты
            nbt2.PutInt("id", (int)this.Id);
            nbt2.PutString("name", this.Name);
            nbt2.PutString("originalName", this.OriginalName);
            nbt2.PutInt("capacity", (int)this.Capacity);
            if (this.Health != 0) nbt2.PutInt("health", (int)this.Health);
            if (this.tr != 0) nbt2.PutUInt("flags", this.tr);
            if (this.Description.Length > 0) nbt2.PutString("description", this.Description);
            if (this.CreationTime != UDateTimeStamp.Empty) nbt2.PutLong("creationTime", this.CreationTime.Y);
            if (CreatorUid.Length > 0) nbt2.PutString("creatorUid", this.CreatorUid);
            if (PrimaryColor.ToArgb() != Color.Transparent.ToArgb()) nbt2.PutInt("color1", ((Color)this.PrimaryColor).ToArgb());
            if (SecondaryColor.ToArgb() != Color.Transparent.ToArgb()) nbt2.PutInt("color2", ((Color)this.SecondaryColor).ToArgb());

            nbt.PutTagCompound(Id.ToString() /* Имя создается через ID карты, чтобы не было кадавров в NBT */, nbt2);
        }
        public void ReadFromNbt(NbtTagCompound nbt)
        {
        }
    }
}
