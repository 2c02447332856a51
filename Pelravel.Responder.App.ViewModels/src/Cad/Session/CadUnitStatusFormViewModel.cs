/*
 * Builds the form view model and keeps the status field apart from the other fields. GetFormFields
 * leaves form.StatusField out of the generic field list. GenerateFields then creates the dedicated
 * CadUnitStatusFieldViewModel, calls Init on it and puts it first. DisplayFields returns the other
 * fields without it, so a view can lay the status picker out separately.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public class CadUnitStatusFormViewModel : BaseSimpleFormViewModel<ICadUnitStatusForm>
{
    private readonly ICadCodedValueSource _codedValueSource;
    private CadUnitStatusFieldViewModel _unitStatus;

    public CadUnitStatusFormViewModel(
        ILogger<CadUnitStatusFormViewModel> logger,
        IFormViewModelContext formViewModelContext,
        ICadCodedValueSource codedValueSource)
        : base(logger, formViewModelContext)
    {
        _codedValueSource = codedValueSource;
    }

    /// <summary>
    /// Each field is compared with the current UnitStatus; while UnitStatus is still null, every
    /// field is returned.
    /// </summary>
    public IEnumerable<IBaseFieldViewModel> DisplayFields => Fields.Where(x => !Equals(x, UnitStatus));

    public CadUnitStatusFieldViewModel UnitStatus
    {
        get => _unitStatus;
        private set => SetProperty(ref _unitStatus, value);
    }

    protected override IEnumerable<IField> GetFormFields(ICadUnitStatusForm form)
    {
        // Without this exclusion the status field would be generated twice, once by the base
        // generation and once in GenerateFields.
        return ((IRootNode<IField>)form).Children.Where(x => !Equals(x, form.StatusField));
    }

    protected override ObservableCollection<IBaseFieldViewModel> GenerateFields(ICadUnitStatusForm form)
    {
        var fields = base.GenerateFields(form);

        UnitStatus = new CadUnitStatusFieldViewModel(form.StatusField, this, Context, _codedValueSource);
        // Init runs before the field is added to the collection, at index 0 ahead of the base
        // fields.
        UnitStatus.Init();
        fields.Insert(0, UnitStatus);

        return fields;
    }
}
