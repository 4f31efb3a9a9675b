using System.Collections.Generic;
using BelriTia;
using Xunit;

public class NumericComparerTests {
    [Fact]
    public void DigitRunsCompareByValue() {
        var list = new List<string> { "cmd10", "cmd9", "cmd1" };
        list.Sort((a, b) => new NumericComparer().Compare(a, b));
        Assert.Equal(new[] { "cmd1", "cmd9", "cmd10" }, list);
    }
}
