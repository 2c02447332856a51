/*
 * Checks that LiteralFormatter prints dates, times and booleans through Java-style patterns, and
 * what it returns for null.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

public class LiteralFormatterTests
{
    [Fact]
    public void Values_PrintWithTheSpecsJavaPattern_AndMissingValuesPrintNothing()
    {
        Assert.Equal("2024-03-05", LiteralFormatter.PrintDate(new DateOnly(2024, 3, 5), "uuuu-MM-dd"));
        Assert.Equal("13:05", LiteralFormatter.PrintTime(new TimeOnly(13, 5), "HH:mm"));
        // In the Java pattern K is the hour of am/pm from 0 to 11, so 13:05 prints as 1:05 with no
        // padding.
        Assert.Equal("1:05", LiteralFormatter.PrintTime(new TimeOnly(13, 5), "K:mm"));
        Assert.Equal("true", LiteralFormatter.PrintBoolean(true, "ignored"));
        // A null number gives null, yet a null timestamp gives an empty string.
        Assert.Null(LiteralFormatter.PrintNumber(null, "0.0"));
        Assert.Equal(string.Empty, LiteralFormatter.PrintTimestamp(null, null));
    }
}
