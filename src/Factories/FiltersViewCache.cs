/*
 * Stores one view per key and hands that stored view out at most once between Reset calls. A key
 * requested again before Reset gets a freshly built view, which is not stored.
 */
using System;
using System.Collections.Generic;
using Luminar.Filters.Interfaces;

namespace Luminar4.Filters.Factories
{
    class FiltersViewCache
    {
        private readonly Dictionary<string, IFilterView> _viewsCache = new Dictionary<string, IFilterView>();
        private readonly HashSet<string> _usedItems = new HashSet<string>();
       
        #region Public methods

        /// <summary>
        /// A null from the factory is not stored. For that key, every request after a Reset runs
        /// the factory again.
        /// </summary>
        public IFilterView GetOrAdd(string key, Func<IFilterView> factoryMethod)
        {
            IFilterView view;
            if (!_usedItems.Contains(key))
            {
                if (!_viewsCache.TryGetValue(key, out view))
                {
                    view = factoryMethod();
                    if (view != null)
                    {
                        _viewsCache[key] = view;
                    }
                }

                _usedItems.Add(key);
            }
            else
            {
                view = factoryMethod();
            }

            return view;
        }

        public IFilterView Get(string key)
        {
            _viewsCache.TryGetValue(key, out IFilterView view);
            return view;
        }

        public void Reset()
        {
            _usedItems.Clear();
        }

        #endregion Public methods
    }
}
