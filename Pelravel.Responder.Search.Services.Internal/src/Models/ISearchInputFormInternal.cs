/*
 * Internal search input form that is also an editable form and an entity source, and that can be
 * filled from JSON.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.System.Types;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Internal.Models;

/// <summary>
/// Both LoadValue overloads take a JToken root and a BindingType; the longer one also sets how
/// nulls met in the data are handled, through NodeLoadOptions, and records whether the data came
/// from a barcode.
/// </summary>
public interface ISearchInputFormInternal :
    ISearchInputForm,
    IEditableForm,
    IEntitySource
{
    /// <summary>
    ///     Loads a value in.
    /// </summary>
    /// <param name="root">The root.</param>
    /// <param name="type">The type of data.</param>
    void LoadValue(JToken root, BindingType type);

    /// <summary>
    ///     Loads the value in.
    /// </summary>
    /// <param name="root">The root.</param>
    /// <param name="nodeLoadOptions">Node Loading Options to use, when encountering a null.</param>
    /// <param name="type">The type of data.</param>
    /// <param name="isFromBarcode">If data is from a barcode.</param>
    void LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType type, bool isFromBarcode);
}
