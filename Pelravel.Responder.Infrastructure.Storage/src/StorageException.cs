/*
 * Exception that carries a repository scope alongside its message, with or without an inner
 * exception, so catchers can tell which database scope the error concerns.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using System;

namespace Pelravel.Responder.Infrastructure.Storage
{
    public class StorageException : Exception
    {
        public StorageException(RepositoryScope databaseScope, string message)
            : base(message)
        {
            DatabaseScope = databaseScope;
        }

        public StorageException(RepositoryScope databaseScope, string message, Exception exception)
            : base(message, exception)
        {
            DatabaseScope = databaseScope;
        }

        public RepositoryScope DatabaseScope { get; }
    }
}
