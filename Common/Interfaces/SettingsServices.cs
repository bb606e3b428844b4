/*
 * Nine service interfaces through which the settings are read and written, one per area: reports,
 * authorization, the web server's Windows authentication switch, engine auto-update, general
 * settings, logging, policies, action alerts and the proxy. Lists come back as arrays of summaries
 * or whole objects, and a full report or policy is then fetched by its Guid. Setters and updaters
 * take whole objects, replacing what is stored rather than merging fields.
 */
using System;
using System.Collections.Generic;
using WebMon.Common.Data;

namespace WebMon.Common.Interfaces
{
    // The settings services that the host hands to its parts. Getters of settings that hold a
    // password leave it out; the password has a getter of its own.

    public interface IReportSettings
    {
        /// <summary>
        /// Gives summaries only; the full settings come from GetReportData with an entry's ID.
        /// </summary>
        IEnumerable<ReportEntry> GetReportEntries();
        ReportData GetReportData(Guid reportId);
        void RemoveReport(Guid reportId);
        /// <summary>
        /// generateNewId asks for a fresh ID rather than the report's own, which lets the same
        /// report be added twice without two entries sharing one ID.
        /// </summary>
        void AddReport(ReportData report, bool generateNewId);
        /// <summary>
        /// The report to replace is found by report.ReportId.
        /// </summary>
        void UpdateReport(ReportData report);
    }

    public interface IAuthorizationSettings
    {
        /// <summary>
        /// Rules are added and removed one at a time by Id; there is no update method, so changing
        /// a rule means removing it and adding it again.
        /// </summary>
        IEnumerable<AuthorizationRuleSettings> GetAuthorizationRulesSettings();
        bool GetAuthenticationState();
        void SetAuthenticationState(bool enabled);
        void RemoveAuthorizationRule(Guid id);
        void AddAuthorizationRule(AuthorizationRuleSettings rule);
    }

    public interface IWebServerManager
    {
        /// <summary>
        /// Sets the web server's own Windows authentication state, which is separate from the
        /// switch kept by IAuthorizationSettings.
        /// </summary>
        void UpdateWindowsAuthenticationState(bool enabled);
    }

    public interface IAutoUpdateSettings
    {
        /// <summary>
        /// Settings are kept per EngineType, one object for each engine.
        /// </summary>
        EngineAutoUpdateSettings GetAutoUpdateSettings(EngineType engine);
        void SetAutoUpdateSettings(EngineType engine, EngineAutoUpdateSettings settings);
    }

    public interface IGeneralSettings
    {
        DatabaseSettings GetDatabaseSettings();
        void SetDatabaseSettings(DatabaseSettings settings);
        string GetDatabasePassword();
        AlertingSettings GetAlertingSettings();
        void SetAlertingSettings(AlertingSettings settings);
        string GetAlertingServerPassword();
        /// <summary>
        /// Retention values are counted in days and the temporary whitelist in hours, as the
        /// parameter names give.
        /// </summary>
        int GetDataRetention();
        void SetDataRetention(int days);
        int GetDetailedDataRetention();
        void SetDetailedDataRetention(int days);
        string GetProxyArrayIpAddress();
        void SetProxyArrayIpAddress(string address);
        bool GetFileScanningCache();
        void SetFileScanningCache(bool enabled);
        string GetUserPagesLanguage();
        void SetUserPagesLanguage(string language);
        int GetTemporaryWhiteListHours();
        void SetTemporaryWhiteListHours(int hours);
        AnonimizationSettings GetAnonimizationSettings();
        void SetAnonimizationSettings(AnonimizationSettings settings);
        bool GetWebCategorizationState();
        void SetWebCategorizationState(bool enabled);
        bool GetSafeSearchState();
        void SetSafeSearchState(bool enabled);
        SearchTermsMonitoringSettings GetSearchTermsMonitoringSettings();
        void SetSearchTermsMonitoringSettings(SearchTermsMonitoringSettings settings);
        /// <summary>
        /// Read-only here: the application info, with its edition in VersionType, has no setter.
        /// </summary>
        ApplicationInfo GetApplicationInfo();
    }

    public interface ILoggingSettings
    {
        /// <summary>
        /// Logging is replaced whole, as one LoggingOptions with all its exclusion and full-URL
        /// lists.
        /// </summary>
        LoggingOptions GetLoggingSettings();
        void UpdateLoggingSettings(LoggingOptions options);
    }

