using System;
using System.Collections.Generic;
using RENSAVIK.Foundation;
using RENSAVIK.Foundation.ComponentSettings;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.AS
{
    /// <summary>
    ///   Provides access to whois providers.
    /// </summary>
    public class WhoisProviderFactory : IWhoisProviderFactory
    {
        /// <summary>
        ///   Creates IWhoisProvider instance.
        /// </summary>
        /// <param name = "settings">Settings.</param>
        /// <returns>Instance of IWhoisProvider interface.</returns>
        public IWhoisProvider CreateWhoisProvider(ASResolverSettings settings)
        {
            var whoisProviderType = settings.SourceType;
            lock (_providers)
            {
                if (!_providers.ContainsKey(whoisProviderType))
                {
                    _providers.Add(whoisProviderType, CreateWhoisProvider(whoisProviderType));
                }

                return _providers[whoisProviderType];
            }
        }

        #region Implementation

        private BaseWhoisProvider CreateWhoisProvider(WhoisSource sourceType)
        {
            BaseWhoisProvider result;
            switch (sourceType)
            {
                case WhoisSource.PrefixWhois:
                    result = new PrefixWhoisProvider();
                    break;
                case WhoisSource.RIPENCC:
                    result = new RipeNccWhoisProvider();
                    break;
                case WhoisSource.TeamCymru:
                    result = new CymruWhoisProvider();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("sourceType");
            }

            return result;
        }

        #endregion

        #region Fields

        /// <summary>
        ///   Providers.
        /// </summary>
        private static readonly Dictionary<WhoisSource, BaseWhoisProvider> _providers = new Dictionary<WhoisSource, BaseWhoisProvider>();

        #endregion
    }
}
