/*
 * Name and address fields shared by every parsed barcode, plus conversion to an entity search
 * result and to a barcode for display.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IBaseBarcode : IEntitySource
{
    string? FullName { get; }
    string? FirstName { get; }
    string? MiddleName { get; }
    string? LastName { get; }
    string? Suffix { get; }
    string? FullAddress { get; }
    string? AddressStreet { get; }
    string? AddressCity { get; }
    string? AddressState { get; }
    string? AddressZip { get; }

    IEntitySearchResult GetEntitySearchResult();

    IBaseBarcode GetDisplayBarcode();
}
