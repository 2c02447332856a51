/*
 * A plain mutable record that links a result id to an input id, with an optional expiry; the empty
 * constructor lets the properties be set afterwards.
 */
using System;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchResultReference
{
    public string ResultId { get; set; }
    public string InputId { get; set; }
    public DateTimeOffset? ExpiryDateTime { get; set; }

    public SearchResultReference(string resultId, string inputId, DateTimeOffset? expiryDateTime)
    {
        ResultId = resultId;
        InputId = inputId;
        ExpiryDateTime = expiryDateTime;
    }

    public SearchResultReference(){}
}
