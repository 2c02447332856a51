/*
 * Delegate that formats a value of type T with a pattern string.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public delegate string PrintValueFormatter<T>(T value, string pattern);
