/*
 * Supplies a settings update step whose override leaves the passed container unchanged.
 */
using WebMon.Common.Data;


namespace WebMon.SettingsImporter.Updaters
{
   public class WebMon2012R2SettingsUpdater : SettingsUpdaterBase
   {
      public override void UpdateSettings(SettingsContainer container)
      {
      }
   }
}
