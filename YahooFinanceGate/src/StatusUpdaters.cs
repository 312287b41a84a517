/*
 * Chooses which status sink receives progress messages: Current starts as the console sink, and
 * WriteLine does nothing when Current is null.
 */
namespace YahooFinanceGate
{
	public static class StatusUpdaters
	{
		public static IStatusUpdate Current = StatusUpdaters.ConsoleOut;
		public static IStatusUpdate DebugOut { get { return DebugUpdate.Instance; } }
		public static IStatusUpdate ConsoleOut { get { return ConsoleUpdate.Instance; } }
		public static IStatusUpdate DumpOut { get { return DumpUpdate.Instance; } }

		public static void WriteLine( string line )
		{
			if ( Current == null )
				return;
			Current.WriteLine( line );
		}
	}
}
