using System.Net;
using RENSAVIK.Foundation.ComponentSettings;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.AS
{
    /// <summary>
    ///   Resolves AS information through the whois source saved in the settings.
    /// </summary>
    public class ASResolver : IASResolver
    {
        private readonly IConfigurationManager _configurationManager;
        private readonly IWhoisProviderFactory _whoisProviderFactory;

        public ASResolver(IConfigurationManager configurationManager, IWhoisProviderFactory whoisProviderFactory)
        {
            _configurationManager = configurationManager;
            _whoisProviderFactory = whoisProviderFactory;
        }

        /// <summary>
        ///   Asks the whois provider of the saved source; a hop without an address has no AS information.
        /// </summary>
        public ASInformation ResolveASInfo(IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                return ASInformation.Empty;
            }

            var settings = _configurationManager.GetConfiguration<ASResolverSettings>();
            return _whoisProviderFactory.CreateWhoisProvider(settings).ResolveASInfo(ipAddress);
        }
    }
}
