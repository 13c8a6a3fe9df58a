/*
 * Serializable pair of debug flags, set in the Unity inspector through the private serialized
 * fields and exposed as read/write properties, as App.DebugSettings does.
 */
using System;
using UnityEngine;

namespace Beltelio.UI
{
    [Serializable]
    public class DebugSettings
    {
        [SerializeField] private bool _enableDebugInterfaces;
        [SerializeField] private bool _enablePerformanceCounters;

        public bool EnableDebugInterfaces
        {
            get { return _enableDebugInterfaces; }
            set { _enableDebugInterfaces = value; }
        }

        public bool EnablePerformanceCounters
        {
            get { return _enablePerformanceCounters; }
            set { _enablePerformanceCounters = value; }
        }
    }
}
