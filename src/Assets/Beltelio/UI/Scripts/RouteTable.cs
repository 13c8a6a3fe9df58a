/*
 * Serializable asset that lists page type names with their URIs and resolves them on first use
 * into a dictionary from Type to Uri. RouteTableEntry stores both values as plain strings so the
 * table can be edited in the inspector. ContainsPage and GetRouteUri build the dictionary when it
 * is missing, and RefreshRouteMapping discards it so the next lookup rebuilds it from the current
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Beltelio.UI
{
    [Serializable]
    public class RouteTableEntry
    {
        [SerializeField]
        private string _pageType;

        [SerializeField]
        private string _uri;

        public string PageType
        {
            get
            {
                return _pageType;
            }

            set
            {
                _pageType = value;
            }
        }

        public string Uri
        {
            get
            {
                return _uri;
            }

            set
            {
                _uri = value;
            }
        }
    }

    [Serializable]
    public class RouteTable : ScriptableObject, IEnumerable<RouteTableEntry>
    {
        /// <summary>
        /// Built lazily from _entries; entries added later, through AddEntry or InnerList, are not
        /// seen until RefreshRouteMapping clears it.
        /// </summary>
        private IDictionary<Type, Uri> _routeMapping;

        [SerializeField]
        private List<RouteTableEntry> _entries = new List<RouteTableEntry>();

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion Implementation of IEnumerable

        #region Properties

        public IList<RouteTableEntry> InnerList
        {
            get { return _entries; }
        }

        #endregion Properties

        #region Methods

        public void AddEntry(string pageType, string uri)
        {
            if (_entries == null)
            {
                _entries = new List<RouteTableEntry>();
            }

            _entries.Add(new RouteTableEntry() { PageType = pageType, Uri = uri });
        }

        public bool ContainsPage(Type pageType)
        {
            EnsureRouteMappingIsUpdated();
            return _routeMapping.ContainsKey(pageType);
        }

        public Uri GetRouteUri(Type pageType)
        {
            EnsureRouteMappingIsUpdated();
            // Returns null for a type that has no route.
            return _routeMapping.ContainsKey(pageType) ? _routeMapping[pageType] : null;
        }

        public void RefreshRouteMapping()
        {
            _routeMapping = null;
        }

        /// <summary>
        /// Resolves each entry's type name by searching every loaded assembly; the name must be
        /// namespace-qualified for Assembly.GetType. The first assembly that defines the type wins,
        /// provided the URI parses as absolute. An empty name or an unparsable URI leaves the entry
        /// out, and a later entry for the same type overwrites an earlier one.
        /// </summary>
        private IDictionary<Type, Uri> GetRouteMapping()
        {
            var mapping = new Dictionary<Type, Uri>();
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var entry in _entries)
            {
                foreach (var assembly in assemblies)
                {
                    var name = entry.PageType;
                    if (string.IsNullOrEmpty(name))
                    {
                        break;
                    }

                    var type = assembly.GetType(name);
                    Uri uri;
                    if (type != null && Uri.TryCreate(entry.Uri, UriKind.Absolute, out uri))
                    {
                        mapping[type] = uri;
                        break;
                    }
                }
            }
            return mapping;
        }

        private void EnsureRouteMappingIsUpdated()
        {
            if (_routeMapping == null)
            {
                _routeMapping = GetRouteMapping();
            }
        }

        #endregion Methods

        #region Implementation of IEnumerable<RouteTableEntry>

        public IEnumerator<RouteTableEntry> GetEnumerator()
        {
            if (_entries == null)
            {
                yield break;
            }

            foreach (var entry in _entries)
            {
                yield return entry;
            }
        }

        #endregion Implementation of IEnumerable<RouteTableEntry>
    }
}
