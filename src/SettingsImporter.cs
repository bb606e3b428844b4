/*
 * Exports settings into one SettingsContainer and applies such a container back; MEF supplies the
 * settings services and shares one instance as ISettingsImporter. ExportSettings has each Export*
 * helper read one area into the container, stamps it with the highest SettingsVersion, serializes
 * it with DataContractSerializer and compresses the bytes. ImportSettings reverses this: it
 * decompresses, deserializes and runs the version updaters, then has each Import* helper write an
 * area back when its SettingsImporterOptions flag is set. Policy lists pass through UpdatePolicies
 * first, and proxy sections are handled only on the WebMonSecurityGateway version type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using WebMon.Common;
using WebMon.Common.Data;
using WebMon.Common.Interfaces;
using WebMon.Common.Utils;
using WebMon.SettingsImporter.Updaters;

namespace WebMon.SettingsImporter
{
    /// <summary>
    /// Imports settings from file
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ISettingsImporter))]
    public class SettingsImporter : ISettingsImporter
    {
        #region Imports
        /// <summary>
        /// Gets or sets report settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IReportSettings ReportSettings { get; set; }
        /// <summary>
        /// Gets or sets authorization settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IAuthorizationSettings AuthorizationSettings { get; set; }
        /// <summary>
        /// Gets or sets web server manager
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IWebServerManager WebServerManager { get; set; }
        /// <summary>
        /// Gets or sets auto-update settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IAutoUpdateSettings AutoUpdateSettings { get; set; }
        /// <summary>
        /// Gets or sets general settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IGeneralSettings GeneralSettings { get; set; }
        /// <summary>
        /// Gets or sets logging settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public ILoggingSettings LoggingSettings { get; set; }
        /// <summary>
        /// Gets or sets policy settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IPolicySettings PolicySettings { get; set; }
        /// <summary>
        /// Gets or sets alert settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IActionAlertsSettings AlertSettings { get; set; }
        /// <summary>
        /// Gets or sets proxy settings
        /// </summary>
        /// <value>Imported property from MEF container</value>
        [Import]
        public IProxySettings ProxySettings { get; set; }
        #endregion

        #region ISettingsImporter Members
        /// <summary>
        /// Exports settings
        /// </summary>
        /// <returns>Exported file</returns>
        public byte[] ExportSettings()
        {
            // The version stamp is the highest SettingsVersion value, so
            // GetUpdatersForSettingsVersion must have a case for that value or importing this same
            // file throws.
            var container = new SettingsContainer();
            // Set an actual SettingsContainer version
            container.SettingsVersion = Enum.GetValues(typeof(SettingsVersion)).Cast<SettingsVersion>().Max();

            // Each Export* step fills its own container properties and none reads another's, so
            // the steps do not depend on one another's order.
            ExportReportSettings(container);
            ExportGeneralSettings(container);
            ExportInternetPoliciesSettings(container);
            ExportSecurityPoliciesSettings(container);
            ExportDownloadPoliciesSettings(container);
            ExportAlwaysBlockedAllowedSettings(container);
            ExportRemoteFilteringPoliciesSettings(container);
            ExportAlertSettings(container);
            ExportProxySettings(container);

            // The container is written by DataContractSerializer and then packed with the Compress
            // extension; ImportSettings undoes both in reverse order.
            return SerializeSettingsContainer(container).Compress();
        }
        /// <summary>
        /// Imports settings from file
        /// </summary>
        /// <param name="settings">File content</param>
        /// <param name="options">Defines, what to import from file</param>
        public void ImportSettings(byte[] settings, SettingsImporterOptions options)
        {
            // An exception from decompressing or deserializing leaves every setting unchanged,
            // since nothing is written before the Import* steps below.
            var container = DeserializeSettingsContainer(settings.Decompress());
            // Updaters change the container in place and run before any Import* step, so the
            // import code only sees the current layout; an unhandled version throws and nothing is
            // imported.
            GetUpdatersForSettingsVersion(container.SettingsVersion).ForEach(u => u.UpdateSettings(container));

            // Each Import* step checks its own option flags, so an unset flag skips that part; if
            // a step throws, the steps before it stay applied.
            ImportReportSettings(container, options);
            ImportGeneralSettings(container, options);
            ImportInternetPoliciesSettings(container, options);
            ImportSecurityPoliciesSettings(container, options);
            ImportDownloadPoliciesSettings(container, options);
            ImportAlwaysBlockedAllowedSettings(container, options);
            ImportRemoteFilteringPoliciesSettings(container, options);
            ImportAlertSettings(container, options);
            ImportProxySettings(container, options);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// ToArray copies only the bytes actually written, not the stream's whole internal buffer.
        /// </summary>
        private byte[] SerializeSettingsContainer(SettingsContainer container)
        {
            using (var ms = new MemoryStream())
            {
                var ser = new DataContractSerializer(typeof(SettingsContainer));
                ser.WriteObject(ms, container);

                return ms.ToArray();
            }
        }
        /// <summary>
        /// The cast holds because the serializer is built for SettingsContainer as its root type; a
        /// payload with another root element makes ReadObject throw instead.
        /// </summary>
        private SettingsContainer DeserializeSettingsContainer(byte[] settingsStream)
        {
            using (var ms = new MemoryStream(settingsStream))
            {
                var ser = new DataContractSerializer(typeof(SettingsContainer));
                return (SettingsContainer)ser.ReadObject(ms);
            }
        }
        #endregion

        #region Updaters
        /// <summary>
        /// Returns the updaters that bring a container of the given version up to date, in run
        /// order. An older case adds its updater and jumps with goto case to the next newer
        /// version, so an older file collects every later step: Webmon30Rtm yields
        /// [Webmon2013SettingsUpdater], Webmon2013 yields an empty list. A newer version needs its
        /// own returning case, with the previous newest case adding its updater and jumping to it.
        /// </summary>
        private List<SettingsUpdaterBase> GetUpdatersForSettingsVersion(SettingsVersion version)
        {
            var updaters = new List<SettingsUpdaterBase>();
            switch (version)
            {
                case SettingsVersion.Webmon30Rtm:
                    updaters.Add(new Webmon2013SettingsUpdater());
                    goto case SettingsVersion.Webmon2013;

                case SettingsVersion.Webmon2013:
                    return updaters;

                default:
                    // Any value without a case, including one not defined in the enum, throws,
                    // which stops ImportSettings before it changes anything.
                    throw new ArgumentOutOfRangeException("SettingsVersion is out of range");
            }
        }
        #endregion

        #region Export
        /// <summary>
        /// GetReportEntries gives entries with IDs, and each report's full data is fetched one by
        /// one. A null or empty entry list becomes an empty list rather than null, so on import the
        /// report step still runs and removes the target's cloned reports.
        /// </summary>
        private void ExportReportSettings(SettingsContainer container)
        {
            var reports = ReportSettings.GetReportEntries();
            container.ReportSettings = !reports.IsNullOrEmpty() ?
                reports.Select(re => ReportSettings.GetReportData(re.reportId)).ToList() :
                new List<ReportData>();
        }
        /// <summary>
        /// Gathers the general-section settings. The auto-update list holds one pair per EngineType
        /// value, so every engine's settings are written even if they were never changed.
        /// </summary>
        private void ExportGeneralSettings(SettingsContainer container)
        {
            // AuthenticationSettings
            container.AuthenticationSettings = new AuthenticationSettings
            {
                AuthorizationRulesList = AuthorizationSettings.GetAuthorizationRulesSettings().ToList(),
                Enabled = AuthorizationSettings.GetAuthenticationState()
            };
            // AutoUpdateSettings
            container.AutoUpdateSettings = Enum.GetValues(typeof(EngineType)).Cast<EngineType>().Select(et =>
                new KeyValuePair<EngineType, EngineAutoUpdateSettings>(et, AutoUpdateSettings.GetAutoUpdateSettings(et))).ToList();

            container.DatabaseSettings = GeneralSettings.GetDatabaseSettings();
            // The database password, and below it the alerting server password, come from separate
            // getters and are written into the fetched objects, so the file carries them along
            // with the other values.
            container.DatabaseSettings.Password = GeneralSettings.GetDatabasePassword();

            container.NotificationsSettings = GeneralSettings.GetAlertingSettings();
            container.NotificationsSettings.Password = GeneralSettings.GetAlertingServerPassword();

            container.LoggingOptions = LoggingSettings.GetLoggingSettings();
            container.DataRetentionSettings = GeneralSettings.GetDataRetention();
            container.DetailedDataRetentionSettings = GeneralSettings.GetDetailedDataRetention();
            // ProxyArrayIpAddress is written only when the version type is not
            // WebMonSecurityGateway; otherwise the container leaves it unset, and import skips it
            // when null or on that type.
            if (GeneralSettings.GetApplicationInfo().VersionType != WebMonVersionType.WebMonSecurityGateway)
                container.ProxyArrayIpAddress = GeneralSettings.GetProxyArrayIpAddress();
            container.FileScanningCacheSettings = GeneralSettings.GetFileScanningCache();
            container.SupportedLanguagesSettings = GeneralSettings.GetUserPagesLanguage();
            container.TemporaryWhiteListHoursSettings = GeneralSettings.GetTemporaryWhiteListHours();
            container.AnonimizationSettings = GeneralSettings.GetAnonimizationSettings();
            container.WebCategorizationStateSettings = GeneralSettings.GetWebCategorizationState();
        }
        /// <summary>
        /// Every policy type follows one pattern: list the policies with null treated as empty,
        /// sort by Order, then fetch each full policy by ID. The exported list thus keeps the Order
        /// sequence, and import updates policies in that same sequence.
        /// </summary>
        private void ExportInternetPoliciesSettings(SettingsContainer container)
        {
            // WebFilteringPoliciesSettings
            var fPolicies = PolicySettings.GetPolicies(PolicySettingType.WebFiltering) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.WebFilteringPoliciesSettings = fPolicies.OrderBy(p => p.Order).Select(p => PolicySettings.GetWebFilteringPolicy(p.ID)).ToList();

            // WebBrowsingPoliciesSettings
            var bPolicies = PolicySettings.GetPolicies(PolicySettingType.WebBrowsing) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.WebBrowsingPoliciesSettings = bPolicies.OrderBy(p => p.Order).Select(p => PolicySettings.GetWebBrowsingPolicy(p.ID)).ToList();

            // IMControlPoliciesSettings
            var iPolicies = PolicySettings.GetPolicies(PolicySettingType.IMControl) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.IMControlPoliciesSettings = iPolicies.OrderBy(p => p.Order).Select(p => PolicySettings.GetIMControlPolicy(p.ID)).ToList();

            // StreamingMediaPoliciesSettings
            var sPolicies = PolicySettings.GetPolicies(PolicySettingType.StreamingMedia) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.StreamingMediaPoliciesSettings = sPolicies.OrderBy(p => p.Order).Select(p => PolicySettings.GetStreamingMediaPolicy(p.ID)).ToList();

            // Safe search and search-terms monitoring travel with the internet policies and are
            // imported under the SafeSearchSettings flag.
            container.SafeSearchSettings = GeneralSettings.GetSafeSearchState();
            container.SearchTermsMonitoringSettings = GeneralSettings.GetSearchTermsMonitoringSettings();
        }
        /// <summary>
        /// Besides the policies, engine on/off state is written for every AntivirusEngine value,
        /// but the Where filter keeps scanning options for FProt only.
        /// </summary>
        private void ExportSecurityPoliciesSettings(SettingsContainer container)
        {
            // SecurityPoliciesSettings
            var policies = PolicySettings.GetPolicies(PolicySettingType.Security) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.SecurityPoliciesSettings = policies.OrderBy(p => p.Order).Select(p => PolicySettings.GetSecurityPolicy(p.ID)).ToList();
            // Antivirus engines state
            container.AntivirusEngineStateSettings = Enum.GetValues(typeof(AntivirusEngine)).Cast<AntivirusEngine>().Select(ave =>
                new KeyValuePair<AntivirusEngine, bool>(ave, PolicySettings.GetAntivirusEngineState(ave))).ToList();
            // Antivirus engine scanning options
            container.AntivirusScanningEngineOptionsSettings = Enum.GetValues(typeof(AntivirusEngine)).Cast<AntivirusEngine>().Where(ave => ave == AntivirusEngine.FProt).Select(ave =>
                new KeyValuePair<AntivirusEngine, AntivirusScanningEngineOptions>(ave, PolicySettings.GetAntivirusEngineOptions(ave))).ToList();

            container.AntiphishingStateSettings = PolicySettings.GetAntiphishingState();
            container.AntiphishingNotificationSettings = PolicySettings.GetAntiphishingNotificationData();
            container.ThreatTrackStateSettings = PolicySettings.GetThreatTrackState();
            container.ThreatTrackNotificationSettings = PolicySettings.GetThreatTrackNotificationData();
        }
        /// <summary>
        /// Same list, sort and fetch pattern as the internet policies.
        /// </summary>
        private void ExportDownloadPoliciesSettings(SettingsContainer container)
        {
            // DownloadPoliciesSettings
            var policies = PolicySettings.GetPolicies(PolicySettingType.FileDownloads) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.DownloadPoliciesSettings = policies.OrderBy(p => p.Order).Select(p => PolicySettings.GetDownloadPolicy(p.ID)).ToList();
        }
        /// <summary>
        /// Blacklist and whitelist are single objects fetched whole, with no policy list or ID
        /// lookup.
        /// </summary>
        private void ExportAlwaysBlockedAllowedSettings(SettingsContainer container)
        {
            container.BlacklistPolicySettings = PolicySettings.GetBlacklistPolicy();
            container.WhitelistPolicySettings = PolicySettings.GetWhitelistPolicy();
        }
        /// <summary>
        /// Same list, sort and fetch pattern as the internet policies.
        /// </summary>
        private void ExportRemoteFilteringPoliciesSettings(SettingsContainer container)
        {
            // RemoteFilteringPolicies
            var policies = PolicySettings.GetPolicies(PolicySettingType.RemoteFiltering) ?? Enumerable.Empty<PolicySettingsInformation>();
            container.RemoteFilteringPolicies = policies.OrderBy(p => p.Order).Select(p => PolicySettings.GetRemoteFilteringPolicy(p.ID)).ToList();
        }
        private void ExportAlertSettings(SettingsContainer container)
        {
            // Every action alert is copied with its Id; import compares those Ids with the
            // existing alerts to decide which to delete.
            container.ActionAlertSettings = AlertSettings.GetActionAlertsSettings().ToList();
        }
        private void ExportProxySettings(SettingsContainer container)
        {
            // On other version types the container's proxy properties stay unset, and
            // ImportProxySettings ignores them there in any case.
            if (GeneralSettings.GetApplicationInfo().VersionType == WebMonVersionType.WebMonSecurityGateway)
            {
                container.ProxySettings = ProxySettings.GetProxySettings();
                // The chained-proxy password comes from its own getter and is placed into the
                // exported object.
                container.ProxySettings.ChainedProxyData.Password = ProxySettings.GetChainedProxyPassword();

                container.ProxyHttpsSettings = ProxySettings.GetProxyHttpsSettings();
                // The raw CA certificate is attached only when an issuer name is set; otherwise
                // RawCACertificate keeps what GetProxyHttpsSettings returned, and a null value
                // there makes import clear the target's CA certificate.
                if (!String.IsNullOrWhiteSpace(container.ProxyHttpsSettings.CACertificate.IssuerName))
                    container.ProxyHttpsSettings.CACertificate.RawCACertificate = ProxySettings.ExportCACertificate(SslCertificateType.Webmon);

                container.ProxyCacheSettings = ProxySettings.GetProxyCacheSettings();
            }
        }
        #endregion

        #region Import
        private void ImportReportSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            // Only cloned reports are replaced: every cloned report on this system is removed
            // first, then the file's cloned reports are added and the others updated. Non-cloned
            // reports missing from the file stay as they are.
            if (options.HasFlag(SettingsImporterOptions.ReportSettings) && (container.ReportSettings != null))
            {
                // Remove cloned reports
                var clonedReports = (ReportSettings.GetReportEntries() ?? Enumerable.Empty<ReportEntry>()).Where(r => r.IsCloned).Select(r => r.reportId).ToArray();
                foreach (var r in clonedReports)
                    ReportSettings.RemoveReport(r);

                // Set report parameters
                foreach (var report in container.ReportSettings)
                {
                    // All cloned reports were removed just above, so these must be added rather
                    // than updated; non-cloned reports are expected to exist and are updated.
                    if (report.IsCloned)
                        ReportSettings.AddReport(report, false);
                    else
                        ReportSettings.UpdateReport(report);
                }
            }
        }
        /// <summary>
        /// Imports the general section, each part guarded by its own SettingsImporterOptions flag.
        /// Most parts also need a non-null container value; the GeneralSettings and
        /// WebCategorizationState blocks pass their values on as they are.
        /// </summary>
        private void ImportGeneralSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            // AuthenticationSettings
            if (options.HasFlag(SettingsImporterOptions.AuthenticationSettings) && container.AuthenticationSettings != null)
            {
                // The same Enabled value goes to the stored state and to WebServerManager's
                // Windows authentication, keeping the two in step. All existing authorization
                // rules are then removed and the file's rules added, so the rule set ends equal to
                // the file's; a null list leaves no rules.
                AuthorizationSettings.SetAuthenticationState(container.AuthenticationSettings.Enabled);
                WebServerManager.UpdateWindowsAuthenticationState(container.AuthenticationSettings.Enabled);

                // Clear old Authorization rules
                foreach (var authorizationRule in AuthorizationSettings.GetAuthorizationRulesSettings() ?? Enumerable.Empty<AuthorizationRuleSettings>())
                    AuthorizationSettings.RemoveAuthorizationRule(authorizationRule.Id);
                // Set new authorization rules
                foreach (var authorizationRule in container.AuthenticationSettings.AuthorizationRulesList ?? Enumerable.Empty<AuthorizationRuleSettings>())
                    AuthorizationSettings.AddAuthorizationRule(authorizationRule);
            }
            // AutoUpdateSettings
            if (options.HasFlag(SettingsImporterOptions.AutoUpdateSettings) && container.AutoUpdateSettings != null)
            {
                // Each pair sets one engine's auto-update settings; engines absent from the list
                // keep their current values.
                foreach (var autoupdateSetting in container.AutoUpdateSettings)
                    AutoUpdateSettings.SetAutoUpdateSettings(autoupdateSetting.Key, autoupdateSetting.Value);
            }

            // DatabaseSettings carries the password filled in at export, so it is applied together
            // with the other connection values.
            if (options.HasFlag(SettingsImporterOptions.DatabaseSettings) && container.DatabaseSettings != null)
                GeneralSettings.SetDatabaseSettings(container.DatabaseSettings);

            if (options.HasFlag(SettingsImporterOptions.LoggingSettings) && container.LoggingOptions != null)
                LoggingSettings.UpdateLoggingSettings(container.LoggingOptions);

            if (options.HasFlag(SettingsImporterOptions.NotificationSettings) && container.NotificationsSettings != null)
                GeneralSettings.SetAlertingSettings(container.NotificationsSettings);

            if (options.HasFlag(SettingsImporterOptions.GeneralSettings))
            {
                GeneralSettings.SetDataRetention(container.DataRetentionSettings);
                GeneralSettings.SetDetailedDataRetention(container.DetailedDataRetentionSettings);
                // Applied only on types other than WebMonSecurityGateway and only when the file
                // holds a value, matching how export writes it.
                if (GeneralSettings.GetApplicationInfo().VersionType != WebMonVersionType.WebMonSecurityGateway && container.ProxyArrayIpAddress != null)
                    GeneralSettings.SetProxyArrayIpAddress(container.ProxyArrayIpAddress);
                GeneralSettings.SetFileScanningCache(container.FileScanningCacheSettings);
                GeneralSettings.SetUserPagesLanguage(container.SupportedLanguagesSettings);
                GeneralSettings.SetTemporaryWhiteListHours(container.TemporaryWhiteListHoursSettings);
                GeneralSettings.SetAnonimizationSettings(container.AnonimizationSettings);
            }
            if (options.HasFlag(SettingsImporterOptions.WebCategorizationState))
                GeneralSettings.SetWebCategorizationState(container.WebCategorizationStateSettings);
        }
        /// <summary>
        /// For each policy type UpdatePolicies must run before the update loop: it deletes existing
        /// non-default policies and rewrites IDs in the same list that the loop then passes to the
        /// Update methods.
        /// </summary>
        private void ImportInternetPoliciesSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            // WebFilteringPolicies
            if (options.HasFlag(SettingsImporterOptions.WebFilteringPolicies) && container.WebFilteringPoliciesSettings != null)
            {
                UpdatePolicies(PolicySettingType.WebFiltering, container.WebFilteringPoliciesSettings);

                foreach (var policy in container.WebFilteringPoliciesSettings)
                    PolicySettings.UpdateWebFilteringPolicy(policy);
            }

            // WebBrowsingPolicies
            if (options.HasFlag(SettingsImporterOptions.WebBrowsingPolicies) && container.WebBrowsingPoliciesSettings != null)
            {
                UpdatePolicies(PolicySettingType.WebBrowsing, container.WebBrowsingPoliciesSettings);

                foreach (var policy in container.WebBrowsingPoliciesSettings)
                    PolicySettings.UpdateWebBrowsingPolicy(policy);
            }

            // IMControlPolicies
            if (options.HasFlag(SettingsImporterOptions.IMControlPolicies) && container.IMControlPoliciesSettings != null)
            {
                UpdatePolicies(PolicySettingType.IMControl, container.IMControlPoliciesSettings);

                foreach (var policy in container.IMControlPoliciesSettings)
                    PolicySettings.UpdateIMControlPolicy(policy);
            }

            // StreamingMediaPolicies
            if (options.HasFlag(SettingsImporterOptions.StreamingMediaPolicies) && container.StreamingMediaPoliciesSettings != null)
            {
                UpdatePolicies(PolicySettingType.StreamingMedia, container.StreamingMediaPoliciesSettings);

                foreach (var policy in container.StreamingMediaPoliciesSettings)
                    PolicySettings.UpdateStreamingMediaPolicy(policy);
            }
            if (options.HasFlag(SettingsImporterOptions.SafeSearchSettings))
            {
                // Safe search state is set whenever the flag is on; search-terms monitoring only
                // when the file holds a value.
                GeneralSettings.SetSafeSearchState(container.SafeSearchSettings);
                if (container.SearchTermsMonitoringSettings != null)
                    GeneralSettings.SetSearchTermsMonitoringSettings(container.SearchTermsMonitoringSettings);
            }
        }
        private void ImportSecurityPoliciesSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            if (options.HasFlag(SettingsImporterOptions.SecurityPolicies) && container.SecurityPoliciesSettings != null)
            {
                UpdatePolicies(PolicySettingType.Security, container.SecurityPoliciesSettings);

                foreach (var policy in container.SecurityPoliciesSettings)
                    PolicySettings.UpdateSecurityPolicy(policy);
            }
            // Engine states and options are applied pair by pair, so engines absent from the file
            // keep their settings; files from this exporter hold options for FProt only.
            if (options.HasFlag(SettingsImporterOptions.AntivirusSecurityPolicySettings))
            {
                if (container.AntivirusEngineStateSettings != null)
                    foreach (var item in container.AntivirusEngineStateSettings)
                        PolicySettings.SetAntivirusEngineState(item.Key, item.Value);
                if (container.AntivirusScanningEngineOptionsSettings != null)
                    foreach (var item in container.AntivirusScanningEngineOptionsSettings)
                        PolicySettings.SetAntivirusEngineOptions(item.Key, item.Value);
                // Antiphishing and ThreatTrack values are passed on exactly as read from the file.
                PolicySettings.SetAntiphishingState(container.AntiphishingStateSettings);
                PolicySettings.SetAntiphishingNotificationData(container.AntiphishingNotificationSettings);
                PolicySettings.SetThreatTrackState(container.ThreatTrackStateSettings);
                PolicySettings.SetThreatTrackNotificationData(container.ThreatTrackNotificationSettings);
            }
        }
        private void ImportDownloadPoliciesSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            // DownloadPolicies
            if (options.HasFlag(SettingsImporterOptions.DownloadPolicies) && container.DownloadPoliciesSettings != null)
            {
                // Same remove-then-update sequence as the internet policies.
                UpdatePolicies(PolicySettingType.FileDownloads, container.DownloadPoliciesSettings);

                foreach (var policy in container.DownloadPoliciesSettings)
                    PolicySettings.UpdateDownloadPolicy(policy);
            }
        }
        private void ImportAlwaysBlockedAllowedSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            // Blacklist and whitelist have separate flags and are each replaced as a whole object.
            if (options.HasFlag(SettingsImporterOptions.BlacklistPolicySettings) && container.BlacklistPolicySettings != null)
                PolicySettings.UpdateBlacklistPolicy(container.BlacklistPolicySettings);
            if (options.HasFlag(SettingsImporterOptions.WhitelistPolicySettings) && container.WhitelistPolicySettings != null)
                PolicySettings.UpdateWhitelistPolicy(container.WhitelistPolicySettings);
        }
        private void ImportRemoteFilteringPoliciesSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            if (options.HasFlag(SettingsImporterOptions.RemoteFiltering) && container.RemoteFilteringPolicies != null)
            {
                // Same remove-then-update sequence as the internet policies.
                UpdatePolicies(PolicySettingType.RemoteFiltering, container.RemoteFilteringPolicies);

                foreach (var policy in container.RemoteFilteringPolicies)
                    PolicySettings.UpdateRemoteFilteringPolicy(policy);
            }
        }
        private void ImportAlertSettings(SettingsContainer container, SettingsImporterOptions options)
        {
            if (options.HasFlag(SettingsImporterOptions.AlertSettings))
            {
                // Remove
                var actions = (AlertSettings.GetActionAlertsSettings() ?? Enumerable.Empty<ActionAlertSettings>()).Select(a => a.Id).ToArray();
                // Existing alerts whose Id is not in the file are removed, then every alert in the
                // file is updated. Example: existing Ids {A, B, C} and file Ids {B, D} remove A
                // and C, then update B and D. A null list in the file removes every existing
                // alert.
                var savedActions = (container.ActionAlertSettings ?? Enumerable.Empty<ActionAlertSettings>()).Select(a => a.Id).ToArray();
                foreach (var action in actions.Except(savedActions))
                    AlertSettings.RemoveActionAlert(action);
                // Set
                foreach (var action in container.ActionAlertSettings ?? Enumerable.Empty<ActionAlertSettings>())
                    AlertSettings.UpdateActionAlert(action);
            }
        }
        private void ImportProxySettings(SettingsContainer container, SettingsImporterOptions options)
        {
            // Proxy sections apply only when this installation is the WebMonSecurityGateway type,
            // whatever flags are set.
            if (GeneralSettings.GetApplicationInfo().VersionType == WebMonVersionType.WebMonSecurityGateway)
            {
                if (options.HasFlag(SettingsImporterOptions.ProxySettings) && container.ProxySettings != null)
                    ProxySettings.SetProxySettings(container.ProxySettings);

                if (options.HasFlag(SettingsImporterOptions.ProxyHttpsSettings) && container.ProxyHttpsSettings != null)
                {
                    ProxySettings.SetProxyHttpsSettings(container.ProxyHttpsSettings);
                    // Export fills RawCACertificate only when an issuer name is set, so a null
                    // value clears the target's certificate rather than leaving one the file did
                    // not carry.
                    if (container.ProxyHttpsSettings.CACertificate.RawCACertificate == null)
                        ProxySettings.ClearCACertificate();
                }

                if (options.HasFlag(SettingsImporterOptions.ProxyCacheSettings) && container.ProxyCacheSettings != null)
                    ProxySettings.SetProxyCacheSettings(container.ProxyCacheSettings);
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Prepares one policy type for import. Existing non-default policies are deleted and
        /// default ones kept. In the saved list, non-default policies get Guid.Empty as ID while
        /// default ones keep theirs, so defaults still match policies on this system and the others
        /// no longer refer to IDs just deleted. The list is changed in place, which the caller's
        /// update loop then reads.
        /// </summary>
        private void UpdatePolicies(PolicySettingType policyType, IEnumerable<BasePolicyData> savedPolicies)
        {
            // Remove policies
            var policies = (PolicySettings.GetPolicies(policyType) ?? Enumerable.Empty<PolicySettingsInformation>()).Where(p => !p.IsDefault).Select(p => p.ID).ToArray();
            foreach (var policy in policies)
                PolicySettings.RemovePolicy(policyType, policy);

            // Set ID's
            foreach (var policy in savedPolicies)
                policy.ID = policy.IsDefault ? policy.ID : Guid.Empty;
        }
        #endregion
    }
}
