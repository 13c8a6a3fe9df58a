/*
 * Common base type for services: an injectable object that implements IService.
 */
using Beltelio;
using Beltelio.Practices.ServiceLocation;

namespace Solnelix.Net.Services
{
    internal abstract class ServiceBase
        : InjectableObject, IService
    {
    }
}
