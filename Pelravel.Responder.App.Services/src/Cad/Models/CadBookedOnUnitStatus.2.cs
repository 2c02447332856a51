/*
 * Pairs a booked-on status text with its code, falling back to the code's description when no text
 * is given.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Cad.Models
{
    public readonly struct CadBookedOnUnitStatus(string? status, Code? statusCode)
    {
        public string? Status => status ?? StatusCode?.Description;

        public Code? StatusCode => statusCode;
    }
}
