/*
 * Status sink whose WriteLine ignores its input; Instance is the single object.
 */
namespace YahooFinanceGate
{
	class DumpUpdate : IStatusUpdate
	{
		private DumpUpdate()
		{ }

		public static DumpUpdate Instance = new DumpUpdate();

		#region IStatusUpdate Members

		public void WriteLine( string line )
		{ }

		#endregion
	}
}
