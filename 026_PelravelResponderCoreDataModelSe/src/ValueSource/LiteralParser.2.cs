namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;

public delegate T LiteralParser<T>(string value);
