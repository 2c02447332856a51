/*
 * Checks the rule layer under the forms. It covers the path and variable expression grammar, age
 * and height parsing, height binding, first-match dynamic modes, calculations the user can
 * override, culture-independent number literals, a removed field's calculation, and the comparison
 * conditions. Spec variants are made by replacing one exact fragment of FormSpecJson.Spec, which
 * only takes effect if the text matches.
 */
using System.Globalization;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Util;
using Xunit;
using static Pelravel.Responder.Tests.Mapping.MappingTestHost;

namespace Pelravel.Responder.Tests.DataModel;

public class FormRuleTests
{
    /// <summary>
    /// ".." gives Parent, a leading "/" gives Root and "." gives Current; each name gives a Field.
    /// A ":" suffix's type follows its name. For example, "../make:code" gives Parent, Field:make
    /// and a choice component "code".
    /// </summary>
    [Theory]
    [InlineData("../dob", "Parent,Field:dob", null, null)]
    [InlineData("/main/surname", "Root,Field:main,Field:surname", null, null)]
    [InlineData(".", "Current", null, null)]
    [InlineData("../make:code", "Parent,Field:make", PathSuffix.SuffixType.ChoiceComponent, "code")]
    [InlineData("weight:max", "Field:weight", PathSuffix.SuffixType.RangeComponent, "max")]
    [InlineData("place:city", "Field:place", PathSuffix.SuffixType.AddressComponent, "city")]
    [InlineData("../vehicles:count", "Parent,Field:vehicles", PathSuffix.SuffixType.ListComponent, "count")]
    [InlineData("subject:isSealed", "Field:subject", PathSuffix.SuffixType.SealedComponent, "isSealed")]
    public async Task Expressions_ParseIntoPathsAndSuffixes(string text, string components, PathSuffix.SuffixType? suffixType, string? suffixName)
    {
        await using var host = new DataModelTestHost();

        var expression = Assert.IsAssignableFrom<IPathExpression>(host.Get<IExpressionFactory>().ParseExpression(text));

        // Each component is rendered as its type, or as type:field name, and the components are
        // joined with commas.
        Assert.Equal(components, string.Join(",", expression.Path.Components.Select(c => c.Type + (c.FieldName == null ? "" : ":" + c.FieldName))));
        Assert.Equal(suffixType, expression.PathSuffix?.Type);
        Assert.Equal(suffixName, expression.PathSuffix?.Name);
    }

    [Theory]
    [InlineData("$agencyState")]
    [InlineData("$currentUserLastName")]
    public async Task Expressions_ParseVariables(string text)
    {
        await using var host = new DataModelTestHost();

        // The variable name keeps its leading "$".
        Assert.Equal(text, Assert.IsAssignableFrom<IVariableExpression>(host.Get<IExpressionFactory>().ParseExpression(text)).VariableName);
    }

    /// <summary>
    /// Each row breaks one rule: two names with no separator, a trailing slash, a bare "$", an
    /// empty suffix, and a path after a variable.
    /// </summary>
    [Theory]
    [InlineData("surname name")]
    [InlineData("../")]
    [InlineData("$")]
    [InlineData("dob:")]
    [InlineData("$agencyState/surname")]
    public async Task Expressions_RejectWhatTheGrammarDoesNotHold(string text)
    {
        await using var host = new DataModelTestHost();

        Assert.Throws<ExpressionParseException>(() => host.Get<IExpressionFactory>().ParseExpression(text));
    }

