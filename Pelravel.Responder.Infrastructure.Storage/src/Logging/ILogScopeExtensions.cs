/*
 * Adds fluent helpers that tag an ILogScope with storage properties for database reads, writes,
 * loads and unloads. Each helper returns the scope from AddProperty or from another helper, so
 * calls chain. For example, ReadItemOperation(id) sets the Storage category, operation Read,
 * readType ReadItem and then the item id. Composite helpers are built from the basic ones, so
 * renaming a property key in a basic helper changes every composite that uses it.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Logging
{
	/// <summary>
	/// Provide extensions to ILogScope to help with database operations
	/// </summary>
	public static class ILogScopeExtensions
	{
		#region Operation Types

		public enum StorageOperation
		{
			Write,
			Read,
			DatabaseWrite,
			DatabaseRead,
			Load,
			Unload,
			DatabaseLoad,
			DatabaseUnload
		}

		public enum WriteType
		{
			WriteItem,
			DeleteItem,
			DeleteAll
		}

		public enum ReadType
		{
			ReadItem,
			ReadAll
		}

		public enum Database
		{
			LiteDb,
			FileSystemDb
		}

		/// <summary>
		/// Every operation tag goes through here, so each also sets the Storage operation category
		/// before adding the "operation" property.
		/// </summary>
		public static ILogScope Operation(this ILogScope scope, StorageOperation operation)
		{
			return scope
				.OperationCategory(OperationCategory.Storage)
				.AddProperty("operation", operation);
		}

		#endregion

		#region Database Properties

		public static ILogScope DatabaseScope(this ILogScope scope, RepositoryScope databaseScope)
		{
			return scope.AddProperty("databaseScope", databaseScope);
		}

		/// <summary>
		/// This sets the plain Write operation. The DatabaseWrite and DatabaseRead values are set
		/// only by the LiteDb and FileSystemDb helpers below.
		/// </summary>
		public static ILogScope DatabaseWrite(this ILogScope scope)
		{
			return scope.Operation(StorageOperation.Write);
		}

		public static ILogScope DatabaseRead(this ILogScope scope)
		{
			return scope.Operation(StorageOperation.Read);
		}

		public static ILogScope DatabaseWriteType(this ILogScope scope, WriteType writeType)
		{
			return scope.AddProperty("writeType", writeType);
		}

		public static ILogScope DatabaseReadType(this ILogScope scope, ReadType readType)
		{
			return scope.AddProperty("readType", readType);
		}

		public static ILogScope DatabaseType(this ILogScope scope, Database database)
		{
			return scope.AddProperty("databaseType", database);
		}

		#endregion

		#region Specific Operation Types

		public static ILogScope WriteItemOperation(this ILogScope scope)
		{
			return scope.DatabaseWrite().DatabaseWriteType(WriteType.WriteItem);
		}
		
		public static ILogScope RemoveAllOperation(this ILogScope scope)
		{
			return scope.DatabaseWrite().DatabaseWriteType(WriteType.DeleteAll);
		}

		public static ILogScope RemoveItemOperation(this ILogScope scope)
		{
			return scope.DatabaseWrite().DatabaseWriteType(WriteType.DeleteItem);
		}

		/// <summary>
		/// Chains the plain RemoveItemOperation, giving operation Write and writeType DeleteItem,
		/// then adds the item id.
		/// </summary>
		public static ILogScope RemoveItemOperation(this ILogScope scope, string itemId)
		{
			return scope.RemoveItemOperation().ItemId(itemId);
		}

		public static ILogScope ReadAllOperation(this ILogScope scope)
		{
			return scope.DatabaseRead().DatabaseReadType(ReadType.ReadAll);
		}

		public static ILogScope ReadItemOperation(this ILogScope scope)
		{
			return scope.DatabaseRead().DatabaseReadType(ReadType.ReadItem);
		}
		
		/// <summary>
		/// Gives the same tags as ReadItemOperation() plus the item id, by repeating the chain
		/// rather than calling that overload.
		/// </summary>
		public static ILogScope ReadItemOperation(this ILogScope scope, string itemId)
		{
			return scope.DatabaseRead().DatabaseReadType(ReadType.ReadItem).ItemId(itemId);
		}
		
		public static ILogScope LiteDbOperation(this ILogScope scope)
		{
			return scope.DatabaseType(Database.LiteDb);
		}

		/// <summary>
		/// Produces databaseType=LiteDb, then the Storage category with operation=DatabaseRead. The
		/// FileSystemDb helpers follow the same pattern with databaseType=FileSystemDb.
		/// </summary>
		public static ILogScope LiteDbReadOperation(this ILogScope scope)
		{
			return scope.LiteDbOperation().Operation(StorageOperation.DatabaseRead);
		}

		public static ILogScope LiteDbWriteOperation(this ILogScope scope)
		{
			return scope.LiteDbOperation().Operation(StorageOperation.DatabaseWrite);
		}
		
		public static ILogScope FileSystemDbOperation(this ILogScope scope)
		{
			return scope.DatabaseType(Database.FileSystemDb);
		}

		public static ILogScope FileSystemDbReadOperation(this ILogScope scope)
		{
			return scope.FileSystemDbOperation().Operation(StorageOperation.DatabaseRead);
		}

		public static ILogScope FileSystemDbWriteOperation(this ILogScope scope)
		{
			return scope.FileSystemDbOperation().Operation(StorageOperation.DatabaseWrite);
		}

		#endregion

		#region Other Operations

		/// <summary>
		/// Pairs the Load operation with the repository scope being loaded. UnloadOperation does
		/// the same with Unload.
		/// </summary>
		public static ILogScope LoadOperation(this ILogScope scope, RepositoryScope databaseScope)
		{
			return scope.Operation(StorageOperation.Load).DatabaseScope(databaseScope);
		}
		
		public static ILogScope UnloadOperation(this ILogScope scope, RepositoryScope databaseScope)
		{
			return scope.Operation(StorageOperation.Unload).DatabaseScope(databaseScope);
		}

		/// <summary>
		/// The path helpers add the given string as a property without any check of its value.
		/// </summary>
		public static ILogScope DirectoryPath(this ILogScope scope, string directoryPath)
		{
			return scope.AddProperty("directoryPath", directoryPath);
		}

		public static ILogScope FilePath(this ILogScope scope, string filePath)
		{
			return scope.AddProperty("filePath", filePath);
		}

		public static ILogScope TempFilePath(this ILogScope scope, string tempFilePath)
		{
			return scope.AddProperty("tempFilePath", tempFilePath);
		}

		#endregion
	}
}
