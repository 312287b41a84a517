/*
 * Status sink that prints each line to standard output; the private constructor leaves Instance as
 * the only object.
 */
using System;

namespace YahooFinanceGate
{
	class ConsoleUpdate : IStatusUpdate
	{
		private ConsoleUpdate()
		{ }

		public static ConsoleUpdate Instance = new ConsoleUpdate();

		#region IStatusUpdate Members

		public void WriteLine( string line )
		{
			Console.Out.WriteLine( line );
		}

		#endregion
	}
}
