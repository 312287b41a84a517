/*
 * Contract for a sink that accepts one status message per call.
 */
namespace YahooFinanceGate
{
	public interface IStatusUpdate
	{
		void WriteLine( string line );
	}
}