    public interface IPolicySettings
    {
        /// <summary>
        /// Returns summaries of one kind of policy with ID, Order and IsDefault; a single policy is
        /// then fetched by ID through the getter for its kind.
        /// </summary>
        IEnumerable<PolicySettingsInformation> GetPolicies(PolicySettingType type);
        /// <summary>
        /// Removal goes by kind and ID through this one method, while getting and updating have one
        /// method per kind.
        /// </summary>
        void RemovePolicy(PolicySettingType type, Guid id);
        // An update whose policy ID is Guid.Empty adds the policy as new.
        WebFilteringPolicyData GetWebFilteringPolicy(Guid id);
        void UpdateWebFilteringPolicy(WebFilteringPolicyData policy);
        WebBrowsingPolicyData GetWebBrowsingPolicy(Guid id);
        void UpdateWebBrowsingPolicy(WebBrowsingPolicyData policy);
        IMControlPolicyData GetIMControlPolicy(Guid id);
        void UpdateIMControlPolicy(IMControlPolicyData policy);
        StreamingMediaPolicyData GetStreamingMediaPolicy(Guid id);
        void UpdateStreamingMediaPolicy(StreamingMediaPolicyData policy);
        SecurityPolicyData GetSecurityPolicy(Guid id);
        void UpdateSecurityPolicy(SecurityPolicyData policy);
        DownloadPolicyData GetDownloadPolicy(Guid id);
        void UpdateDownloadPolicy(DownloadPolicyData policy);
        RemoteFilteringPolicyData GetRemoteFilteringPolicy(Guid id);
        void UpdateRemoteFilteringPolicy(RemoteFilteringPolicyData policy);
        /// <summary>
        /// Antivirus state and options are kept per AntivirusEngine.
        /// </summary>
        bool GetAntivirusEngineState(AntivirusEngine engine);
        void SetAntivirusEngineState(AntivirusEngine engine, bool enabled);
        AntivirusScanningEngineOptions GetAntivirusEngineOptions(AntivirusEngine engine);
        void SetAntivirusEngineOptions(AntivirusEngine engine, AntivirusScanningEngineOptions options);
        /// <summary>
        /// Antiphishing and ThreatTrack each have their own on/off state and their own
        /// NotificationData, set apart from each other.
        /// </summary>
        bool GetAntiphishingState();
        void SetAntiphishingState(bool enabled);
        NotificationData GetAntiphishingNotificationData();
        void SetAntiphishingNotificationData(NotificationData data);
        bool GetThreatTrackState();
        void SetThreatTrackState(bool enabled);
        NotificationData GetThreatTrackNotificationData();
        void SetThreatTrackNotificationData(NotificationData data);
        /// <summary>
        /// Blacklist and whitelist are single objects, read and replaced whole, not listed by ID
        /// like the policies above.
        /// </summary>
        BlacklistPolicyData GetBlacklistPolicy();
        void UpdateBlacklistPolicy(BlacklistPolicyData policy);
        WhitelistPolicyData GetWhitelistPolicy();
        void UpdateWhitelistPolicy(WhitelistPolicyData policy);
    }

    public interface IActionAlertsSettings
    {
        /// <summary>
        /// Alerts are matched by Id; there is no separate add method, only remove and update.
        /// </summary>
        IEnumerable<ActionAlertSettings> GetActionAlertsSettings();
        void RemoveActionAlert(Guid id);
        void UpdateActionAlert(ActionAlertSettings alert);
    }

    public interface IProxySettings
    {
        ProxySettings GetProxySettings();
        void SetProxySettings(ProxySettings settings);
        string GetChainedProxyPassword();
        ProxyHttpsSettings GetProxyHttpsSettings();
        void SetProxyHttpsSettings(ProxyHttpsSettings settings);
        /// <summary>
        /// Gives the kept certificate of the chosen SslCertificateType as raw bytes.
        /// </summary>
        byte[] ExportCACertificate(SslCertificateType type);
        void ClearCACertificate();
        ProxyCacheSettings GetProxyCacheSettings();
        void SetProxyCacheSettings(ProxyCacheSettings settings);
    }
}
