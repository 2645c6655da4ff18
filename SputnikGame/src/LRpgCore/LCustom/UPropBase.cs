/*
 * Holds one property definition (id, name, display text and a percent-display flag); the
 * parameterless constructor gives an unregistered placeholder with the Invalid id and empty
 * strings.
 */
namespace SputnikGame.LRpgCore.LCustom
{
    public class UPropBase
    {
        public UPropId Id;
        public string Name;
        public string Display;
        public bool Percent; //%表示

        public UPropBase()
        {
            Id = UPropId.Invalid;
            Name = "";
            Display = "";
            Percent = false;
        }
        public UPropBase(UPropId id, string name, string display, bool percent) : this()
        {
            this.Id = id;
            this.Name = name;
            this.Display = display;
            this.Percent = percent;
        }
    }
}
