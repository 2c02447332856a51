using System.Threading;
using Pelravel.Responder.Infrastructure.Storage.Encryption;

namespace Pelravel.Responder.Infrastructure.Storage.Logging
{
	/// <summary>
	/// Make sure the logging implementation doesn't have a dependency on the ILogService interface - which would cause a circular dependency,
	/// but will still correctly store/restore the log when using encrypted storage. Since there is only ever a single instance of the logging
	/// encryption, this is done statically.
	/// </summary>
	public static class LoggingStreamEncryption
	{
		private static readonly ManualResetEvent s_availableStreamEncryption = new(false);

		#region Private Fields

		private static IStreamEncryption s_streamEncryption;

		#endregion

		#region Public Methods

		public static void Set(IStreamEncryption streamEncryption)
		{
			s_streamEncryption = streamEncryption;

			s_availableStreamEncryption.Set();
		}

		public static IStreamEncryption Get()
		{
			s_availableStreamEncryption.WaitOne();

			return s_streamEncryption;
		}

		#endregion
	}
}
