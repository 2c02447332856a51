/*
 * A bound field whose allowed values come from a code table. The table is fetched lazily from the
 * field type spec, unless the config supplies an override, and then cached. Codes returns a sorted
 * copy, ordered by a comparer built from the dynamic code binding's category and order-by
 * settings. When that binding changes, the cached comparer is dropped and CodeBindingsChanged is
 * raised. Restriction checks combine the type spec's operator and values with the binding's
 * restriction property.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Sort;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseCodeField<TValue, TTypeSpec, TCodeBinding, TBinding> : 
    BaseSimpleBoundPrimitiveField<TValue, TTypeSpec, TBinding>, ICategorizedCodeField
    where TTypeSpec : ICodeFieldTypeSpec
    where TCodeBinding : ISharedCodeFieldTypeBinding
    where TBinding : ISimplePrimitiveBinding
{
    // Fields
    private readonly IDynamicCodeBinding<TCodeBinding> _dynamicCodeBinding;
    /// <summary>
    /// Stays null until the first CodeTable read unless the constructor set an override.
    /// </summary>
    private CodeTable? _codeTable;
    /// <summary>
    /// Built on first sort and reset to null when the code binding changes, so the next sort
    /// rebuilds it.
    /// </summary>
    private Comparer<Code>? _comparer;

    //Events
    public event EventHandler? CodeBindingsChanged;

    // Code Field Members
    public bool IsCategorized => !string.IsNullOrEmpty(Category);
    public string? Category => CodeBinding.Category?.Binding;
    public ICollection<Code> Codes
    {
        get
        {
            lock (RootLock)
            {
                if (CodeTable != null)
                {
                    // The codes are copied before sorting, so the table's own collection is not
                    // reordered.
                    var sortedCodes = CodeTable.Codes.ToList();
                    sortedCodes.Sort(Comparer);
                    return sortedCodes;
                }

                // A missing table yields an empty list, not null.
                return new List<Code>();
            }
        }
    }

    /// <summary>
    /// A field with no restriction defaults to Eq.
    /// </summary>
    public ChoiceRestrictionOperator RestrictionOperator => FieldTypeSpec.Restriction?.Operator ?? ChoiceRestrictionOperator.Eq;
    public ICollection<string>? Restrictions => FieldTypeSpec.Restriction?.Values;
    public string? RestrictionProperty => CodeBinding.Restriction;

    /// <summary>
    /// With "=" a code is restricted unless its restriction property holds one of the values, with
    /// "!=" when it does; a field without a restriction property or values restricts nothing.
    /// </summary>
    public bool IsCodeRestricted(Code code)
    {
        if (string.IsNullOrEmpty(RestrictionProperty) || Restrictions == null || Restrictions.Count == 0) return false;

        var isListed = Restrictions.Contains(code.GetCodeProperty(RestrictionProperty));
        // With values {"A","B"} and Eq, a code whose property is "C" is not listed and so is
        // restricted; under any other operator the same code is allowed.
        return RestrictionOperator == ChoiceRestrictionOperator.Eq ? !isListed : isListed;
    }

    // Code Formatting
    public CodeTable? CodeTable
    {
        get
        {
            lock (RootLock)
            {
                // The result is cached by ??=; if the service returns null, the lookup runs again
                // on every read.
                return _codeTable ??= FieldContext.CodeTableService.GetCodeTable(FieldTypeSpec.CodeTable);
            }
        }
    }

    /// <summary>
    /// Read on every access, so it always reflects the binding's latest value.
    /// </summary>
    protected TCodeBinding CodeBinding => _dynamicCodeBinding.Value;

    /// <summary>
    /// Takes no lock itself; Codes reaches it only while holding RootLock.
    /// </summary>
    private Comparer<Code> Comparer => _comparer ??= CreateComparer();

    private CategoryBinding? CategoryBinding => CodeBinding?.Category;
    private IEnumerable<CodeOrderBy>? OrderBy => CodeBinding?.OrderBy;

    private Comparer<Code> CreateComparer()
    {
        var comparer = new CompoundComparer<Code>();

        if (!string.IsNullOrEmpty(CategoryBinding?.Binding))
        {
            // The category comparer goes in first, so codes group by category before the order-by
            // rules apply.
            comparer.Add(new BasicCodeComparer(CategoryBinding));
        }

        // Order-by comparers are added in their configured order after any category comparer.
        foreach (var orderBy in OrderBy!)
        {
            comparer.Add(new BasicCodeComparer(orderBy));
        }

        return comparer;
    }

    private void OnCodeBindingChanged(object? sender, EventArgs e)
    {
        lock (RootLock)
        {
            // Cleared under RootLock so it cannot change while Codes is sorting with it.
            _comparer = null;
        }

        // Raised after the lock is released.
        CodeBindingsChanged?.Invoke(this, EventArgs.Empty);
    }

    // Constructor
    protected BaseCodeField(ILogger<BaseCodeField<TValue, TTypeSpec, TCodeBinding, TBinding>> logger,
        IFieldContext context,
        ICodePrimitiveFieldConfig<TTypeSpec, TBinding, TCodeBinding> fieldConfig, DataType dataType)
        : base(logger, context, fieldConfig, dataType)
    {
        // An override becomes the cached table, so CodeTable never asks the service for it.
        _codeTable = fieldConfig.CodeTableOverride;

        _dynamicCodeBinding = fieldConfig.DynamicCodeBinding;
        // Dispose removes this handler.
        _dynamicCodeBinding.ValueChanged += OnCodeBindingChanged;
    }

    public override void Dispose()
    {
        // Unsubscribing stops the shared dynamic binding from calling back into a disposed field.
        _dynamicCodeBinding.ValueChanged -= OnCodeBindingChanged;
        base.Dispose();
    }
}
