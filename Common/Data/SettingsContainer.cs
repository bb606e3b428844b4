/*
 * One object holding every section of the settings, so a whole settings set travels as a single
 * graph. Reports, policies and alerts are lists of full objects. Per-engine values are lists of
 * key-value pairs rather than dictionaries. The remaining sections are single objects or plain
 * values, such as retention counts and on/off switches.
 */
using System.Collections.Generic;

namespace WebMon.Common.Data
{
    /// <summary>
    /// Every section of a settings file. DataContractSerializer writes and reads it whole.
    /// </summary>
    public class SettingsContainer
    {
        /// <summary>
        /// Left unset, this is 0, which no SettingsVersion member has, so an unversioned container
        /// can be told from Webmon30Rtm (1) or Webmon2013 (2).
        /// </summary>
        public SettingsVersion SettingsVersion { get; set; }

        // Reports and general settings
        public List<ReportData> ReportSettings { get; set; }
        public AuthenticationSettings AuthenticationSettings { get; set; }
        /// <summary>
        /// Pairs each EngineType with its settings; as a list it does not reject two pairs for the
        /// same engine, so a duplicate is not caught here.
        /// </summary>
        public List<KeyValuePair<EngineType, EngineAutoUpdateSettings>> AutoUpdateSettings { get; set; }
        public DatabaseSettings DatabaseSettings { get; set; }
        /// <summary>
        /// Holds the mail server settings under the name NotificationsSettings; it is separate from
        /// the antiphishing and ThreatTrack NotificationData further down.
        /// </summary>
        public AlertingSettings NotificationsSettings { get; set; }
        public LoggingOptions LoggingOptions { get; set; }
        /// <summary>
        /// Counts of days, as IGeneralSettings.SetDataRetention and SetDetailedDataRetention take
        /// them.
        /// </summary>
        public int DataRetentionSettings { get; set; }
        public int DetailedDataRetentionSettings { get; set; }
        public string ProxyArrayIpAddress { get; set; }
        public bool FileScanningCacheSettings { get; set; }
        /// <summary>
        /// A single string, although the name is plural; IGeneralSettings reads and writes one user
        /// pages language.
        /// </summary>
        public string SupportedLanguagesSettings { get; set; }
        /// <summary>
        /// A count of hours, as SetTemporaryWhiteListHours takes it.
        /// </summary>
        public int TemporaryWhiteListHoursSettings { get; set; }
        public AnonimizationSettings AnonimizationSettings { get; set; }
        public bool WebCategorizationStateSettings { get; set; }

        // Internet policies
        public List<WebFilteringPolicyData> WebFilteringPoliciesSettings { get; set; }
        public List<WebBrowsingPolicyData> WebBrowsingPoliciesSettings { get; set; }
        public List<IMControlPolicyData> IMControlPoliciesSettings { get; set; }
        public List<StreamingMediaPolicyData> StreamingMediaPoliciesSettings { get; set; }
        public bool SafeSearchSettings { get; set; }
        public SearchTermsMonitoringSettings SearchTermsMonitoringSettings { get; set; }

        // Security policies
        public List<SecurityPolicyData> SecurityPoliciesSettings { get; set; }
        /// <summary>
        /// Antivirus switches and options are keyed by AntivirusEngine in lists of pairs, like
        /// AutoUpdateSettings, with the same lack of a duplicate check.
        /// </summary>
        public List<KeyValuePair<AntivirusEngine, bool>> AntivirusEngineStateSettings { get; set; }
        public List<KeyValuePair<AntivirusEngine, AntivirusScanningEngineOptions>> AntivirusScanningEngineOptionsSettings { get; set; }
        public bool AntiphishingStateSettings { get; set; }
        public NotificationData AntiphishingNotificationSettings { get; set; }
        public bool ThreatTrackStateSettings { get; set; }
        public NotificationData ThreatTrackNotificationSettings { get; set; }

        // Download, always blocked / allowed and remote filtering policies, alerts
        public List<DownloadPolicyData> DownloadPoliciesSettings { get; set; }
        /// <summary>
        /// Single objects, unlike the policy lists above, since the services keep one blacklist and
        /// one whitelist without IDs.
        /// </summary>
        public BlacklistPolicyData BlacklistPolicySettings { get; set; }
        public WhitelistPolicyData WhitelistPolicySettings { get; set; }
        public List<RemoteFilteringPolicyData> RemoteFilteringPolicies { get; set; }
        public List<ActionAlertSettings> ActionAlertSettings { get; set; }

        // Proxy, kept on the gateway edition only
        public ProxySettings ProxySettings { get; set; }
        public ProxyHttpsSettings ProxyHttpsSettings { get; set; }
        public ProxyCacheSettings ProxyCacheSettings { get; set; }
    }
}
