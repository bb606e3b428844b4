// Stand-in for the WebMon host program's nine settings services, which the host hands to the
// SettingsImporter part. It is not the host: it keeps every setting in memory, as the services'
// callers describe them, and loads them from and saves them to one state file.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using WebMon.Common;
using WebMon.Common.Data;
using WebMon.Common.Interfaces;

namespace WebMon.HostStub
{
    /// <summary>
    /// In-memory stand-in for the host's settings services, exported to MEF under each of them.
    /// </summary>
    [Export(typeof(IReportSettings)), Export(typeof(IAuthorizationSettings)), Export(typeof(IWebServerManager))]
    [Export(typeof(IAutoUpdateSettings)), Export(typeof(IGeneralSettings)), Export(typeof(ILoggingSettings))]
    [Export(typeof(IPolicySettings)), Export(typeof(IActionAlertsSettings)), Export(typeof(IProxySettings))]
    public class HostSettingsStore : IReportSettings, IAuthorizationSettings, IWebServerManager, IAutoUpdateSettings,
        IGeneralSettings, ILoggingSettings, IPolicySettings, IActionAlertsSettings, IProxySettings
    {
        // The policy lists hold every kind of policy under their base class.
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(HostSettingsStore),
            typeof(BasePolicyData).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BasePolicyData))));

        #region State
        public ApplicationInfo ApplicationInfo { get; set; } = new ApplicationInfo();
        public List<ReportData> Reports { get; set; } = new List<ReportData>();
        public bool AuthenticationState { get; set; }
        public bool WindowsAuthenticationState { get; set; }
        public List<AuthorizationRuleSettings> AuthorizationRules { get; set; } = new List<AuthorizationRuleSettings>();
        public Dictionary<EngineType, EngineAutoUpdateSettings> AutoUpdate { get; set; } = new Dictionary<EngineType, EngineAutoUpdateSettings>();
        public DatabaseSettings Database { get; set; } = new DatabaseSettings();
        public AlertingSettings Alerting { get; set; } = new AlertingSettings();
        public LoggingOptions Logging { get; set; }
        public int DataRetention { get; set; }
        public int DetailedDataRetention { get; set; }
        public string ProxyArrayIpAddress { get; set; }
        public bool FileScanningCache { get; set; }
        public string UserPagesLanguage { get; set; }
        public int TemporaryWhiteListHours { get; set; }
        public AnonimizationSettings Anonimization { get; set; }
        public bool WebCategorizationState { get; set; }
        public bool SafeSearchState { get; set; }
        public SearchTermsMonitoringSettings SearchTermsMonitoring { get; set; }
        public Dictionary<PolicySettingType, List<BasePolicyData>> Policies { get; set; } = new Dictionary<PolicySettingType, List<BasePolicyData>>();
        public Dictionary<AntivirusEngine, bool> AntivirusEngineStates { get; set; } = new Dictionary<AntivirusEngine, bool>();
        public Dictionary<AntivirusEngine, AntivirusScanningEngineOptions> AntivirusEngineOptions { get; set; } = new Dictionary<AntivirusEngine, AntivirusScanningEngineOptions>();
        public bool AntiphishingState { get; set; }
        public NotificationData AntiphishingNotification { get; set; }
        public bool ThreatTrackState { get; set; }
        public NotificationData ThreatTrackNotification { get; set; }
        public BlacklistPolicyData Blacklist { get; set; }
        public WhitelistPolicyData Whitelist { get; set; }
        public List<ActionAlertSettings> ActionAlerts { get; set; } = new List<ActionAlertSettings>();
        public ProxySettings Proxy { get; set; } = new ProxySettings { ChainedProxyData = new ChainedProxyData() };
        public ProxyHttpsSettings ProxyHttps { get; set; } = new ProxyHttpsSettings { CACertificate = new CACertificate() };
        public ProxyCacheSettings ProxyCache { get; set; }
        #endregion

        #region State file
        /// <summary>
        /// Loads the store from a state file; a file that does not exist gives an empty store.
        /// </summary>
        public static HostSettingsStore Load(string path)
        {
            if (!File.Exists(path))
                return new HostSettingsStore();
            using (var file = File.OpenRead(path))
                return (HostSettingsStore)serializer.ReadObject(file);
        }
        public void Save(string path)
        {
            using (var writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
                serializer.WriteObject(writer, this);
        }
        // Copies settings, then changes the copy, so that what a getter leaves out (a password,
        // the raw certificate) and what a setter keeps never changes the caller's or stored object.
        static T Copy<T>(T value, Action<T> change = null)
        {
            var copier = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                copier.WriteObject(ms, value);
                ms.Position = 0;
                var copy = (T)copier.ReadObject(ms);
                change?.Invoke(copy);
                return copy;
            }
        }
        #endregion

        #region IReportSettings
        public IEnumerable<ReportEntry> GetReportEntries()
        {
            return Reports.Select(r => new ReportEntry { reportId = r.ReportId, IsCloned = r.IsCloned }).ToArray();
        }
        public ReportData GetReportData(Guid reportId) { return Reports.Single(r => r.ReportId == reportId); }
        public void RemoveReport(Guid reportId) { Reports.RemoveAll(r => r.ReportId == reportId); }
        public void AddReport(ReportData report, bool generateNewId)
        {
            if (generateNewId)
                report.ReportId = Guid.NewGuid();
            Reports.Add(report);
        }
        public void UpdateReport(ReportData report) { Reports[Reports.FindIndex(r => r.ReportId == report.ReportId)] = report; }
        #endregion

        #region IAuthorizationSettings, IWebServerManager, IAutoUpdateSettings, ILoggingSettings
        public IEnumerable<AuthorizationRuleSettings> GetAuthorizationRulesSettings() { return AuthorizationRules.ToArray(); }
        public bool GetAuthenticationState() { return AuthenticationState; }
        public void SetAuthenticationState(bool enabled) { AuthenticationState = enabled; }
        public void RemoveAuthorizationRule(Guid id) { AuthorizationRules.RemoveAll(r => r.Id == id); }
        public void AddAuthorizationRule(AuthorizationRuleSettings rule) { AuthorizationRules.Add(rule); }
        public void UpdateWindowsAuthenticationState(bool enabled) { WindowsAuthenticationState = enabled; }
        public EngineAutoUpdateSettings GetAutoUpdateSettings(EngineType engine) { return AutoUpdate.GetValueOrDefault(engine); }
        public void SetAutoUpdateSettings(EngineType engine, EngineAutoUpdateSettings settings) { AutoUpdate[engine] = settings; }
        public LoggingOptions GetLoggingSettings() { return Logging; }
        public void UpdateLoggingSettings(LoggingOptions options) { Logging = options; }
        #endregion

        #region IGeneralSettings
        public DatabaseSettings GetDatabaseSettings() { return Copy(Database, s => s.Password = null); }
        public void SetDatabaseSettings(DatabaseSettings settings) { Database = settings; }
        public string GetDatabasePassword() { return Database.Password; }
        public AlertingSettings GetAlertingSettings() { return Copy(Alerting, s => s.Password = null); }
        public void SetAlertingSettings(AlertingSettings settings) { Alerting = settings; }
        public string GetAlertingServerPassword() { return Alerting.Password; }
        public int GetDataRetention() { return DataRetention; }
        public void SetDataRetention(int days) { DataRetention = days; }
        public int GetDetailedDataRetention() { return DetailedDataRetention; }
        public void SetDetailedDataRetention(int days) { DetailedDataRetention = days; }
        public string GetProxyArrayIpAddress() { return ProxyArrayIpAddress; }
        public void SetProxyArrayIpAddress(string address) { ProxyArrayIpAddress = address; }
        public bool GetFileScanningCache() { return FileScanningCache; }
        public void SetFileScanningCache(bool enabled) { FileScanningCache = enabled; }
        public string GetUserPagesLanguage() { return UserPagesLanguage; }
        public void SetUserPagesLanguage(string language) { UserPagesLanguage = language; }
        public int GetTemporaryWhiteListHours() { return TemporaryWhiteListHours; }
        public void SetTemporaryWhiteListHours(int hours) { TemporaryWhiteListHours = hours; }
        public AnonimizationSettings GetAnonimizationSettings() { return Anonimization; }
        public void SetAnonimizationSettings(AnonimizationSettings settings) { Anonimization = settings; }
        public bool GetWebCategorizationState() { return WebCategorizationState; }
        public void SetWebCategorizationState(bool enabled) { WebCategorizationState = enabled; }
        public bool GetSafeSearchState() { return SafeSearchState; }
        public void SetSafeSearchState(bool enabled) { SafeSearchState = enabled; }
        public SearchTermsMonitoringSettings GetSearchTermsMonitoringSettings() { return SearchTermsMonitoring; }
        public void SetSearchTermsMonitoringSettings(SearchTermsMonitoringSettings settings) { SearchTermsMonitoring = settings; }
        public ApplicationInfo GetApplicationInfo() { return ApplicationInfo; }
        #endregion

        #region IPolicySettings
        List<BasePolicyData> PolicyList(PolicySettingType type)
        {
            List<BasePolicyData> list;
            if (!Policies.TryGetValue(type, out list))
                Policies[type] = list = new List<BasePolicyData>();
            return list;
        }
        /// <summary>
        /// Lists the policies of a kind; a policy's Order is its place in the list.
        /// </summary>
        public IEnumerable<PolicySettingsInformation> GetPolicies(PolicySettingType type)
        {
            return PolicyList(type).Select((p, i) => new PolicySettingsInformation { ID = p.ID, Order = i, IsDefault = p.IsDefault }).ToArray();
        }
        public void RemovePolicy(PolicySettingType type, Guid id) { PolicyList(type).RemoveAll(p => p.ID == id); }
        T GetPolicy<T>(PolicySettingType type, Guid id) where T : BasePolicyData { return (T)PolicyList(type).Single(p => p.ID == id); }
        // A policy whose ID is Guid.Empty is added as new, with a fresh ID, at the end of the
        // order; any other replaces the stored policy with its ID.
        void UpdatePolicy(PolicySettingType type, BasePolicyData policy)
        {
            var list = PolicyList(type);
            if (policy.ID == Guid.Empty)
            {
                policy.ID = Guid.NewGuid();
                list.Add(policy);
            }
            else
                list[list.FindIndex(p => p.ID == policy.ID)] = policy;
        }
        public WebFilteringPolicyData GetWebFilteringPolicy(Guid id) { return GetPolicy<WebFilteringPolicyData>(PolicySettingType.WebFiltering, id); }
        public void UpdateWebFilteringPolicy(WebFilteringPolicyData policy) { UpdatePolicy(PolicySettingType.WebFiltering, policy); }
        public WebBrowsingPolicyData GetWebBrowsingPolicy(Guid id) { return GetPolicy<WebBrowsingPolicyData>(PolicySettingType.WebBrowsing, id); }
        public void UpdateWebBrowsingPolicy(WebBrowsingPolicyData policy) { UpdatePolicy(PolicySettingType.WebBrowsing, policy); }
        public IMControlPolicyData GetIMControlPolicy(Guid id) { return GetPolicy<IMControlPolicyData>(PolicySettingType.IMControl, id); }
        public void UpdateIMControlPolicy(IMControlPolicyData policy) { UpdatePolicy(PolicySettingType.IMControl, policy); }
        public StreamingMediaPolicyData GetStreamingMediaPolicy(Guid id) { return GetPolicy<StreamingMediaPolicyData>(PolicySettingType.StreamingMedia, id); }
        public void UpdateStreamingMediaPolicy(StreamingMediaPolicyData policy) { UpdatePolicy(PolicySettingType.StreamingMedia, policy); }
        public SecurityPolicyData GetSecurityPolicy(Guid id) { return GetPolicy<SecurityPolicyData>(PolicySettingType.Security, id); }
        public void UpdateSecurityPolicy(SecurityPolicyData policy) { UpdatePolicy(PolicySettingType.Security, policy); }
        public DownloadPolicyData GetDownloadPolicy(Guid id) { return GetPolicy<DownloadPolicyData>(PolicySettingType.FileDownloads, id); }
        public void UpdateDownloadPolicy(DownloadPolicyData policy) { UpdatePolicy(PolicySettingType.FileDownloads, policy); }
        public RemoteFilteringPolicyData GetRemoteFilteringPolicy(Guid id) { return GetPolicy<RemoteFilteringPolicyData>(PolicySettingType.RemoteFiltering, id); }
        public void UpdateRemoteFilteringPolicy(RemoteFilteringPolicyData policy) { UpdatePolicy(PolicySettingType.RemoteFiltering, policy); }
        public bool GetAntivirusEngineState(AntivirusEngine engine) { return AntivirusEngineStates.GetValueOrDefault(engine); }
        public void SetAntivirusEngineState(AntivirusEngine engine, bool enabled) { AntivirusEngineStates[engine] = enabled; }
        public AntivirusScanningEngineOptions GetAntivirusEngineOptions(AntivirusEngine engine) { return AntivirusEngineOptions.GetValueOrDefault(engine); }
        public void SetAntivirusEngineOptions(AntivirusEngine engine, AntivirusScanningEngineOptions options) { AntivirusEngineOptions[engine] = options; }
        public bool GetAntiphishingState() { return AntiphishingState; }
        public void SetAntiphishingState(bool enabled) { AntiphishingState = enabled; }
        public NotificationData GetAntiphishingNotificationData() { return AntiphishingNotification; }
        public void SetAntiphishingNotificationData(NotificationData data) { AntiphishingNotification = data; }
        public bool GetThreatTrackState() { return ThreatTrackState; }
        public void SetThreatTrackState(bool enabled) { ThreatTrackState = enabled; }
        public NotificationData GetThreatTrackNotificationData() { return ThreatTrackNotification; }
        public void SetThreatTrackNotificationData(NotificationData data) { ThreatTrackNotification = data; }
        public BlacklistPolicyData GetBlacklistPolicy() { return Blacklist; }
        public void UpdateBlacklistPolicy(BlacklistPolicyData policy) { Blacklist = policy; }
        public WhitelistPolicyData GetWhitelistPolicy() { return Whitelist; }
        public void UpdateWhitelistPolicy(WhitelistPolicyData policy) { Whitelist = policy; }
        #endregion

        #region IActionAlertsSettings
        public IEnumerable<ActionAlertSettings> GetActionAlertsSettings() { return ActionAlerts.ToArray(); }
        public void RemoveActionAlert(Guid id) { ActionAlerts.RemoveAll(a => a.Id == id); }
        public void UpdateActionAlert(ActionAlertSettings alert)
        {
            var index = ActionAlerts.FindIndex(a => a.Id == alert.Id);
            if (index < 0)
                ActionAlerts.Add(alert);
            else
                ActionAlerts[index] = alert;
        }
        #endregion

        #region IProxySettings
        public ProxySettings GetProxySettings() { return Copy(Proxy, s => s.ChainedProxyData.Password = null); }
        public void SetProxySettings(ProxySettings settings) { Proxy = settings; }
        public string GetChainedProxyPassword() { return Proxy.ChainedProxyData.Password; }
        /// <summary>
        /// Gets the HTTPS settings with the CA certificate's issuer name but not its raw bytes.
        /// </summary>
        public ProxyHttpsSettings GetProxyHttpsSettings() { return Copy(ProxyHttps, s => s.CACertificate.RawCACertificate = null); }
        /// <summary>
        /// Stores the HTTPS settings; their CA certificate replaces the stored one only when it
        /// holds raw bytes.
        /// </summary>
        public void SetProxyHttpsSettings(ProxyHttpsSettings settings)
        {
            var certificate = ProxyHttps.CACertificate;
            ProxyHttps = Copy(settings);
            if (settings.CACertificate.RawCACertificate == null)
                ProxyHttps.CACertificate = certificate;
        }
        public byte[] ExportCACertificate(SslCertificateType type) { return ProxyHttps.CACertificate.RawCACertificate; }
        public void ClearCACertificate() { ProxyHttps.CACertificate = new CACertificate(); }
        public ProxyCacheSettings GetProxyCacheSettings() { return ProxyCache; }
        public void SetProxyCacheSettings(ProxyCacheSettings settings) { ProxyCache = settings; }
        #endregion
    }
}
