/*
 * Caches SolidBrush objects in a lock-guarded map keyed by an int. Callers pass that int directly
 * or derive it from the GetHashCode of a string key or a Color, so all three kinds of key share
 * one index. CreateBrush disposes and replaces any brush already stored under that int.
 * GetBrush(Color) adds a brush on a miss, while the other GetBrush overloads fall back to
 * DefaultBrush. Dispose disposes each cached brush once and empties the map, and a shared instance
 * with a black default is exposed as Brushes.
 */
using Sputnik.LGenerics;
using Sputnik.LInterfaces;

using System.Drawing;

namespace Sputnik.LGraphics {
    public class UBrushFactory : IUDisposable {
        #region Variables

        public bool IsDisposed { get; set; }

        public SolidBrush DefaultBrush;

        /// <summary>
        /// Process-wide instance whose default brush is black.
        /// </summary>
        public static readonly UBrushFactory Brushes = new UBrushFactory(Color.Black);

        private readonly USafeDictionary<int, SolidBrush> _brushes;
        /// <summary>
        /// Guards every access to _brushes and the IsDisposed check in Dispose, so callers on
        /// different threads see a consistent map.
        /// </summary>
        private readonly object _lock;

        #endregion
        #region Methods

        public UBrushFactory(Color defaultBrush) {
            IsDisposed = false;
            _lock = new object();
            _brushes = new USafeDictionary<int, SolidBrush>();
            DefaultBrush = new SolidBrush(defaultBrush);
        }

        public void Dispose() {
            lock(_lock) {
                // A second call returns here, so cached brushes are disposed only once.
                if(IsDisposed)
                    return;

                IsDisposed = true;

                foreach(var b in _brushes.Content) {
                    b.Value.Dispose();
                }
                _brushes.Clear();
            }
        }

        public SolidBrush CreateBrush(string key, Color color) {
            lock(_lock) {
                var hash = key.GetHashCode();
                if(_brushes.ContainsKey(hash)) {
                    //An object already exists in the dictionary. Destroy the object and remove it from the index.
                    _brushes[hash].Dispose();
                    _brushes.Remove(hash);
                }
                var b = new SolidBrush(color);
                _brushes.Add(hash, b);
                return b;
            }
        }
        public SolidBrush CreateBrush(int hash, Color color) {
            lock(_lock) {
                if(_brushes.ContainsKey(hash)) {
                    //An object already exists in the dictionary. Destroy the object and remove it from the index.
                    _brushes[hash].Dispose();
                    _brushes.Remove(hash);
                }
                var b = new SolidBrush(color);
                _brushes.Add(hash, b);
                return b;
            }
        }
        public SolidBrush GetBrush(string key) {
            lock(_lock) {
                var hash = key.GetHashCode();
                // A miss returns DefaultBrush rather than null; HasBrush tells the two cases
                // apart.
                return _brushes.ContainsKey(hash) ? _brushes[hash] : DefaultBrush;
            }
        }
        public SolidBrush GetBrush(int hash) {
            lock(_lock) {
                return _brushes.ContainsKey(hash) ? _brushes[hash] : DefaultBrush;
            }
        }
        public SolidBrush GetBrush(Color color) {
            lock(_lock) {
                var hash = color.GetHashCode();
                // Unlike the other getters, a missing color is created and cached here, so
                // repeated calls with an equal Color return the same brush instance.
                if(!_brushes.TryGetValue(hash, out var b)) {
                    b = new SolidBrush(color);
                    _brushes.Add(hash, b);
                }
                return b;
            }
        }

        public bool HasBrush(string key) {
            lock(_lock) {
                var hash = key.GetHashCode();
                return _brushes.ContainsKey(hash);
            }
        }
        public bool HasBrush(Color color) {
            lock(_lock) {
                var hash = color.GetHashCode();
                return _brushes.ContainsKey(hash);
            }
        }
        public bool HasBrush(int hash) {
            lock(_lock) {
                return _brushes.ContainsKey(hash);
            }
        }

        #endregion
    }
}
