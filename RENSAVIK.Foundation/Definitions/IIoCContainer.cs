using System;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Minimal container contract: resolve by generic or runtime type, and register singletons or
    /// ready-made instances.
    /// </summary>
    public interface IIoCContainer
    {
        T Resolve<T>();

        object Resolve(Type type);

        void RegisterAsSingleton<TInterface, TImplementor>() where TImplementor : TInterface;        

        void RegisterInstance(Type type, object instance);
    }
}
