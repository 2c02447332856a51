/*
 * Wraps one area code as a list item for the monitor-area dialog. At construction it resolves the
 * label of the area's owning agency and whether that agency is the user's own. It then exposes a
 * label that names the agency only for areas of other agencies, plus a text filter over the
 * display value.
 */
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

/// <summary>
/// View model for the monitor area list view item.
/// </summary>
public class CadMonitorAreaViewModel: ViewModelBase, IFilterable
{
    public CadMonitorAreaViewModel(
        Code areaCode,
        CodeTable trustedAgencies,
        string userAgency,
        bool isCoverageArea)
    {
        Code = areaCode;
        Id = areaCode.Id;
        DisplayValue = areaCode.GetAreaDisplayString(isCoverageArea);
        IsCoverageArea = isCoverageArea;
        var agencyKey = areaCode.GetAgencyKey();
        var agencyCode = trustedAgencies.GetCodeById(agencyKey);
        // Agency uses Code1, falls back to DisplayValue when Code1 is null, and is empty when the
        // area's agency key is not among the trusted agencies.
        Agency = agencyCode == null ? string.Empty : agencyCode.Code1 ?? agencyCode.DisplayValue;
        // A failed lookup of the user's agency yields a null Id, which equals the area's agency
        // key only if that key is also null.
        InUsersAgency = trustedAgencies.GetCode("@codesPath", userAgency)?.Id == agencyKey;
    }

    public string Agency { get; }

    public bool InUsersAgency { get; }

    public Code Code { get; }
    
    public string Id { get; }

    public string DisplayValue { get; }

    public bool IsCoverageArea { get; }

    /// <summary>
    /// Areas of the user's own agency show just DisplayValue. Other areas pass DisplayValue and
    /// Agency, in that order, to the resource format.
    /// </summary>
    public string SelectedLabel =>
        !InUsersAgency
            ? string.Format(
                Resources.Cad_AreaWithAgency,
                DisplayValue,
                Agency)
            : DisplayValue;

    public override string ToString() => DisplayValue;

    public bool ContainsText(string filterText)
    {
        // A null or empty filter matches every area.
        return string.IsNullOrEmpty(filterText)
               || FilterUtil.ContainsFilterText(DisplayValue, filterText);
    }
}
