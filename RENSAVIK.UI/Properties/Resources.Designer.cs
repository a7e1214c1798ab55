namespace RENSAVIK.UI.Properties
{
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RENSAVIK.UI.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutViewVersionFormat {
            get {
                return ResourceManager.GetString("AboutViewVersionFormat", resourceCulture);
            }
        }
        
        public static string ColorLevelPickerUpdateValidationTooltipText {
            get {
                return ResourceManager.GetString("ColorLevelPickerUpdateValidationTooltipText", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperASNameHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperASNameHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperASNumberHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperASNumberHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperAverageHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperAverageHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperBestHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperBestHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperHopHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperHopHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperHostIPHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperHostIPHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperHostNameHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperHostNameHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperLastHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperLastHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperLossPercentHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperLossPercentHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperLostHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperLostHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperReceiptPercentHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperReceiptPercentHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperReceivedHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperReceivedHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperSentHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperSentHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperStdDevHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperStdDevHeader", resourceCulture);
            }
        }
        
        public static string ColumnIDHelperWorstHeader {
            get {
                return ResourceManager.GetString("ColumnIDHelperWorstHeader", resourceCulture);
            }
        }
        
        public static string MainView_WinPcapMissinhMessage {
            get {
                return ResourceManager.GetString("MainView_WinPcapMissinhMessage", resourceCulture);
            }
        }
        
        public static string MainViewModelAddNewTraceCannotRunMoreThanFormat {
            get {
                return ResourceManager.GetString("MainViewModelAddNewTraceCannotRunMoreThanFormat", resourceCulture);
            }
        }
        
        public static string MainViewModelAddTraceCommandText {
            get {
                return ResourceManager.GetString("MainViewModelAddTraceCommandText", resourceCulture);
            }
        }
        
        public static string MainViewModelExitApplicationCommandText {
            get {
                return ResourceManager.GetString("MainViewModelExitApplicationCommandText", resourceCulture);
            }
        }
        
        public static string MainViewModelRestoreFromTrayCommandText {
            get {
                return ResourceManager.GetString("MainViewModelRestoreFromTrayCommandText", resourceCulture);
            }
        }
        
        public static string MainViewModelShowAboutCommandText {
            get {
                return ResourceManager.GetString("MainViewModelShowAboutCommandText", resourceCulture);
            }
        }
        
        public static string MainViewModelShowHelpCommandText {
            get {
                return ResourceManager.GetString("MainViewModelShowHelpCommandText", resourceCulture);
            }
        }
        
        public static string MainViewModelShowTopologyMapCommandText {
            get {
                return ResourceManager.GetString("MainViewModelShowTopologyMapCommandText", resourceCulture);
            }
        }
        
        public static string MainViewModelViewLoadedCommandExecuteBallonText {
            get {
                return ResourceManager.GetString("MainViewModelViewLoadedCommandExecuteBallonText", resourceCulture);
            }
        }
        
        public static string MainViewShowBalloonTooltipFormat {
            get {
                return ResourceManager.GetString("MainViewShowBalloonTooltipFormat", resourceCulture);
            }
        }
        
        public static string RouteStatsView_WinPcapMissingMessage {
            get {
                return ResourceManager.GetString("RouteStatsView_WinPcapMissingMessage", resourceCulture);
            }
        }
        
        public static string RouteStatsViewAdvancedHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewAdvancedHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewChartLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewChartLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewDestAuto {
            get {
                return ResourceManager.GetString("RouteStatsViewDestAuto", resourceCulture);
            }
        }
        
        public static string RouteStatsViewDestinationPortLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewDestinationPortLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewFINLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewFINLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewGridLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewGridLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewHostLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewHostLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewICMPText {
            get {
                return ResourceManager.GetString("RouteStatsViewICMPText", resourceCulture);
            }
        }
        
        public static string RouteStatsViewIndicatorLossThresholds {
            get {
                return ResourceManager.GetString("RouteStatsViewIndicatorLossThresholds", resourceCulture);
            }
        }
        
        public static string RouteStatsViewLatencyThresholdsHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewLatencyThresholdsHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewLogsHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewLogsHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewMaxTTLLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewMaxTTLLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModeGetTargetInformationError {
            get {
                return ResourceManager.GetString("RouteStatsViewModeGetTargetInformationError", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelErrorMessage {
            get {
                return ResourceManager.GetString("RouteStatsViewModelErrorMessage", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelGetTargetInformationDnsLookup {
            get {
                return ResourceManager.GetString("RouteStatsViewModelGetTargetInformationDnsLookup", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelGetTargetInformationError {
            get {
                return ResourceManager.GetString("RouteStatsViewModelGetTargetInformationError", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelGetTargetInformationGeoCodeFormat {
            get {
                return ResourceManager.GetString("RouteStatsViewModelGetTargetInformationGeoCodeFormat", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelGetTargetInformationNoInfo {
            get {
                return ResourceManager.GetString("RouteStatsViewModelGetTargetInformationNoInfo", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelGetTargetInformationWhoisFormat {
            get {
                return ResourceManager.GetString("RouteStatsViewModelGetTargetInformationWhoisFormat", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelInvalidHostNameString {
            get {
                return ResourceManager.GetString("RouteStatsViewModelInvalidHostNameString", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelNewTraceTitle {
            get {
                return ResourceManager.GetString("RouteStatsViewModelNewTraceTitle", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelPacketSizeParseError {
            get {
                return ResourceManager.GetString("RouteStatsViewModelPacketSizeParseError", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelPacketSizeRange {
            get {
                return ResourceManager.GetString("RouteStatsViewModelPacketSizeRange", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelParseXmlCoordinatesLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewModelParseXmlCoordinatesLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelParseXmlGeoCodeSource {
            get {
                return ResourceManager.GetString("RouteStatsViewModelParseXmlGeoCodeSource", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelParseXmlNoInfo {
            get {
                return ResourceManager.GetString("RouteStatsViewModelParseXmlNoInfo", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelPingsPerTtlIncorrect {
            get {
                return ResourceManager.GetString("RouteStatsViewModelPingsPerTtlIncorrect", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelPingsPerTtlRange {
            get {
                return ResourceManager.GetString("RouteStatsViewModelPingsPerTtlRange", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelPortParseError {
            get {
                return ResourceManager.GetString("RouteStatsViewModelPortParseError", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelPortRange {
            get {
                return ResourceManager.GetString("RouteStatsViewModelPortRange", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelTimeoutIncorrect {
            get {
                return ResourceManager.GetString("RouteStatsViewModelTimeoutIncorrect", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelTraceCountParseError {
            get {
                return ResourceManager.GetString("RouteStatsViewModelTraceCountParseError", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelTraceCountRange {
            get {
                return ResourceManager.GetString("RouteStatsViewModelTraceCountRange", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelTraceTimeIncorrectTimeValue {
            get {
                return ResourceManager.GetString("RouteStatsViewModelTraceTimeIncorrectTimeValue", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelTTLParseError {
            get {
                return ResourceManager.GetString("RouteStatsViewModelTTLParseError", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelTTLRange {
            get {
                return ResourceManager.GetString("RouteStatsViewModelTTLRange", resourceCulture);
            }
        }
        
        public static string RouteStatsViewModelWrongTimeoutRange {
            get {
                return ResourceManager.GetString("RouteStatsViewModelWrongTimeoutRange", resourceCulture);
            }
        }
        
        public static string RouteStatsViewNetworkHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewNetworkHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewPacketLengthLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewPacketLengthLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewPingsPerTtlLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewPingsPerTtlLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewPrefixWhoisLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewPrefixWhoisLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewProtocolHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewProtocolHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewResultsHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewResultsHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewRIPENCCLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewRIPENCCLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewSettingsHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewSettingsHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewSourceAutoLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewSourceAutoLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewSourcePortLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewSourcePortLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewSYNLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewSYNLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewTCPText {
            get {
                return ResourceManager.GetString("RouteStatsViewTCPText", resourceCulture);
            }
        }
        
        public static string RouteStatsViewTCPTraceTypeLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewTCPTraceTypeLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewTeamCymruLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewTeamCymruLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewTimeoutLabel {
            get {
                return ResourceManager.GetString("RouteStatsViewTimeoutLabel", resourceCulture);
            }
        }
        
        public static string RouteStatsViewTopologyHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewTopologyHeader", resourceCulture);
            }
        }
        
        public static string RouteStatsViewUDPText {
            get {
                return ResourceManager.GetString("RouteStatsViewUDPText", resourceCulture);
            }
        }
        
        public static string RouteStatsViewWhoisSourceHeader {
            get {
                return ResourceManager.GetString("RouteStatsViewWhoisSourceHeader", resourceCulture);
            }
        }
        
        public static string SessionTypeContinuous {
            get {
                return ResourceManager.GetString("SessionTypeContinuous", resourceCulture);
            }
        }
        
        public static string SessionTypeOneTime {
            get {
                return ResourceManager.GetString("SessionTypeOneTime", resourceCulture);
            }
        }
        
        public static string SessionTypeTimed {
            get {
                return ResourceManager.GetString("SessionTypeTimed", resourceCulture);
            }
        }
        
        public static string UISpecialNodeInfoDestinationUnreachableText {
            get {
                return ResourceManager.GetString("UISpecialNodeInfoDestinationUnreachableText", resourceCulture);
            }
        }
        
        public static string RENSAVIKToolShowTopologyMapTitle {
            get {
                return ResourceManager.GetString("RENSAVIKToolShowTopologyMapTitle", resourceCulture);
            }
        }
        
        public static string RENSAVIKToolShowRENSAVIKSettingsDialogAboutTitle {
            get {
                return ResourceManager.GetString("RENSAVIKToolShowRENSAVIKSettingsDialogAboutTitle", resourceCulture);
            }
        }
    }
}
