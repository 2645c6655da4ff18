/*
 * Wraps spell ids around an integer value handed out in sequence. Each read of NextId takes the
 * current Count (0, 1, 2, and so on), advances it, and adds the new id to Types. Invalid and the
 * explicit cast create ids without touching Count or Types.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LGenerics;
using Sputnik.LMath;
using SputnikGame.LMath;
using Exception = System.Exception;

namespace SputnikGame.LRpgCore.LSpells {
    public class USpellId : UIntId {
        #region Global
        public static int Count { get; private set; }
        public static USpellId NextId {
            get {
                USpellId id = new USpellId(Count++);
                Types.Add(id);
                return id;
            }
        }
        public static USafeList<USpellId> Types = new USafeList<USpellId>();

        #endregion
        #region Local
        /// <summary>
        /// Only -1 counts as invalid; any other value, including one never issued by NextId,
        /// passes.
        /// </summary>
        public bool IsInvalid => Value == -1;
        #endregion

        #region Constructor
        public USpellId() {
        }
        public USpellId(int value) : base(value) {
        }
        #endregion

        #region Cast
        public static explicit operator USpellId(int v) => new USpellId(v);
        #endregion

        #region Readonly
        public static USpellId Invalid = new USpellId(-1);
        #endregion
    }
}
