/*
 * Stand-in for BarcodeParser.Documents.Base: every parsed document, and those read from a PDF417
 * file that carry an issuer in their header.
 */
using BarcodeParser.Models;

namespace BarcodeParser.Documents.Base;

public abstract class BaseDocument;

public abstract class BasePDF417(Header header) : BaseDocument
{
    public Header Header { get; } = header;
}
