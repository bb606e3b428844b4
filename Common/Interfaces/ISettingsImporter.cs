namespace WebMon.Common.Interfaces
{
    /// <summary>
    /// Exports all settings into one compressed file and imports such a file.
    /// </summary>
    public interface ISettingsImporter
    {
        byte[] ExportSettings();
        void ImportSettings(byte[] settings, SettingsImporterOptions options);
    }
}
