using System;

namespace Pelravel.Responder.Infrastructure.Storage.Database
{
	/// <summary>
	/// Define the abstraction of the database format for FileSystemDB. This is used to determine if the database and version is compatible, and
	/// if needed we can define a migrations path to upgrade a file system database between versions and determine exactly what upgrade plans
	/// and operations to execute. Most compatible changes will be kept to adding new types/json objects, and when something is removed from the
	/// database, the type to be removed will be renamed and kept (with a potentially readonly interface). Renaming types to keep original but add version
	/// numbers, and then capturing upgrade workflows for those formats until a major release can make breaking changes like this and cut off that unused
	/// type.
	/// </summary>
	public class DatabaseFormat
	{
		public string Database { get; set; }
		public string Version { get; set; }

		public bool Equals(DatabaseFormat other)
		{
			return other != null && Database == other.Database && Version == other.Version;
		}

		public override string ToString()
		{
			return "Database: " + Database + " Version: " + Version;
		}
	}

	public class DatabaseFormatException : StorageException
	{
		public string ExpectedFormat { get; }
		public string ActualFormat { get; }

		public DatabaseFormatException(RepositoryScope databaseScope, string expectedFormat, string actualFormat)
			: base(databaseScope, $"Unexpected {databaseScope} Database format: expected {expectedFormat} but found {actualFormat}")
		{
			ExpectedFormat = expectedFormat;
			ActualFormat = actualFormat;
		}
	}
}