    /// <summary>
    /// A single number sets Min and Max to the same value, and "20-40" is trimmed and read as a
    /// range. "NB" is valid with no numbers, while 0, negative numbers and unknown symbols are
    /// rejected.
    /// </summary>
    [Theory]
    [InlineData("34", true, 34L, null, false)]
    [InlineData(" 20-40 ", true, 20L, 40L, true)]
    [InlineData("NB", true, null, null, false)]
    [InlineData("0", false, 0L, null, false)]
    [InlineData("-3", false, -3L, null, false)]
    [InlineData("XX", false, null, null, false)]
    public void Ages_ParseNumbersSymbolsAndRanges(string text, bool valid, long? min, long? max, bool isRange)
    {
        Assert.Equal(valid, AgeRangeValue.TryParseValid(text, true, out var age));
        Assert.Equal(min, age.Min);
        // For a single age, Max is expected to equal Min.
        Assert.Equal(isRange ? max : min, age.Max);
        Assert.Equal(isRange, age.IsRange);
        if (text == "NB")
            Assert.Equal(AgeType.NewBorn, age.MinValue.AgeType);
    }

    /// <summary>
    /// Feet and inches give 5 × 12 + 11 = 71, and "511" is read the same way. "71" is already
    /// inches, and 6' gives 72.
    /// </summary>
    [Theory]
    [InlineData("5'11\"", 71L)]
    [InlineData("511", 71L)]
    [InlineData("71", 71L)]
    [InlineData("6'", 72L)]
    public void Heights_ParseFeetAndInchesShorthandAndInches(string text, long inches)
    {
        Assert.True(HeightMeasurementValue.TryParseValid(text, false, out var height));
        Assert.Equal(inches, height.Min);
    }

    [Fact]
    public async Task Heights_LoadFromJsonAsTotalInchesAndSaveBack()
    {
        // Turns weight into an exact height in inches without a range.
        await using var host = new DataModelTestHost(FormSpecJson.Spec.Replace(
            """{ "type": "measurement", "name": "weight", "copyable": true, "variant": "weightInPoundsExact", "minValue": 50, "maxValue": 500 }""",
            """{ "type": "measurement", "name": "weight", "copyable": true, "variant": "heightInInchesExact" }"""));
        var form = host.CreateForm(data: JObject.Parse("""{ "weight": 130 }"""));

        var height = form.Field<IRangeField>("main/weight");
        // The stored 130 is read as total inches, becoming the value's Min, and is saved back as
        // 130.
        Assert.Equal(130L, height.Value!.Min);
        Assert.Equal(130, (int?)form.ConvertToJson()["weight"]);
    }

    [Fact]
    public async Task Modes_TakeTheFirstConditionThatHoldsElseTheDefault()
    {
        // Appends a second dynamic-mode entry, read-only while dob is populated, after the
        // existing optional entry.
        await using var host = new DataModelTestHost(FormSpecJson.Spec.Replace(
            "\"mode\": { \"value\": \"optional\", \"blocksOnly\": null } }],",
            "\"mode\": { \"value\": \"optional\", \"blocksOnly\": null } }, { \"condition\": { \"type\": \"populated\", " +
            "\"path\": \"../dob\" }, \"mode\": { \"value\": \"readOnly\", \"blocksOnly\": null } }],"));
        var form = host.CreateForm();
        var alias = form.Field<IField>("main/alias");

        // With only dob set, the appended read-only entry holds, so the alias shows but cannot be
        // edited.
        form.Field<IPrimitiveField>("main/dob").SetValueFromEdit("1990-06-16");
        Assert.True(alias.IsVisible);
        Assert.False(alias.IsEditable);

        // Once surname is set, the earlier optional entry also holds and wins because it comes
        // first.
        form.Field<IPrimitiveField>("main/surname").SetValueFromEdit("Smith");
        Assert.True(alias.IsEditable);

        form.Field<IPrimitiveField>("main/dob").SetValueFromEdit("");
        form.Field<IPrimitiveField>("main/surname").SetValueFromEdit("");
        // With neither value set, no entry holds and the default mode hides the alias.
        Assert.False(alias.IsVisible);
    }

