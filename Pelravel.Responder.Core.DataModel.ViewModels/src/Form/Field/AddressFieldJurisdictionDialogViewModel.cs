/*
 * Lets the user give the address a CAD area, sector and beat before it is accepted. When the value
 * has boundaries, they are listed and picking one through ChooseSelectedJurisdictionCommand sets
 * the keys. When it has none, a jurisdiction form is built and the keys are read from it on
 * submit. Both paths end in SetJurisdiction. It writes the keys into the shared value, stores the
 * value through the dialog parameter, then closes the address dialog and this one.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Windows.Input;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldJurisdictionDialogViewModel
    : BaseSimpleFormDialogViewModel<AddressFieldJurisdictionFormViewModel, IAddressFieldManualInputForm>
{
    private readonly IAddressFieldManualInputFormFactory _formFactory;
    private AddressFieldValueViewModel _value;
    private IReadOnlyCollection<IGisCadBoundaryViewModel> _cadBoundaries;
    private AddressFieldDialogParameter _parameter;
    private ActionCommandBase _chooseJurisdictionCommand;

    /// <summary>
    /// Decides whether the view shows the boundary list or the manual form.
    /// </summary>
    private bool _hasJurisdictions;

    public AddressFieldJurisdictionDialogViewModel(ILogger<AddressFieldJurisdictionDialogViewModel> logger,
        IUiContext uiContext,
        IAddressFieldManualInputFormFactory formFactory)
        : base(logger, uiContext, null)
    {
        _formFactory = formFactory;
        Title = Resources.DataModel_SelectJurisdiction;
    }

    protected override UserAction SubmitAction => UserAction.GisLocationPopupConfirm;

    public bool HasJurisdictions
    {
        get => _hasJurisdictions;
        private set => SetProperty(ref _hasJurisdictions, value);
    }

    public AddressFieldValueViewModel Value
    {
        get => _value;
        private set => SetProperty(ref _value, value);
    }

    public IReadOnlyCollection<IGisCadBoundaryViewModel> CadBoundaries
    {
        get => _cadBoundaries;
        private set => SetProperty(ref _cadBoundaries, value);
    }

    /// <summary>
    /// The command parameter is the boundary view model picked from CadBoundaries.
    /// </summary>
    public ICommand ChooseSelectedJurisdictionCommand => _chooseJurisdictionCommand ??
                                                         (_chooseJurisdictionCommand =
                                                             CreateCommand(UserAction.GisLocationPopupOk, ChooseJurisdiction));

    private void ChooseJurisdiction(object param)
    {
        // Any other parameter type, or null, is ignored and both dialogs stay open.
        if (param is IGisCadBoundaryViewModel model)
        {
            var boundary = model.Boundary;
            SetJurisdiction(boundary.AreaKey, boundary.SectorKey, boundary.BeatKey);
        }
    }

    private void UseManualJurisdiction()
    {
        // The keys come from what was typed into the jurisdiction form.
        var addressValue = Form.ToAddressValue();
        SetJurisdiction(addressValue.CadAreaKey, addressValue.CadSectorKey, addressValue.CadBeatKey);
    }

    /// <summary>
    /// Writing the keys into the shared value first means ToValue already carries them when it is
    /// stored. Both dialogs are closed only after that, so a closed dialog never leaves a value
    /// unsaved.
    /// </summary>
    private void SetJurisdiction(string areaKey, string sectorKey, string beatKey)
    {
        Value.CadAreaKey = areaKey;
        Value.CadSectorKey = sectorKey;
        Value.CadBeatKey = beatKey;
        _parameter.SetValue(Value.ToValue());
        _uiContext.DialogService.Close<AddressFieldDialogViewModel>();
        Close();
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        _parameter = p.Get<AddressFieldDialogParameter>("AddressFieldParameters");
        // This is the same value object the address dialog edited, so the keys set here land on
        // it.
        Value = p.Get<AddressFieldValueViewModel>("AddressValue");

        // With null boundaries the lifted comparison gives false, as it does for an empty
        // collection, so both lead to the manual form.
        HasJurisdictions = Value.CadBoundaries?.Count > 0;
        if (HasJurisdictions)
        {
            CadBoundaries = Value.CadBoundaries.Select(CreateBoundaryViewModel).ToArray();
        }
        else
        {
            // The form is built only on the no-boundary path, so Form stays unset while the list
            // is shown.
            var jurisdictionForm = _formFactory.CreateJurisdictionForm(_parameter.Field);
            InitialiseForm(jurisdictionForm);
        }
    }

    protected override AddressFieldJurisdictionFormViewModel CreateSimpleForm(IAddressFieldManualInputForm form)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<AddressFieldJurisdictionFormViewModel,
            IAddressFieldManualInputForm>(form);
    }

    private IGisCadBoundaryViewModel CreateBoundaryViewModel(IGisCadBoundary model)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<IGisCadBoundaryViewModel, IGisCadBoundary>(model);
    }

    /// <summary>
    /// Submit from the form takes the typed keys. A boundary chosen from the list goes through
    /// ChooseSelectedJurisdictionCommand instead.
    /// </summary>
    protected override void OnSubmit()
    {
        UseManualJurisdiction();
    }
}
