/*
 * Wraps one area code for the monitor areas dialog and works out, once at construction, its
 * display text, its agency label and whether it belongs to the user's agency. The agency label is
 * the trusted agency's Code1, or else its display value, and is empty when the agency is not
 * found. Areas of other agencies show the agency beside their name in SelectedLabel, and
 * ContainsText lets text filtering match on the display value.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;

[SuppressMessage("Major Bug", "S4035:Classes implementing \"IEqualityComparer\" should be sealed",
    Justification = "ObservableCollection uses the type")]
public class CadMonitorAreaViewModel : BaseViewModel, IFilterable
{
    public CadMonitorAreaViewModel(Code areaCode, CodeTable? trustedAgencies, string userAgency, bool isCoverageArea)
    {
        Code = areaCode;
        Id = areaCode.Id;
        DisplayValue = areaCode.GetAreaDisplayString(isCoverageArea);
        IsCoverageArea = isCoverageArea;

        var agencyKey = areaCode.GetAgencyKey();
        var agencyCode = trustedAgencies?.GetCodeById(agencyKey);
        Agency = agencyCode != null ? agencyCode.Code1 ?? agencyCode.DisplayValue : string.Empty;

        // Compares the id of the code found for the user's agency with this area's agency key.
        InUsersAgency = trustedAgencies?.GetCode("@codesPath", userAgency)?.Id == agencyKey;
    }

    public string Agency { get; }
    public bool InUsersAgency { get; }

    public Code Code { get; }

    public string Id { get; }

    public string DisplayValue { get; }

    public bool IsCoverageArea { get; }

    public string SelectedLabel => InUsersAgency ? DisplayValue : string.Format(Resources.Cad_AreaWithAgency, DisplayValue, Agency);

    public override string ToString() => DisplayValue;

    public bool ContainsText(string filterText)
    {
        // An empty or null filter matches every area.
        return string.IsNullOrEmpty(filterText) || DisplayValue.ContainsFilterText(filterText);
    }
}
