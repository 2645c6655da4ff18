using System.Drawing;
using System.Drawing.Imaging;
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
using Aga.Validity;
using Engine.Logic.Cards;

namespace A
{
    public sealed class ImageCard : Card
    {
        public byte[] FrontImageData;
        public byte[] BackImageData;
        public string CollectionKey;
        public uint[] CollectionIndex;

        public ImageCard() { this.Reset(); }

        public ImageCard(uint a, uint b, uint c, string d)
            : base(a, b, c, d)
        {
            FrontImageData = XGM.Y();
            BackImageData = XGM.Y();
        }
        public ImageCard(CardChoice a) : this(a.Card) { }

        public ImageCard(Card a)
        {
            Id = a.Id;
            Health = a.Health;
            Kind = a.Kind;
            Capacity = a.Capacity;
            Name = a.Name;
            PrimaryColor = a.PrimaryColor;
            SecondaryColor = a.SecondaryColor;
        }

        public ImageCard(VN a)
        {
            Id = a.bak;
            Health = BEM.Y(a);
            Kind = GPM.Y(a);
            FrontImageData = EPM.Y(a);
            BackImageData = HPM.Y(a);
            Capacity = a.Y;
            Name = ZEM.Y(a);
            PrimaryColor = REM.Y(a);
            SecondaryColor = DEM.Y(a);
            OriginalName = CEM.Y(a);
            tr = TEM.Y(a).K;
            Description = LEM.Y(a);
            CollectionKey = a.bap;
            CollectionIndex = a.ocz();
        }

        // Выбранные графические параметры
        private static readonly string DefaultUnitName = LXmlClasses.LUnitsInfo.Item(0).UnitName;
        private static readonly Font TitleFont = new Font(XtmsPtParser.rtip, 10f, FontStyle.Bold, GraphicsUnit.Pixel);
        private static readonly Font SmallFont = new Font(XtmsPtParser.rtip, 5f, FontStyle.Bold, GraphicsUnit.Pixel);
        private static readonly StringFormat TitleFormat = new StringFormat(StringFormatFlags.NoClip)
        {
            Alignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
            LineAlignment = StringAlignment.Near
        };
        private static readonly Color BaseColor = Color.Transparent;
        private static readonly Color ShadeColor = Color.FromArgb(2, BaseColor.R, BaseColor.G, BaseColor.B);
        private static readonly SolidBrush ShadeBrush = new SolidBrush(ShadeColor);

        // Изображения
        private Bitmap frontImage;
        private Bitmap backImage;

        public new void Reset()
        {
            FrontImageData = XGM.Y();
            BackImageData = XGM.Y();
            Kind = 0;
            CollectionKey = "";
            frontImage = null;
            backImage = null;
            CollectionIndex = new uint[0];
        }
        public void ReleaseImages()
        {
            frontImage?.Dispose();
            frontImage = null;
            backImage?.Dispose();
            backImage = null;
        }

        public static ImageCard FromParameters(UParameters a)
        {
            VN card = new VN();
            card.bap = a.ty();
            return new ImageCard(card);
        }
        public static new ImageCard FromBytes(byte[] a)
        {
            VN vn = new VN(a);

            return new ImageCard(vn);
        }
        public override bool Equals(object obj)
        {
            if (obj != null && obj is ImageCard other)
            {
                return other.Id == Id && other.Capacity == Capacity && other.Kind == Kind;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return (int)(Id ^ Capacity ^ Kind);
        }
    }
}
