using System;

namespace WebMon.Common
{
    /// <summary>
    /// Version of the program that wrote a settings file; a newer version has a higher value.
    /// </summary>
    public enum SettingsVersion
    {
        // Starts at 1, so a file that names no version reads as 0, an unknown version.
        Webmon30Rtm = 1,
        Webmon2013
    }

    /// <summary>
    /// Sections of a settings file to import.
    /// </summary>
    [Flags]
    public enum SettingsImporterOptions
    {
        ReportSettings = 1 << 0,
        AuthenticationSettings = 1 << 1,
        AutoUpdateSettings = 1 << 2,
        DatabaseSettings = 1 << 3,
        LoggingSettings = 1 << 4,
        NotificationSettings = 1 << 5,
        GeneralSettings = 1 << 6,
        WebCategorizationState = 1 << 7,
        WebFilteringPolicies = 1 << 8,
        WebBrowsingPolicies = 1 << 9,
        IMControlPolicies = 1 << 10,
        StreamingMediaPolicies = 1 << 11,
        SafeSearchSettings = 1 << 12,
        SecurityPolicies = 1 << 13,
        AntivirusSecurityPolicySettings = 1 << 14,
        DownloadPolicies = 1 << 15,
        BlacklistPolicySettings = 1 << 16,
        WhitelistPolicySettings = 1 << 17,
        RemoteFiltering = 1 << 18,
        AlertSettings = 1 << 19,
        ProxySettings = 1 << 20,
        ProxyHttpsSettings = 1 << 21,
        ProxyCacheSettings = 1 << 22
    }

    /// <summary>
    /// Kinds of policy kept by the policy settings.
    /// </summary>
    public enum PolicySettingType
    {
        WebFiltering,
        WebBrowsing,
        IMControl,
        StreamingMedia,
        Security,
        FileDownloads,
        RemoteFiltering
    }

    /// <summary>
    /// Engines that are updated automatically.
    /// </summary>
    public enum EngineType
    {
        FProt
    }

    /// <summary>
    /// Antivirus engines.
    /// </summary>
    public enum AntivirusEngine
    {
        FProt
    }

    /// <summary>
    /// Edition of the program.
    /// </summary>
    public enum WebMonVersionType
    {
        WebMon,
        WebMonSecurityGateway
    }

    /// <summary>
    /// Certificates that the proxy keeps.
    /// </summary>
    public enum SslCertificateType
    {
        Webmon
    }
}
