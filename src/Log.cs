using System.Diagnostics;

namespace WebMon.SettingsImporter
{
	/// <summary>
	/// One shared TraceSource named after the assembly; Warning is the default level when no
	/// configuration overrides it.
	/// </summary>
	public class Log
	{
		// Static object will be instantiated when a static member is accessed or when any instance member is accessed. 

		static TraceSource traceSource = new TraceSource("WebMon.SettingsImporter", SourceLevels.Warning);

		/// <summary>
		/// Gets the trace source for this assembly.
		/// </summary>
		public static TraceSource Trace
		{
			get
			{
				// Every caller gets the same instance, so listeners and switches configured once
				// apply everywhere.
				return traceSource;
			}
		}
	}
}
