using RENSAVIK.Foundation.ComponentSettings;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Фабрика по созданию <see cref="IWhoisProvider"/>
    /// </summary>
    public interface IWhoisProviderFactory
    {
        /// <summary>
        /// Создать экземпляр <see cref="IWhoisProvider"/>
        /// </summary>
        /// <param name="settings">Настройки провайдера whois</param>
        /// <returns>Экземпляр <see cref="IWhoisProvider"/></returns>
        IWhoisProvider CreateWhoisProvider(ASResolverSettings settings);
    }
}
