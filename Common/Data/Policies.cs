using System;

namespace WebMon.Common.Data
{
    /// <summary>
    /// A policy as the policy list shows it.
    /// </summary>
    public class PolicySettingsInformation
    {
        public Guid ID { get; set; }
        public int Order { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// Common part of every kind of policy. Guid.Empty as ID marks a policy to be added as new.
    /// </summary>
    public abstract class BasePolicyData
    {
        public Guid ID { get; set; }
        public bool IsDefault { get; set; }
    }

    public class WebFilteringPolicyData : BasePolicyData { }
    public class WebBrowsingPolicyData : BasePolicyData { }
    public class IMControlPolicyData : BasePolicyData { }
    public class StreamingMediaPolicyData : BasePolicyData { }
    public class SecurityPolicyData : BasePolicyData { }
    public class DownloadPolicyData : BasePolicyData { }
    public class RemoteFilteringPolicyData : BasePolicyData { }

    public class BlacklistPolicyData { }
    public class WhitelistPolicyData { }
    public class AntivirusScanningEngineOptions { }
    /// <summary>
    /// Notification shown when antiphishing or ThreatTrack blocks a page.
    /// </summary>
    public class NotificationData { }
}
