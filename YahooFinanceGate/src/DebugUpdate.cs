/*
 * Status sink that discards every line; Instance is its only object.
 */
namespace YahooFinanceGate
{
	class DebugUpdate : IStatusUpdate
	{
		private DebugUpdate()
		{ }

		public static DebugUpdate Instance = new DebugUpdate();

		#region IStatusUpdate Members

		public void WriteLine( string line )
		{ }

		#endregion
	}
}
