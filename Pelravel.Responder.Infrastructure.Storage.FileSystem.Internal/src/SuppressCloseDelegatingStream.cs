/*
 * Wraps a stream passed to the base DelegatingStream and overrides Close to do nothing, so a
 * caller handed the wrapper cannot close it with Close.
 */
using System.IO;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database
{
    public class SuppressCloseDelegatingStream : DelegatingStream
    {
        public SuppressCloseDelegatingStream(Stream innerStream) : base(innerStream)
        {
        }

        /// <summary>
        /// Suppress the close call.
        /// </summary>
        public override void Close()
        {
        }
    }
}
