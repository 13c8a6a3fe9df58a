/*
 * Registers the game's network services with the global service locator and removes them on
 * disposal. RegisterServices registers a ProcessUnitFactory that builds
 * ProcessUnitFactory_MasterUnit and registers MlnClient. It then adds each mapping from
 * MasterUnit's list to GameServices. Dispose unregisters only the mapped service types and clears
 * the list, which is what IsRegistered reports.
 */
using Beltelio;
using mln;
using System;
using System.Collections.Generic;
using BrimeRo;

namespace Solnelix.Net.Services
{
    public class SolnelixServiceHub : IDisposable, IServiceHub
    {
        List<ServiceMapping> _services;

        public SolnelixServiceHub()
        {
        }

        public bool IsRegistered {
            get {
                return _services != null;
            }
        }

        public void Dispose()
        {
            // Calling Dispose twice, or before registering, returns here without unregistering
            // anything.
            if (_services == null) return;
            foreach (var pair in _services)
            {
                Beltelio.Practices.ServiceLocation.ServiceLocator.Current.Unregister(pair.ServiceType);
            }
            _services = null;
        }

        public void RegisterServices()
        {
            Beltelio.Practices.ServiceLocation.ServiceLocator.Current.Register<mln.ProcessUnitFactory>(
                () => new ProcessUnitFactory_MasterUnit(), true);
            Beltelio.Practices.ServiceLocation.ServiceLocator.Current.Register<Solnelix.Net.Mln.MlnClient>();

            // The list is fetched only once, so a later call reuses it and adds the same mappings
            // to GameServices again.
            if(_services == null)
                _services = MasterUnit.GetServiceList();

            foreach (var pair in _services)
            {
                GameServices.AddService(pair.ServiceType, pair.ImplementationType);
            }
        }

    }
}
