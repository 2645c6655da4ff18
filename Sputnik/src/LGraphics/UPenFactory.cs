/*
 * Keeps Pen objects in a map keyed by the GetHashCode of a string key, and returns DefaultPen for
 * unknown keys. CreatePen disposes and replaces any pen already stored under the same hash, and
 * Dispose disposes each cached pen once. No lock guards the map.
 */
using Sputnik.LInterfaces;

using System.Collections.Generic;
using System.Drawing;

namespace Sputnik.LGraphics {
    public class UPenFactory : IUDisposable {
        #region Variables

        public bool IsDisposed { get; set; }

        public Pen DefaultPen;

        private readonly Dictionary<int, Pen> _pens;

        #endregion
        #region Methods

        /// <summary>
        /// The parameterless constructor uses black as the default pen color.
        /// </summary>
        public UPenFactory() : this(Color.Black) { }
        public UPenFactory(Color defaultBrush) {
            IsDisposed = false;
            _pens = new Dictionary<int, Pen>();
            DefaultPen = new Pen(defaultBrush);
        }

        public void Dispose() {
            // Repeat calls return here, so each pen is disposed at most once.
            if(IsDisposed)
                return;

            IsDisposed = true;

            foreach(var p in _pens) {
                p.Value.Dispose();
            }
            _pens.Clear();
        }

        public Pen CreatePen(string key, Color color) {
            var hash = key.GetHashCode();
            if(_pens.ContainsKey(hash)) {
                //An object already exists in the dictionary. Destroy the object and remove it from the index.
                _pens[hash].Dispose();
                _pens.Remove(hash);
            }
            var p = new Pen(color);
            _pens.Add(hash, p);
            return p;
        }
        public Pen GetPen(string key) {
            var hash = key.GetHashCode();
            // A miss yields DefaultPen, never null.
            return !_pens.ContainsKey(hash) ? DefaultPen : _pens[hash];
        }

        public bool HasPen(string key) {
            var hash = key.GetHashCode();
            return _pens.ContainsKey(hash);
        }

        #endregion
    }
}
