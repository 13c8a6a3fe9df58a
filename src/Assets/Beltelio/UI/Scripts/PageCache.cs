/*
 * Holds page instances between navigations, keyed by page type, in one of two stores chosen by the
 * page's NavigationCacheMode. Enabled pages go into a store bounded by Capacity, with a linked
 * list that orders types from newest to oldest so Trim can destroy the oldest; Required pages go
 * into an unbounded store. TryGet takes a page out of the cache, so the page returns to the cache
 * only through another Add. Evicted, rejected and invalidated pages have their GameObjects
 * destroyed.
 */
using System;
using System.Collections.Generic;
using Beltelio.Diagnostics;
using Beltelio.Util;
using UnityEngine;

namespace Beltelio.UI
{
    internal class PageCache
    {
        #region Fields

        /// <summary>
        /// Pages with NavigationCacheMode.Required; this store is never trimmed.
        /// </summary>
        private readonly Dictionary<Type, Page> _forcedCache;

        private readonly Dictionary<Type, Page> _pages;

        /// <summary>
        /// Types held in _pages, newest at the front; Trim removes from the back.
        /// </summary>
        private readonly LinkedList<Type> _cacheQueue;

        private int _capacity;

        #endregion Fields

        #region Constructors

        internal PageCache(int capacity)
        {
            _forcedCache = new Dictionary<Type, Page>();
            _pages = new Dictionary<Type, Page>();
            _cacheQueue = new LinkedList<Type>();
            _capacity = capacity;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The max number of pages to cache.
        /// </summary>
        internal int Capacity
        {
            get { return _capacity; }
            // Lowering the capacity evicts at once: with three cached types and a new capacity of
            // 1, the two oldest pages are destroyed.
            set
            {
                _capacity = value;
                Trim();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Try to get Page of the specified type from cache, if hit returns true, else returns false.
        /// </summary>
        /// <param name="pageType">The Page type.</param>
        /// <param name="page">The returned Page object.</param>
        /// <returns>Returns true if the specified type of Page hit, else false.</returns>
        internal bool TryGet(Type pageType, out Page page)
        {
            page = null;

            if (_pages.ContainsKey(pageType))
            {
                // The entry leaves the cache whether or not its page is alive, so a page destroyed
                // elsewhere is purged here.
                var target = _pages[pageType];
                _pages.Remove(pageType);
                _cacheQueue.Remove(pageType);
                // Unity's bool conversion is false for a destroyed object, so such a page counts
                // as a miss.
                if (!target)
                {
                    return false;
                }
                page = target;
                return true;
            }
            // Enabled entries are checked first, so a type present in both stores is served from
            // _pages.
            if (_forcedCache.ContainsKey(pageType))
            {
                var target = _forcedCache[pageType];
                _forcedCache.Remove(pageType);
                if (!target)
                {
                    return false;
                }
                page = target;
                return true;
            }

            return false;
        }

        private void PromoteType(Type pageType)
        {
            // Linear search of the queue; moving the type to the front makes it the last to be
            // evicted.
            LinkedListNode<Type> node = _cacheQueue.Find(pageType);
            if (node != null)
            {
                _cacheQueue.Remove(node);
                _cacheQueue.AddFirst(node);
            }
        }

        /// <summary>
        /// Adds a Page for the specified Type.
        /// </summary>
        /// <param name="pageType">Type object for looking up the Page.</param>
        /// <param name="page">The Page to cache.</param>
        internal void Add(Type pageType, Page page)
        {
            var cacheMode = page.NavigationCacheMode;
            // A Disabled page matches neither branch below and is not stored.
            Dbg.Assert(cacheMode != NavigationCacheMode.Disabled, "Page's cache mode should not be disabled.");

            if (cacheMode == NavigationCacheMode.Enabled)
            {
                if (_pages.ContainsKey(pageType))
                {
                    var target = _pages[pageType];
                    // A destroyed cached page is replaced by the incoming one, or the entry is
                    // dropped if the incoming page is destroyed too.
                    if (!target)
                    {
                        if (page)
                        {
                            _pages[pageType] = page;
                        }
                        else
                        {
                            _pages.Remove(pageType);
                        }
                    }
                    else if (!ReferenceEquals(target, page))
                    {
                        // When a different live page of the same type is already cached, the
                        // incoming page is destroyed and the cached instance is kept.
                        if(page != null)
                        {
                            UnityEngine.Object.Destroy(page.gameObject);
                        }
                    }

                    PromoteType(pageType);
                }
                else
                {
                    // Example with capacity 2: adding A, B and then C leaves the queue as C, B, A,
                    // and Trim destroys A's page.
                    _pages.Add(pageType, page);
                    _cacheQueue.AddFirst(pageType);
                    Trim();
                }
            }
            else if (cacheMode == NavigationCacheMode.Required)
            {
                if (_forcedCache.ContainsKey(pageType))
                {
                    var target = _forcedCache[pageType];
                    if (!target)
                    {
                        if (page)
                        {
                            _forcedCache[pageType] = page;
                        }
                        else
                        {
                            _forcedCache.Remove(pageType);
                        }
                    }
                    else if (!ReferenceEquals(target, page))
                    {
                        if(page != null)
                        {
                            UnityEngine.Object.Destroy(page.gameObject);
                        }
                    }
                }
                else
                {
                    // Required pages are never evicted; they leave only through TryGet, Invalidate
                    // or Clear.
                    _forcedCache.Add(pageType, page);
                }
            }
        }

        /// <summary>
        /// Removes the type from whichever store holds it, checking Enabled first, and destroys its
        /// page; unknown types are ignored.
        /// </summary>
        internal void Invalidate(Type pageType)
        {
            Page page;
            if (_pages.ContainsKey(pageType))
            {
                page = _pages[pageType];
                _cacheQueue.Remove(pageType);
                _pages.Remove(pageType);
            }
            else if (_forcedCache.ContainsKey(pageType))
            {
                page = _forcedCache[pageType];
                _forcedCache.Remove(pageType);
            }
            else
            {
                return;
            }

            // Unity's null check skips pages that are already destroyed.
            if (page != null)
            {
                UnityEngine.Object.Destroy(page.gameObject);
            }
        }

        internal void Clear()
        {
            // Walks the queue to reach every Enabled page, then empties both structures.
            foreach (var type in _cacheQueue)
            {
                var p = _pages[type];
                if (p != null)
                {
                    UnityEngine.Object.Destroy(p.gameObject);
                }
            }
            _cacheQueue.Clear();
            _pages.Clear();

            foreach (var p in _forcedCache.Values)
            {
                if (p != null)
                {
                    UnityEngine.Object.Destroy(p.gameObject);
                }
            }
            _forcedCache.Clear();
        }

        /// <summary>
        /// Evicts from the back of the queue, the least recently added or promoted type, until the
        /// queue fits the capacity.
        /// </summary>
        private void Trim()
        {
            while (_cacheQueue.Count > _capacity)
            {
                var type = _cacheQueue.Last.Value;
                var page = _pages[type];
                _cacheQueue.RemoveLast();
                _pages.Remove(type);
                if (page != null)
                {
                    UnityEngine.Object.Destroy(page.gameObject);
                }
            }
        }

        #endregion Methods
    }
}
