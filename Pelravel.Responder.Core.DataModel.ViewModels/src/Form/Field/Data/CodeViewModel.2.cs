using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

[SuppressMessage("ReSharper", "NonReadonlyMemberInGetHashCode")]
public class CodeViewModel : ViewModelBase, IFilterable
{
    private readonly Func<string> _primaryDisplay;
    private readonly Func<string> _secondaryDisplay;
    private readonly Func<string> _category;
    private string _group;
    private string _primaryLabel;
    private string _secondaryLabel;
    private bool? _isSelected;

    public event EventHandler<CodeViewModel> IsSelectedChanged;

    public CodeViewModel(Code code, Func<string> primaryDisplay, Func<string> secondaryDisplay, Func<string> category)
    {
        _primaryDisplay = primaryDisplay;
        _secondaryDisplay = secondaryDisplay;
        _category = category;

        Code = code;
        SetStrings();
    }

    /// <summary>
    /// The code symbol associated with the code
    /// </summary>
    public Code Code { get; }

    /// <summary>
    /// If the code is part of a category, this represents that category
    /// </summary>
    public string Group
    {
        get => _group;
        set => SetProperty(ref _group, value);
    }

    /// <summary>
    /// The primary label that will be displayed
    /// </summary>
    public string PrimaryLabel
    {
        get => _primaryLabel;
        set => SetProperty(ref _primaryLabel, value);
    }

    /// <summary>
    /// The secondary label that will be displayed
    /// </summary>
    public string SecondaryLabel
    {
        get => _secondaryLabel;
        set => SetProperty(ref _secondaryLabel, value);
    }

    /// <summary>
    /// Indicates the state of the code value with regards to
    /// the primitive field it is attached to.  This can be set
    /// via the UI, or directly from updates from the data model.
    /// 
    /// - A null in this case indicates no change, desirable when
    ///   one has multi select enabled
    /// </summary>
    public bool? IsSelected
    {
        get => _isSelected;
        set
        {
            if (SetProperty(ref _isSelected, value)) IsSelectedChanged?.Invoke(this, this);
        }
    }

    public bool IsValid => Code.IsValid();

    public void SetIsSelectedWithoutRaiseToModel(bool value) => SetProperty(ref _isSelected, value, nameof(IsSelected));

    public void SetStrings()
    {
        Group = _category();
        PrimaryLabel = _primaryDisplay();
        SecondaryLabel = _secondaryDisplay();
    }

    public override string ToString()
    {
        return PrimaryLabel;
    }

    public bool ContainsText(string filterText) =>
        string.IsNullOrEmpty(filterText) ||
        IsFilterMatch(filterText, PrimaryLabel) ||
        IsFilterMatch(filterText, SecondaryLabel) ||
        IsFilterMatch(filterText, Group);

    public bool IsSimpleCode() => string.IsNullOrWhiteSpace(Group) && string.IsNullOrWhiteSpace(SecondaryLabel);

    private bool IsFilterMatch(string filterText, string propertyValue) =>
        !string.IsNullOrWhiteSpace(propertyValue) &&
        propertyValue.Contains(filterText, StringComparison.InvariantCultureIgnoreCase);

    protected bool Equals(CodeViewModel other)
    {
        return Equals(Code.Id, other.Code.Id);
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((CodeViewModel)obj);
    }

    public override int GetHashCode()
    {
        if (Code is null) return 0;
        return Code.GetHashCode();
    }
}
