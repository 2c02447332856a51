/*
 * Covers the date utilities: year-month parsing and display, age calculation, local date parsing
 * and formatting, and ISO 8601 durations. The expected strings show the formats in use, with a
 * slash between year and month for display and a dash in JSON.
 */
using System.Globalization;
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Duration;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Xunit;

namespace Pelravel.Responder.Tests.Util;

public class DateTests
{
    [Theory]
    [InlineData("2024/3", 2024, 3)]
    [InlineData("75/12", 1975, 12)]
    [InlineData("24-03", 2024, 3)]
    public void YearMonth_ParsesTypedEntriesInTheConfiguredOrder(string text, int year, int month)
    {
        Assert.True(YearMonth.TryParseFromEdit(text, out var value));
        Assert.Equal(new YearMonth(year, month), value);
    }

    [Theory]
    [InlineData("2024/13")]
    [InlineData("2024")]
    [InlineData("000/3")]
    public void YearMonth_RejectsInvalidTypedEntries(string text)
    {
        Assert.False(YearMonth.TryParseFromEdit(text, out _));
    }

    [Fact]
    public void YearMonth_DisplaysWithTheResourceFormatAndJsonForm()
    {
        var value = new YearMonth(2024, 3);

        Assert.Equal("2024/03", value.ToString());
        Assert.Equal("2024-03", value.ToJsonFormattedValue());
    }

    [Fact]
    public void Age_CountsDaysSinceTheLastBirthday()
    {
        // Born on 10 March and measured on 5 March 24 years later, the birthday is still five days
        // away, so the age is 23 years and 361 days.
        var age = Age.AgeInYearsAndDaysOnDate(new DateOnly(2000, 3, 10), new DateOnly(2024, 3, 5));

        Assert.Equal(23, age?.Years);
        Assert.Equal(361, age?.Days);
        // Before the birthday, days count from last year's birthday; a 29 February birthday is reached on 28 February.
        Assert.Equal(362, Age.AgeInYearsAndDaysOnDate(new DateOnly(2000, 1, 5), new DateOnly(2024, 1, 2))?.Days);
        Assert.Equal(23, Age.AgeInYearsOnDate(new DateOnly(2000, 2, 29), new DateOnly(2023, 2, 28))?.Years);
        // A date before the birth date has no age and gives null.
        Assert.Null(Age.AgeInYearsOnDate(new DateOnly(2024, 1, 2), new DateOnly(2024, 1, 1)));
    }

    [Fact]
    public void DateParsing_ReadsLocalTextAndWritesJson()
    {
        Assert.True(DateParsing.TryParseDateLocal("2024/02/29", out var date));
        Assert.Equal("2024-02-29", date!.Value.ToJsonFormattedValue());
        Assert.False(DateParsing.TryParseDateLocal("not a date", out date));
        Assert.Null(date);
    }

    [Fact]
    public void DateParsing_FormatsMonthDayWithTheResourcePattern()
    {
        var value = new DateTimeOffset(2024, 3, 5, 0, 0, 0, TimeSpan.Zero);

        Assert.Equal(value.ToString("MMM dd", DateResourceManager.ValidCulture), value.ToDateMonthDayDisplayValue());
    }

    [Fact]
    public void DateParsing_ShowsATimeOfDayWithTheTimePattern()
    {
        Assert.Equal("09:30", ((TimeSpan?)new TimeSpan(9, 30, 0)).ToTimeDisplayValue());
    }

    [Fact]
    public void IsoDuration_AddsCalendarMonthsThenDayTime()
    {
        var start = new DateTimeOffset(2024, 1, 31, 0, 0, 0, TimeSpan.Zero);

        // One month from 31 January is clamped to the last day of February in a leap year, and the
        // twelve hours are added after that.
        Assert.Equal(new DateTimeOffset(2024, 2, 29, 12, 0, 0, TimeSpan.Zero), start + new IsoDuration("P1MT12H"));
        // The negative duration goes one year back and then one day earlier.
        Assert.Equal(new DateTimeOffset(2023, 1, 30, 0, 0, 0, TimeSpan.Zero), start + new IsoDuration("-P1Y1D"));
    }

    [Fact]
    public void IsoDuration_ComparesByValueAndRejectsBadText()
    {
        Assert.True(new IsoDuration("P0D") == IsoDuration.Zero);
        Assert.True(new IsoDuration("-PT0S") == IsoDuration.Zero);
        Assert.Equal("P1DT2H30M", new IsoDuration("P1DT2H30M").ToString());
        // Hours need the T marker, and a T with nothing after it is rejected.
        Assert.Throws<FormatException>(() => new IsoDuration("P1H"));
        Assert.Throws<FormatException>(() => new IsoDuration("PT"));
    }
}
