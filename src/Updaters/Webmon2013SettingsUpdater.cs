/*
 * Overwrites a settings container's logging, detailed data retention and remote filtering values
 * with fixed defaults, replacing whatever it held.
 */
using System.Collections.Generic;
using System.Linq;
using WebMon.Common.Data;

namespace WebMon.SettingsImporter.Updaters
{
    public sealed class Webmon2013SettingsUpdater : SettingsUpdaterBase
    {
        public override void UpdateSettings(SettingsContainer container)
        {
            // Replacing the whole options object drops any existing exclusion or full-URL lists
            // instead of merging with them.
            container.LoggingOptions = new LoggingOptions
            {
                Status = LoggingStatus.LogAllData,
                ExcludedCategories = Enumerable.Empty<string>(),
                ExcludedDomains = Enumerable.Empty<string>(),
                ExcludedEntities = Enumerable.Empty<LoggingEntity>(),
                FullUrlCategories = Enumerable.Empty<string>(),
                FullUrlDomains = Enumerable.Empty<string>(),
                FullUrlEntities = Enumerable.Empty<LoggingEntity>()
            };

            // Fixed value that discards any earlier retention setting.
            container.DetailedDataRetentionSettings = 100;
            // A new empty list, so no prior remote filtering policy survives.
            container.RemoteFilteringPolicies = new List<RemoteFilteringPolicyData>();
        }
    }
}
