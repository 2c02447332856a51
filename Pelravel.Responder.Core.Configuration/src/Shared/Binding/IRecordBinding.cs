/*
 * Declares a record binding with a required RecordMetaPath and fixed names for record metadata.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

public interface IRecordBinding : IBinding
{
	public const string IdName = "id";
	public const string MasterIndexIdName = "masterIndexId";
	public const string IsSealedName = "isSealed";
	/// <summary>
	/// Each Path constant is its Name constant with a leading dot, such as ".id" for "id", so
	/// change them in pairs.
	/// </summary>
	public const string IdPath = ".id";
	public const string MasterIndexIdPath = ".masterIndexId";
	public const string IsSealedPath = ".isSealed";

	string RecordMetaPath { get; }
}
