namespace RENSAVIK.UI.Starter.Services
{
    using System;

    using RENSAVIK.Foundation.Definitions;

    using Unity;
    using Unity.Lifetime;

    /// <summary>
    /// Represents the application's inversion of control container; hands the calls on to Unity.
    /// </summary>
    public class IoCContainer : IIoCContainer
    {
        /// <summary>
        /// The single instance of the container.
        /// </summary>
        private static readonly IoCContainer _instance = new IoCContainer();

        /// <summary>
        /// The Unity container that does the work.
        /// </summary>
        private readonly IUnityContainer _container = new UnityContainer();

        /// <summary>
        /// Gets the single instance of the container.
        /// </summary>
        public static IoCContainer Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Resolves the registered implementation of the type.
        /// </summary>
        /// <typeparam name="T">The requested type.</typeparam>
        /// <returns>The instance.</returns>
        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Resolves the registered implementation of the type.
        /// </summary>
        /// <param name="type">The requested type.</param>
        /// <returns>The instance.</returns>
        public object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        /// <summary>
        /// Registers the implementor of the interface, created once on the first request.
        /// </summary>
        /// <typeparam name="TInterface">The interface.</typeparam>
        /// <typeparam name="TImplementor">The implementor.</typeparam>
        public void RegisterAsSingleton<TInterface, TImplementor>() where TImplementor : TInterface
        {
            _container.RegisterType<TInterface, TImplementor>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Registers the instance as the implementation of the type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="instance">The instance.</param>
        public void RegisterInstance(Type type, object instance)
        {
            _container.RegisterInstance(type, null, instance, new ContainerControlledLifetimeManager());
        }
    }
}
