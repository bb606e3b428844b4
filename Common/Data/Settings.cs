/*
 * Plain property classes carrying the non-policy settings: reports, authentication rules, engine
 * updates, database, mail server, logging, proxy and its CA certificate. They hold no logic. Some
 * nest, as ProxySettings holds a ChainedProxyData and ProxyHttpsSettings holds a CACertificate, so
 * reaching a nested value needs each level to be set.
 */
using System;
using System.Collections.Generic;

namespace WebMon.Common.Data
{
    /// <summary>
    /// A report as the report list shows it.
    /// </summary>
    public class ReportEntry
    {
        /// <summary>
        /// Carries the same value as ReportData.ReportId under a differently cased name, so mapping
        /// between the two classes has to name both.
        /// </summary>
        public Guid reportId { get; set; }
        public bool IsCloned { get; set; }
    }

    /// <summary>
    /// Full report settings, found by ReportId; ReportEntry carries only the ID and IsCloned for
    /// lists.
    /// </summary>
    public class ReportData
    {
        public Guid ReportId { get; set; }
        public bool IsCloned { get; set; }
    }

    public class AuthenticationSettings
    {
        /// <summary>
        /// Nothing here initializes this list, so a new AuthenticationSettings holds null rather
        /// than an empty list.
        /// </summary>
        public List<AuthorizationRuleSettings> AuthorizationRulesList { get; set; }
        public bool Enabled { get; set; }
    }

    public class AuthorizationRuleSettings
    {
        public Guid Id { get; set; }
    }

    public class EngineAutoUpdateSettings { }

    public class DatabaseSettings
    {
        public string Password { get; set; }
    }

    /// <summary>
    /// Mail server that notifications are sent through.
    /// </summary>
    public class AlertingSettings
    {
        public string Password { get; set; }
    }

    public class ApplicationInfo
    {
        public WebMonVersionType VersionType { get; set; }
    }

    public enum LoggingStatus
    {
        LogAllData
    }

    public class LoggingEntity { }

    public class LoggingOptions
    {
        /// <summary>
        /// LogAllData is the only LoggingStatus member and has value 0, so a new LoggingOptions
        /// already has Status LogAllData.
        /// </summary>
        public LoggingStatus Status { get; set; }
        /// <summary>
        /// None of the six sequences is initialized, so a new LoggingOptions holds null in each;
        /// Extensions.IsNullOrEmpty treats null and empty alike.
        /// </summary>
        public IEnumerable<string> ExcludedCategories { get; set; }
        public IEnumerable<string> ExcludedDomains { get; set; }
        public IEnumerable<LoggingEntity> ExcludedEntities { get; set; }
        public IEnumerable<string> FullUrlCategories { get; set; }
        public IEnumerable<string> FullUrlDomains { get; set; }
        public IEnumerable<LoggingEntity> FullUrlEntities { get; set; }
    }

    public class AnonimizationSettings { }
    public class SearchTermsMonitoringSettings { }

    public class ActionAlertSettings
    {
        public Guid Id { get; set; }
    }

    public class ProxySettings
    {
        public ChainedProxyData ChainedProxyData { get; set; }
    }

    /// <summary>
    /// Upstream proxy that requests are chained through.
    /// </summary>
    public class ChainedProxyData
    {
        public string Password { get; set; }
    }

    public class ProxyHttpsSettings
    {
        public CACertificate CACertificate { get; set; }
    }

    public class CACertificate
    {
        public string IssuerName { get; set; }
        public byte[] RawCACertificate { get; set; }
    }

    public class ProxyCacheSettings { }
}
