/*
 * Command-line driver that loads a state file into the settings store and composes the
 * SettingsImporter part with it through MEF. It then either writes an exported settings file or
 * imports one and saves the changed state back. The store must be composed into the container
 * before the importer is requested, so that its exported services satisfy the importer's imports.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using WebMon.Common;
using WebMon.Common.Interfaces;
using WebMon.HostStub;

namespace WebMon.Example
{
    /// <summary>
    /// Does the host's part: composes the SettingsImporter part with the stand-in settings
    /// services, then exports or imports a settings file.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Export takes three arguments (export STATE OUT) and import takes four (import IN
            // STATE OPTIONS); anything else prints usage and returns 2.
            var export = args.Length == 3 && args[0] == "export";
            if (!export && !(args.Length == 4 && args[0] == "import"))
            {
                Console.Error.WriteLine("usage: export STATE OUT | import IN STATE OPTIONS");
                return 2;
            }
            // The state path is args[1] for export and args[2] for import; a missing state file
            // loads as an empty store.
            var state = export ? args[1] : args[2];
            var store = HostSettingsStore.Load(state);
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(SettingsImporter.SettingsImporter).Assembly)))
            {
                container.ComposeParts(store);
                var importer = container.GetExportedValue<ISettingsImporter>();
                try
                {
                    if (export)
                        File.WriteAllBytes(args[2], importer.ExportSettings());
                    else
                    {
                        // OPTIONS is parsed by enum name, and as a Flags enum a comma list such as
                        // "ReportSettings, DatabaseSettings" selects several sections; a bad name
                        // throws into the catch below.
                        importer.ImportSettings(File.ReadAllBytes(args[1]), Enum.Parse<SettingsImporterOptions>(args[3]));
                        // State is saved only after the import returns, so a failed import leaves
                        // the state file as it was.
                        store.Save(state);
                    }
                }
                catch (Exception e)
                {
                    // Any failure in reading, parsing, importing, exporting or writing prints its
                    // message and returns 1.
                    Console.Error.WriteLine(e.Message);
                    return 1;
                }
            }
            return 0;
        }
    }
}
