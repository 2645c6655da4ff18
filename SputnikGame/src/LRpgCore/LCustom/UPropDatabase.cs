/*
 * Keeps one static registry of property definitions keyed by UPropId, with add, remove and lookup
 * helpers. A lookup of an id that is not registered falls back to a fresh default UPropBase, so
 * the name and display getters return empty strings and the percent getter returns false.
 */
namespace SputnikGame.LRpgCore.LCustom
{
    using Sputnik.LGenerics;

    public class UPropDatabase
    {
        /// <summary>
        /// Counts registered entries, which is not the highest id issued.
        /// </summary>
        public static int MaxProps { get { return Props.Count; } }
        public static string GetPropName(UPropId id)
        {
            return GetProp(id)?.Name ?? "";
        }
        public static string GetPropDisplay(UPropId id)
        {
            return GetProp(id)?.Display ?? "";
        }
        public static bool GetPropPercent(UPropId id)
        {
            return GetProp(id)?.Percent ?? false;
        }
        public static UPropBase GetProp(UPropId id)
        {
            UPropBase pd;
            if (Props.TryGetValue(id, out pd))
            {
                return pd;
            }
            return new UPropBase();
        }
        public static void ClearProp()
        {
            Props.Clear();
        }
        /// <summary>
        /// A duplicate id throws instead of replacing the stored entry; the same instance is
        /// returned so the call can be chained.
        /// </summary>
        public static UPropBase AddProp(UPropBase item)
        {
            if (Props.ContainsKey(item.Id))
            {
                throw new System.Exception(("Prop " + item.Name + " is already added"));
            }
            Props.Add(item.Id, item);
            return item;
        }
        public static void DelProp(UPropBase item)
        {
            if (!Props.ContainsKey(item.Id))
            {
                return;
            }
            Props.Remove(item.Id);
        }

        public static USafeDictionary<UPropId, UPropBase> Props = new USafeDictionary<UPropId, UPropBase>();
    }
}
