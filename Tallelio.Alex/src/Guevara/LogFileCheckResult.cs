namespace Tallelio.Guevara
{
	/// <summary>
	/// Check the indicated file 
	/// </summary>
	internal enum LogFileCheckResult{
		/// <summary>
		/// Create writes a new log file, Append adds to an existing one.
		/// </summary>
		Create,
		Append,
		Cancel,
		Error,
	}
}