    [Fact]
    public async Task Calculation_FollowsItsSourceUntilTheUserTakesTheFieldOver()
    {
        await using var host = new DataModelTestHost();
        // A stored value that differs from what the calculation would give is kept on load.
        var stored = host.CreateForm(data: JObject.Parse("""{ "surname": "Smith", "displayName": "Jo Smith" }"""));
        Assert.Equal("Jo Smith", stored.Field<ITextField>("main/displayName").Value);

        var form = host.CreateForm();
        var surname = form.Field<ITextField>("main/surname");
        var displayName = form.Field<ITextField>("main/displayName");
        surname.SetValueFromEdit("Smith");
        // Until the user edits the field, it follows each change of its source.
        surname.SetValueFromEdit("Smyth");
        Assert.Equal("Smyth", displayName.Value);

        // After the user's own edit, later source changes no longer overwrite the field.
        displayName.SetValueFromEdit("Jo");
        surname.SetValueFromEdit("Jones");
        Assert.Equal("Jo", displayName.Value);
    }

    [Fact]
    public void NumberLiterals_ReadAsTheSpecWritesThemWhateverTheUsersCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as the decimal separator, so a culture-dependent parse would misread
        // "12.5".
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(12.5, LiteralParser.ParseNumber("12.5"));
        }
        finally
        {
            // Restored in finally, so a failing assertion cannot leave later tests under de-DE.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task RemovedField_ClearedByItsCalculation_ComesBackEmpty()
    {
        // Adds a dynamic mode that removes displayName while dob is populated.
        await using var host = new DataModelTestHost(FormSpecJson.Spec.Replace(
            "\"dataBinding\": { \"fieldPath\": \"$.displayName\" },",
            "\"dataBinding\": { \"fieldPath\": \"$.displayName\" }, \"dynamicMode\": [{ \"condition\": { \"type\": \"populated\", " +
            "\"path\": \"../dob\" }, \"mode\": { \"value\": \"removed\", \"blocksOnly\": null } }],"));
        var form = host.CreateForm();
        var surname = form.Field<ITextField>("main/surname");
        var dob = form.Field<IPrimitiveField>("main/dob");

        // displayName is first calculated from surname. It is then removed while dob is set, and
        // surname is cleared while it is removed. Clearing dob brings it back.
        surname.SetValueFromEdit("Smith");
        dob.SetValueFromEdit("1990-06-16");
        surname.SetValueFromEdit("");
        dob.SetValueFromEdit("");

        Assert.Null(form.Field<ITextField>("main/displayName").Value);
        // The returned field is empty and absent from the JSON, not restored to "Smith".
        Assert.Null(form.ConvertToJson()["displayName"]);
    }

    [Fact]
    public void OrderingComparisons_HoldWhenTheFirstValueStandsThatWayFromTheSecond()
    {
        var first = Answering.Create<IValueSource<int?>>(new() { ["get_Value"] = () => (int?)5 });
        var second = Answering.Create<IValueSource<int?>>(new() { ["get_Value"] = () => (int?)3 });
        // A new condition is built and activated for each operator, then read; with 5 against 3,
        // only Gt and Ge hold.
        bool Holds(ComparisonConditionOperator op)
        {
            var condition = new NullableComparableComparisonCondition<int>(first, second, op);
            condition.Activate();
            return condition.Value;
        }

        Assert.True(Holds(ComparisonConditionOperator.Gt));
        Assert.True(Holds(ComparisonConditionOperator.Ge));
        Assert.False(Holds(ComparisonConditionOperator.Lt));
        Assert.False(Holds(ComparisonConditionOperator.Le));
    }

    [Fact]
    public void MultiselectNotEquals_FailsWhileTheValueIsAmongTheSelectedCodes()
    {
        // The field holds codes A and B, and the compared value "A" is matched against each code's
        // "code" component.
        var selected = new List<Code> { new() { Code1 = "A" }, new() { Code1 = "B" } };
        var field = Answering.Create<IInternalMultiselectChoiceField>(new() { ["get_Value"] = () => selected });
        var compared = Answering.Create<IValueSource<string?>>(new() { ["get_Value"] = () => "A" });
        var notEquals = new MultiselectChoiceComparisonCondition(field, compared, "code", MultiselectChoiceComparisonConditionOperator.Ne);

        notEquals.Activate();

        // Not-equals fails because "A" is among the selected codes.
        Assert.False(notEquals.Value);
    }
}
