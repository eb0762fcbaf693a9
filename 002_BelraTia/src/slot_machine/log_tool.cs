/*
 * Writes a formatted line, prefixed with "[slot_machine]", to standard error.
 */
namespace slot_machine
{
	public static class log_tool
	{
		public static void log( string format_, params object[] args_ )
		{
			System.Console.Error.WriteLine( "[slot_machine] " + string.Format( format_, args_ ) );
		}
	}
}
