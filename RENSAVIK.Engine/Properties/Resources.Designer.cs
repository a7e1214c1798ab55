namespace RENSAVIK.Engine.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RENSAVIK.Engine.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ICMP echo request sent, TTL {0}.
        /// </summary>
        internal static string IcmpPingerDoPingSentFormat {
            get {
                return ResourceManager.GetString("IcmpPingerDoPingSentFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Probe sent, TTL {0}, source port {1}, destination port {2}, interface {3}.
        /// </summary>
        internal static string TcpOrUdpPingerDoPingSentFormat {
            get {
                return ResourceManager.GetString("TcpOrUdpPingerDoPingSentFormat", resourceCulture);
            }
        }
    }
}
