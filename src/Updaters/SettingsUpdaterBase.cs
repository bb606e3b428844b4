/*
 * Abstract contract for steps that change a settings container in place.
 */
using WebMon.Common.Data;

namespace WebMon.SettingsImporter.Updaters
{
    public abstract class SettingsUpdaterBase
    {
        public abstract void UpdateSettings(SettingsContainer container);
    }
}
