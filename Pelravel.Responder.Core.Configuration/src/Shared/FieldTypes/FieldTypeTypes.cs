/*
 * Names every field type and declares settings interfaces for some of them: FieldTypeType gives
 * each of its twenty-seven types a camelCase string, and each settings interface extends
 * IFieldTypeSpec with options for one kind, such as proximity and lookup for addresses or labels
 * and a default for booleans.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    /// <summary>
    /// Numeric values follow declaration order, which is not alphabetical, e.g.
    /// DependentMultiselectChoice is 5 and DependentChoice 6; adding members at the end keeps
    /// existing numbers.
    /// </summary>
    public enum FieldTypeType
    {
        // Primitives
        [EnumMember(Value = "address")]
        Address,

        [EnumMember(Value = "boolean")]
        Boolean,

        [EnumMember(Value = "choice")]
        Choice,

        [EnumMember(Value = "comment")]
        Comment,

        [EnumMember(Value = "date")]
        Date,

        [EnumMember(Value = "dependentMultiselectChoice")]
        DependentMultiselectChoice,

        [EnumMember(Value = "dependentChoice")]
        DependentChoice,

        [EnumMember(Value = "integer")]
        Integer,

        [EnumMember(Value = "location")]
        Location,

        [EnumMember(Value = "multiselectChoice")]
        MultiselectChoice,

        [EnumMember(Value = "photos")]
        Photos,

        [EnumMember(Value = "real")]
        Real,

        [EnumMember(Value = "signature")]
        Signature,

        [EnumMember(Value = "text")]
        Text,

        [EnumMember(Value = "time")]
        Time,

        [EnumMember(Value = "timestamp")]
        Timestamp,

        [EnumMember(Value = "yearMonth")]
        YearMonth,

        [EnumMember(Value = "multiselectText")]
        MultiselectText,

        [EnumMember(Value = "listItemChoice")]
        ListItemChoice,

        [EnumMember(Value = "multiselectListItemChoice")]
        MultiselectListItemChoice,

        [EnumMember(Value= "suggestingText")]
        SuggestingText,

        [EnumMember(Value = "dependentSuggestingText")]
        DependentSuggestingText,

        [EnumMember(Value = "multiselectSuggestingText")]
        MultiselectSuggestingText,

        [EnumMember(Value = "dependentMultiselectSuggestingText")]
        DependentMultiselectSuggestingText,

        [EnumMember(Value = "age")]
        Age,

        [EnumMember(Value = "measurement")]
        Measurement,

        [EnumMember(Value = "richText")]
        RichText,
    }

    public interface IAddressFieldTypeSpec : IFieldTypeSpec
    {
        AddressFieldTypeProximity Proximity { get; }

        LookupType LookupType { get; }

        bool LookupBoundaries { get; }
    }

    public interface IAgeFieldTypeSpec : IFieldTypeSpec
    {
        AgeFieldTypeVariant Variant { get; }
    }

    public interface IBooleanFieldTypeSpec : IFieldTypeSpec
    {
        /// <summary>
        /// Each label is nullable and paired with a nullable collection of translations.
        /// </summary>
        string? TrueLabel { get; }

        ICollection<Translation>? TrueLabelTranslations { get; }

        string? FalseLabel { get; }

        ICollection<Translation>? FalseLabelTranslations { get; }

        /// <summary>
        /// Nullable, so a boolean field can have no default at all, distinct from a default of
        /// false.
        /// </summary>
        bool? Default { get; }
    }

    /// <summary>
    /// Adds settable, nullable PrimaryDisplay and SecondaryDisplay strings to the shared code
    /// binding.
    /// </summary>
    public interface IChoiceFieldTypeCodeBinding : ISharedCodeFieldTypeBinding
    {
        string? PrimaryDisplay { get; set; }

        string? SecondaryDisplay { get; set; }
    }


    /// <summary>
    /// TCodeBinding is covariant because it only appears as output, while TTranslatedBinding stays
    /// invariant since ICollection&lt;T&gt; also takes T as input; so
    /// ICodeBindingTypeSpec&lt;IChoiceFieldTypeCodeBinding, X&gt; converts to
    /// ICodeBindingTypeSpec&lt;ISharedCodeFieldTypeBinding, X&gt;.
    /// </summary>
    public interface ICodeBindingTypeSpec<out TCodeBinding, TTranslatedBinding>
        where TCodeBinding : ISharedCodeFieldTypeBinding
        where TTranslatedBinding : TranslatedSharedFieldTypeCodeBinding
    {
        /// <summary>
        /// Nullable, whereas CodeBindingTranslations is declared non-nullable.
        /// </summary>
        TCodeBinding? CodeBinding { get; }

        ICollection<TTranslatedBinding> CodeBindingTranslations { get; }
    }

    public interface ICodeFieldTypeSpec : IFieldTypeSpec
    {
        /// <summary>
        /// CodeTable is non-nullable while the ChoiceRestriction is optional.
        /// </summary>
        string CodeTable { get; }

        ChoiceRestriction? Restriction { get; }
    }

    public interface IDateFieldTypeSpec : IFieldTypeSpec
    {
        DateFieldTypeProximity Proximity { get; }

        /// <summary>
        /// Bounds are strings, not dates, and either may be null; their format is not fixed by this
        /// interface.
        /// </summary>
        string? MinValue { get; }

        string? MaxValue { get; }
    }
}
