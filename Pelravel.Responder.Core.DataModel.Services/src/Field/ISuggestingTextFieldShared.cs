/*
 * Optional Select setting shared by suggesting text fields.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface ISuggestingTextFieldShared
{
	string? Select { get; }
}
