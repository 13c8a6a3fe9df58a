/*
 * Provides a static front end over ServiceLocator.Current for registering and resolving services,
 * plus a set of hubs that register services in bulk and are disposed together. First use of the
 * class creates a hidden, persistent GameObject whose destruction calls Shutdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Beltelio.Internal;
using Beltelio.Practices.ServiceLocation;

namespace Beltelio
{
	public static class GameServices
	{
		private static HashSet<IServiceHub> _sServiceHubs;

		static GameServices()
		{
			_sServiceHubs = new HashSet<IServiceHub>();
			
			var obj = new GameObject("_GameServiceDelegate", typeof(GameServiceDelegate));
			// HideAndDontSave keeps the object out of the hierarchy and alive across scene loads.
			// The static constructor runs only once, so the object is not recreated after it is
			// destroyed.
			obj.hideFlags = HideFlags.HideAndDontSave; 
		}

		public static TService Get<TService>() where TService : class
		{
			var locator = ServiceLocator.Current;

			if (!locator.IsRegistered<TService>()) {
				throw new ActivationException(
					string.Format("Service '{0}' is not registered.", typeof(TService)));
			}

			return locator.GetInstance<TService>();
		}

		public static void AddService<TService, TImpl>() where TService : class where TImpl : class
		{
			AddService(typeof(TService), typeof(TImpl));
		}

		/// <summary>
		/// The first registration for a service type wins; later calls for the same type are
		/// ignored without error.
		/// </summary>
		public static void AddService(Type serviceType, Type implType)
		{
			if (!serviceType.IsAssignableFrom(implType)) {
				throw new ArgumentException("implType must extend or implment serviceType");
			}
			
			var locator = ServiceLocator.Current;

			if (!locator.IsRegistered(serviceType)) {
				locator.Register(serviceType, implType);
			}
		}

		public static void AddService<TService>(Func<TService> factory) where TService : class
		{
			if (factory == null) {
				throw new ArgumentNullException("factory");
			}

			var locator = ServiceLocator.Current;
			
			if (!locator.IsRegistered<TService>()) {
				ServiceLocator.Current.Register<TService>(factory);
			}
		}

		public static void AddServiceHub(IServiceHub hub)
		{
			if (!_sServiceHubs.Contains(hub)) {
				_sServiceHubs.Add(hub);
			}
		}

		/// <summary>
		/// Calls RegisterServices on each hub that is not yet registered, so hubs added later are
		/// picked up by calling this again. The HashSet gives no ordering between hubs.
		/// </summary>
		public static void Register()
		{
			foreach (var hub in _sServiceHubs) {
				if (!hub.IsRegistered) {
					hub.RegisterServices();
				}
			}
		}

		public static void Shutdown()
		{
			foreach (var hub in _sServiceHubs) {
				hub.Dispose();
			}
			
			_sServiceHubs.Clear();
			WeakEventTable.Shutdown();
		}
	}
}
