using Sputnik.LBinary;
using Sputnik.LDateTime;

namespace A
{
    public sealed class CardVector : UCompactGenericVec<WJ>
    {
        public static WJ[] DefaultCells;
        public static WJ[] FallbackCells;

        public CardVector() {}

        public CardVector(byte[] buffer) : base(buffer) {}

        // Свойства
        public CardVector Copy { get => (CardVector)(this as UCompactGenericVec<WJ>).Y; }

        // Проверка на совпадения
        public bool Contains(WJ a)
        {
            return this.Contains(a, false);
        }
        // 2
        public bool Contains(WJ a, bool b)
        {
            return (
                this.Y(delegate (WJ cell)
                {
                    if (cell == null || cell.glq == null || a.glq == null || cell.glq.Id != a.glq.Id)
                        return false;

                    if (b)
                        return true;

                    return cell.tom() == a.tom();
                })
            );
        }
        public void Add(WJ a, bool b = true)
        {
            if (b)
                this.uz.uy(a, 0);
        }
        // 3
        public bool ContainsAll(params WJ[] items)
        {
            if (items == null)
                return false;
            foreach (WJ b2 in items)
            {
                if (!this.Contains(b2, false))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsEmpty()
        {
            return this.K(delegate (WJ a)
            {
                return true;
            })?.Length == 0;
        }
        public bool HasAny()
        {
            return this.J(delegate (WJ a)
            {
                return true;
            }) > -1;
        }
        public bool HasImageCards()
        {
            return this.J(delegate (WJ a)
            {
                if (a == null || a.glq == null)
                    return false;

                return a.glq is ImageCard;
            }) > -1;
        }

        public void TouchAll()
        {
            this.J(delegate (WJ cell)
            {
                if (cell == null || cell.glq == null)
                    return true;

                cell.glq.CreationTime = UServerTime.Now;
                return false;
            });
        }
        public void ResetImages()
        {
            for (int i = 0; i < z2.Count; i++)
            {
                z2[i].loo(delegate (WJ a)
                {
                    if (a == null || a.glq == null)
                        return true;

                    (a.glq as ImageCard)?.Reset();
                    return false;
                });
            }
        }
    }
}
