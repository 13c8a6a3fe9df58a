/*
 * Keeps a linear history of page entries in one list with a cursor at the current entry: entries
 * before the cursor form the back stack and entries after it form the forward stack. The two
 * SubStack objects are read-only views over that list, so their counts and indexes follow the
 * cursor without copying. Push discards forward history before appending. MoveCurrentBack and
 * MoveCurrentForward only shift the cursor, so going back and then pushing drops the forward
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio.Diagnostics;

namespace Beltelio.UI
{
    /// <summary>
    /// The page backward/forward stack.
    /// </summary>
    internal class NavigationStack : IEnumerable, IEnumerable<PageStackEntry>
    {
        #region Classes

        /// <summary>
        /// Read-only list view of one side of the parent's entries; every mutating member throws
        /// InvalidOperationException.
        /// </summary>
        private class SubStack : IList<PageStackEntry>
        {
            private readonly NavigationStack _parent;

            /// <summary>
            /// True for the back side (entries before the cursor), false for the forward side
            /// (entries after it).
            /// </summary>
            private readonly bool _isBack;

            internal SubStack(NavigationStack parent, bool isBack)
            {
                _parent = parent;
                _isBack = isBack;
            }

            #region Implementation of IEnumerable

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion Implementation of IEnumerable

            #region Implementation of IEnumerable<PageStackEntry>

            public IEnumerator<PageStackEntry> GetEnumerator()
            {
                // Count is read once, so the enumeration length is fixed when enumeration starts.
                int count = Count;
                if (count == 0)
                {
                    yield break;
                }

                int i = 0;
                while (i < count)
                {
                    yield return this[i];
                    ++i;
                }
            }

            #endregion Implementation of IEnumerable<PageStackEntry>

            #region Implementation of ICollection<PageStackEntry>

            public int Count
            {
                get
                {
                    if (_isBack)
                    {
                        return _parent._currentIndex;
                    }

                    // Example: 4 entries with the cursor at 1 give a back count of 1 and a forward
                    // count of 4 - 1 - 1 = 2.
                    return _parent.Count - _parent._currentIndex - 1;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            public void Add(PageStackEntry item)
            {
                throw new InvalidOperationException();
            }

            public void Clear()
            {
                throw new InvalidOperationException();
            }

            public bool Contains(PageStackEntry item)
            {
                return IndexOf(item) != -1;
            }

            public void CopyTo(PageStackEntry[] array, int arrayIndex)
            {
                for (int i = 0; i < Count; ++i)
                {
                    array[arrayIndex + i] = this[i];
                }
            }

            public bool Remove(PageStackEntry item)
            {
                throw new InvalidOperationException();
            }

            #endregion Implementation of ICollection<PageStackEntry>

            #region Implementation of IList<PageStackEntry>

            public PageStackEntry this[int index]
            {
                get
                {
                    if (_isBack)
                    {
                        if (index >= Count)
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                        // Back indexes map directly onto the list, oldest entry first.
                        return _parent._entries[index];
                    }

                    if (index < 0)
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    // Forward index 0 is the entry right after the cursor; with the cursor at 1,
                    // forward[1] reads entries[3].
                    index += _parent._currentIndex + 1;
                    return _parent._entries[index];
                }
                set
                {
                    throw new InvalidOperationException();
                }
            }

            public int IndexOf(PageStackEntry item)
            {
                // Searches only this side's range and converts a forward hit back to a
                // view-relative index: with the cursor at 1, an item at entries[3] returns 1.
                int index = _isBack ? 0 : _parent._currentIndex + 1;
                int result = _parent._entries.IndexOf(item, index, Count);
                if (!_isBack && result != -1)
                {
                    result -= _parent._currentIndex + 1;
                }

                return result;
            }

            public void Insert(int index, PageStackEntry item)
            {
                throw new InvalidOperationException();
            }

            public void RemoveAt(int index)
            {
                throw new InvalidOperationException();
            }

            #endregion Implementation of IList<PageStackEntry>
        }

        #endregion Classes

        #region Fields

        private SubStack _backStack;

        private SubStack _forwardStack;

        /// <summary>
        /// -1 means there is no current entry; otherwise the cursor indexes _entries.
        /// </summary>
        private int _currentIndex = -1;

        private readonly List<PageStackEntry> _entries = new List<PageStackEntry>();

        #endregion Fields

        #region Constructors

        internal NavigationStack()
        {
            _backStack = new SubStack(this, true);
            _forwardStack = new SubStack(this, false);
        }

        #endregion Constructors

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion Implementation of IEnumerable

        #region Properties

        public PageStackEntry CurrentPage
        {
            get
            {
                if (Count == 0)
                {
                    return null;
                }
                return _entries[_currentIndex];
            }
        }

        public int Count
        {
            get { return _entries.Count; }
        }

        public IList<PageStackEntry> BackStack
        {
            get { return _backStack; }
        }

        public IList<PageStackEntry> ForwardStack
        {
            get { return _forwardStack; }
        }

        public bool CanGoBack
        {
            get { return _backStack.Count > 0; }
        }

        public bool CanGoForward
        {
            get { return _forwardStack.Count > 0; }
        }

        #endregion Properties

        #region Methods

        public void Push(PageStackEntry entry)
        {
            // Dropping forward entries first keeps the new entry last in the list, which the
            // assertion checks.
            ClearForward();

            _entries.Add(entry);
            ++_currentIndex;
            Dbg.Assert(_currentIndex == _entries.Count - 1, "New pushed entry should be current.");
        }

        /// <summary>
        /// Keeps the current entry and removes the entries on both sides of it, so a stack with a
        /// current entry ends with Count 1.
        /// </summary>
        public void Clear()
        {
            ClearBack();
            ClearForward();
        }

        public void ClearBack()
        {
            int cnt = _backStack.Count;
            if (cnt == 0)
            {
                return;
            }

            // Example: entries [A, B, C] with the cursor at 2 become [C] with the cursor at 0.
            _entries.RemoveRange(0, cnt);
            _currentIndex = 0;
        }

        public void ClearForward()
        {
            int cnt = _forwardStack.Count;
            if (cnt == 0)
            {
                return;
            }

            // The cursor stays put because only entries after it are removed.
            _entries.RemoveRange(_currentIndex + 1, cnt);
        }

        /// <summary>
        /// Does nothing at the oldest entry; no entries are added or removed.
        /// </summary>
        public void MoveCurrentBack()
        {
            if (CanGoBack)
            {
                _currentIndex--;
            }
        }

        public void MoveCurrentForward()
        {
            if (CanGoForward)
            {
                _currentIndex++;
            }
        }

        #endregion Methods

        #region Implementation of IEnumerable<PageStackEntry>

        public IEnumerator<PageStackEntry> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        #endregion Implementation of IEnumerable<PageStackEntry>
    }
}
