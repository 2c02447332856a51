namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
///     Ident/Name data
/// </summary>
public interface IBaseBarcode : IEntitySource
{
    /// <summary>
    ///     Overall name on the barcode
    /// </summary>
    string? FullName { get; }

    /// <summary>
    ///     First name of the form recipient
    /// </summary>
    string? FirstName { get; }

    /// <summary>
    ///     Middle name of the form recipient
    /// </summary>
    string? MiddleName { get; }

    /// <summary>
    ///     Last name of the form recipient
    /// </summary>
    string? LastName { get; }

    /// <summary>
    ///     Suffix of the form recipient name
    /// </summary>
    string? Suffix { get; }

    /// <summary>
    ///     Combined address value
    /// </summary>
    string? FullAddress { get; }

    /// <summary>
    ///     Address street value
    /// </summary>
    string? AddressStreet { get; }

    /// <summary>
    ///     Address city value
    /// </summary>
    string? AddressCity { get; }

    /// <summary>
    ///     Address state value
    /// </summary>
    string? AddressState { get; }

    /// <summary>
    ///     Address zip value
    /// </summary>
    string? AddressZip { get; }

    IEntitySearchResult? GetEntitySearchResult();
    IBaseBarcode GetDisplayBarcode();
}
