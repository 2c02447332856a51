/*
 * Delegate that turns a literal's string text into a value of type T.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;

public delegate T LiteralParser<T>(string value);
