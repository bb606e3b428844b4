/*
 * Tests for exporting and importing settings between in-memory HostSettingsStore objects. NewStore
 * builds a default installation, and Filled sets every section on top of it. Importer composes an
 * importer over one store, and Import moves one store's exported bytes into another. State turns a
 * store into its saved text, so two stores can be compared whole. SettingsFile builds raw files of
 * a chosen version or content directly, and the last test checks the shared trace source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using WebMon.Common;
using WebMon.Common.Data;
using WebMon.Common.Interfaces;
using WebMon.Common.Utils;
using WebMon.HostStub;
using Xunit;

namespace WebMon.SettingsImporter.Tests
{
    public class SettingsImporterTests
    {
        /// <summary>
        /// Aggregate ORs every declared SettingsImporterOptions value, so with flag values the
        /// result selects every section at once.
        /// </summary>
        static readonly SettingsImporterOptions All = Enum.GetValues<SettingsImporterOptions>().Aggregate((x, y) => x | y);

        // Composes the real part with the stand-in services, as the host does.
        static ISettingsImporter Importer(HostSettingsStore store)
        {
            // Each call builds its own container over the importer's assembly, so importers built
            // for different stores never share composed state.
            var container = new CompositionContainer(new AssemblyCatalog(typeof(SettingsImporter).Assembly));
            // Composing the store into the container lets the importer composed below read and
            // write this exact store.
            container.ComposeParts(store);
            // GetExportedValue throws unless exactly one ISettingsImporter export is found.
            return container.GetExportedValue<ISettingsImporter>();
        }

        static void Import(HostSettingsStore from, HostSettingsStore to, SettingsImporterOptions options)
        {
            // The source and the target each get their own importer, and only the exported bytes
            // pass between them.
            Importer(to).ImportSettings(Importer(from).ExportSettings(), options);
        }

        static string State(HostSettingsStore store)
        {
            // The store's own Save output is the basis for comparison, so two stores count as
            // equal when their saved text matches. The temporary file is deleted once read.
            var path = Path.GetTempFileName();
            store.Save(path);
            var state = File.ReadAllText(path);
            File.Delete(path);
            return state;
        }

        static byte[] SettingsFile(SettingsContainer container)
        {
            using (var ms = new MemoryStream())
            {
                // The container is data-contract serialized and then compressed. ImportSettings
                // takes this form, as the tests that call it with these bytes show.
                new DataContractSerializer(typeof(SettingsContainer)).WriteObject(ms, container);
                return ms.ToArray().Compress();
            }
        }

        /// <summary>
        /// Each call returns seven fresh policy objects, one per PolicySettingType, each paired
        /// with its matching data class.
        /// </summary>
        static (PolicySettingType Kind, BasePolicyData Policy)[] OnePolicyOfEachKind()
        {
            return new (PolicySettingType, BasePolicyData)[]
            {
                (PolicySettingType.WebFiltering, new WebFilteringPolicyData()),
                (PolicySettingType.WebBrowsing, new WebBrowsingPolicyData()),
                (PolicySettingType.IMControl, new IMControlPolicyData()),
                (PolicySettingType.StreamingMedia, new StreamingMediaPolicyData()),
                (PolicySettingType.Security, new SecurityPolicyData()),
                (PolicySettingType.FileDownloads, new DownloadPolicyData()),
                (PolicySettingType.RemoteFiltering, new RemoteFilteringPolicyData())
            };
        }

        // What every installation has: a built-in report and a default policy of each kind.
        static HostSettingsStore NewStore(WebMonVersionType edition = WebMonVersionType.WebMonSecurityGateway)
        {
            // The edition sets ApplicationInfo.VersionType, which the edition test shows decides
            // which sections an export carries.
            var store = new HostSettingsStore { ApplicationInfo = new ApplicationInfo { VersionType = edition } };
            // The built-in report has a fixed ID, so it is identical in every store and does not
            // break State comparisons.
            store.Reports.Add(new ReportData { ReportId = new Guid("5e1f2a3b-0000-0000-0000-000000000001") });
            foreach (var (kind, policy) in OnePolicyOfEachKind())
            {
                // Each default policy ID is derived from its kind's enum value plus one, so it is
                // the same in every store and distinct per kind. For example, a kind whose value
                // is 0 gets a Guid whose first field is 1.
                policy.ID = new Guid((int)kind + 1, 0, 0, new byte[8]);
                policy.IsDefault = true;
                // Each kind's list is replaced, so it holds exactly one policy, the default.
                store.Policies[kind] = new List<BasePolicyData> { policy };
            }
            return store;
        }

        // Sets every section, with new IDs for what a user adds.
        static HostSettingsStore Filled(HostSettingsStore store)
        {
            // The cloned report gets a random ID, so two Filled stores differ here.
            store.Reports.Add(new ReportData { ReportId = Guid.NewGuid(), IsCloned = true });
            store.AuthenticationState = store.WindowsAuthenticationState = true;
            store.AuthorizationRules.Add(new AuthorizationRuleSettings { Id = Guid.NewGuid() });
            store.AutoUpdate[EngineType.FProt] = new EngineAutoUpdateSettings();
            store.Database.Password = "database password";
            store.Alerting.Password = "mail password";
            store.Logging = new LoggingOptions { ExcludedDomains = new[] { "example.com" } };
            store.DataRetention = 30;
            store.DetailedDataRetention = 7;
            store.FileScanningCache = store.WebCategorizationState = store.SafeSearchState = true;
            store.UserPagesLanguage = "de";
            store.TemporaryWhiteListHours = 4;
            store.Anonimization = new AnonimizationSettings();
            store.SearchTermsMonitoring = new SearchTermsMonitoringSettings();
            // These are new objects, not the defaults, and each kind's list ends with one default
            // and one non-default. The Single calls in the round-trip test rely on that.
            foreach (var (kind, policy) in OnePolicyOfEachKind())
            {
                policy.ID = Guid.NewGuid();
                store.Policies[kind].Add(policy);
            }
            // The chained assignment sets the FProt engine state, antiphishing and ThreatTrack all
            // to true.
            store.AntivirusEngineStates[AntivirusEngine.FProt] = store.AntiphishingState = store.ThreatTrackState = true;
            store.AntivirusEngineOptions[AntivirusEngine.FProt] = new AntivirusScanningEngineOptions();
            store.AntiphishingNotification = new NotificationData();
            store.ThreatTrackNotification = new NotificationData();
            store.Blacklist = new BlacklistPolicyData();
            store.Whitelist = new WhitelistPolicyData();
            store.ActionAlerts.Add(new ActionAlertSettings { Id = Guid.NewGuid() });
            store.Proxy.ChainedProxyData.Password = "proxy password";
            // The issuer name is set, so the raw certificate is exported.
            // FileWithoutCACertificateClearsTheStoredOne relies on its absence.
            store.ProxyHttps.CACertificate = new CACertificate { IssuerName = "WebMon CA", RawCACertificate = new byte[] { 1, 2, 3 } };
            store.ProxyCache = new ProxyCacheSettings();
            return store;
        }

        // Into a store with settings of its own, the cloned reports, authorization rules, alerts
        // and non-default policies that it had are gone afterwards.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExportThenImportBringsEverySection(bool intoStoreWithOwnSettings)
        {
            var from = Filled(NewStore());
            // A Filled target holds its own random-ID items, so equal State afterwards shows the
            // import replaced them rather than merging.
            var to = intoStoreWithOwnSettings ? Filled(NewStore()) : NewStore();

            Import(from, to, All);

            // Imported non-default policies are added as new; defaults keep their ID.
            foreach (var (kind, policies) in to.Policies)
            {
                // Single throws unless the target ends with exactly one non-default policy per
                // kind. That means the target's own was removed and one imported policy was added.
                var added = policies.Single(p => !p.IsDefault);
                var exported = from.Policies[kind].Single(p => !p.IsDefault);
                Assert.NotEqual(exported.ID, added.ID);
                // Copying the exported ID back removes the only expected difference before the
                // full comparison.
                added.ID = exported.ID;
            }
            Assert.Equal(State(from), State(to));
        }

        [Fact]
        public void ImportLeavesTheSectionsItsOptionsDoNotName()
        {
            var from = Filled(NewStore());
            var to = NewStore();

            Import(from, to, SettingsImporterOptions.DatabaseSettings | SettingsImporterOptions.ProxyCacheSettings);

            // The expected result is a fresh default store with only the two named sections taken
            // from the source. Any other section changed on the target would show up in State.
            var expected = NewStore();
            expected.Database = from.Database;
            expected.ProxyCache = from.ProxyCache;
            Assert.Equal(State(expected), State(to));
        }

        [Fact]
        public void FileOfAnOlderVersionIsUpdatedBeforeItIsApplied()
        {
            var to = NewStore();
            var file = SettingsFile(new SettingsContainer
            {
                SettingsVersion = SettingsVersion.Webmon30Rtm,
                LoggingOptions = new LoggingOptions { ExcludedDomains = new[] { "example.com" } },
                DetailedDataRetentionSettings = 7,
                RemoteFilteringPolicies = new List<RemoteFilteringPolicyData> { new RemoteFilteringPolicyData { ID = Guid.NewGuid() } }
            });

            // The Webmon30Rtm file goes through the version update first. The asserts show its
            // excluded domain dropped, its retention of 7 replaced by 100, and its remote
            // filtering policy not added.
            Importer(to).ImportSettings(file, SettingsImporterOptions.LoggingSettings | SettingsImporterOptions.GeneralSettings | SettingsImporterOptions.RemoteFiltering);

            Assert.Empty(to.Logging.ExcludedDomains);
            Assert.Equal(100, to.DetailedDataRetention);
            Assert.DoesNotContain(to.Policies[PolicySettingType.RemoteFiltering], p => !p.IsDefault);
        }

        [Fact]
        public void FileOfAnUnknownVersionFailsBeforeAnySettingChanges()
        {
            var to = Filled(NewStore());
            var before = State(to);
            // A file that names no version
            var file = Encoding.UTF8.GetBytes("<SettingsContainer xmlns=\"http://schemas.datacontract.org/2004/07/WebMon.Common.Data\">" +
                "<DatabaseSettings><Password>other</Password></DatabaseSettings></SettingsContainer>").Compress();

            // The XML names no SettingsVersion, so the import throws. The unchanged State shows
            // that not even the file's database password was written.
            Assert.Throws<ArgumentOutOfRangeException>(() => Importer(to).ImportSettings(file, All));
            Assert.Equal(before, State(to));
        }

        [Fact]
        public void OtherEditionCarriesTheProxyArrayAddressAndNoProxySections()
        {
            var other = Filled(NewStore(WebMonVersionType.WebMon));
            other.ProxyArrayIpAddress = "127.0.0.1";
            var gateway = Filled(NewStore());
            gateway.ProxyArrayIpAddress = "127.0.0.2";
            var toGateway = NewStore();
            var to = NewStore(WebMonVersionType.WebMon);

            // A WebMon edition file imported into a gateway brings neither the chained proxy
            // password nor the proxy array address. Imported into the same edition, it brings the
            // address.
            Import(other, toGateway, All);
            Import(other, to, All);
            Assert.Null(toGateway.Proxy.ChainedProxyData.Password);
            Assert.Null(toGateway.ProxyArrayIpAddress);
            Assert.Equal("127.0.0.1", to.ProxyArrayIpAddress);

            // A gateway's file holds proxy sections and no address; the other edition takes neither.
            Import(gateway, to, All);
            // The gateway's file holds no address, so the address from the earlier import
            // survives, and its proxy sections are not taken either.
            Assert.Equal("127.0.0.1", to.ProxyArrayIpAddress);
            Assert.Null(to.Proxy.ChainedProxyData.Password);
        }

        [Fact]
        public void FileWithoutCACertificateClearsTheStoredOne()
        {
            // Without an issuer name the raw certificate is not exported.
            var from = NewStore();
            // The default store's certificate has no issuer name, so these bytes are not exported.
            // Importing ProxyHttpsSettings then clears the Filled target's certificate bytes.
            from.ProxyHttps.CACertificate.RawCACertificate = new byte[] { 4 };
            var to = Filled(NewStore());

            Import(from, to, SettingsImporterOptions.ProxyHttpsSettings);

            Assert.Null(to.ProxyHttps.CACertificate.RawCACertificate);
        }

        [Fact]
        public void FileLackingASectionLeavesIt()
        {
            var to = Filled(NewStore());
            var before = State(to);
            // These sections are applied whether or not the file holds them.
            var alwaysApplied = SettingsImporterOptions.GeneralSettings | SettingsImporterOptions.WebCategorizationState |
                SettingsImporterOptions.SafeSearchSettings | SettingsImporterOptions.AntivirusSecurityPolicySettings | SettingsImporterOptions.AlertSettings;

            // The Webmon2013 file holds no sections, and the five always-applied sections are
            // masked out. Every remaining section must therefore be left as it was.
            Importer(to).ImportSettings(SettingsFile(new SettingsContainer { SettingsVersion = SettingsVersion.Webmon2013 }), All & ~alwaysApplied);

            Assert.Equal(before, State(to));
        }

        [Fact]
        public void LogTraceIsOneSharedSourceAtWarning()
        {
            // Two reads must return the same object, so all logging shares one source. That source
            // is named after the importer and filters at Warning.
            Assert.Same(Log.Trace, Log.Trace);
            Assert.Equal("WebMon.SettingsImporter", Log.Trace.Name);
            Assert.Equal(SourceLevels.Warning, Log.Trace.Switch.Level);
        }
    }
}
