using System.Collections.Generic;
using Xunit;

public class WebQueryTests
{
    [Fact]
    public void ParseQueryReadsTheQueryOfAUrlDecodedAndGivesMalformedPairsAnEmptyValue()
    {
        IDictionary<string, string> query = WebHelper.ParseQuery("https://www.youtube.com/watch?v=abc%20d&list=PL1&x=1=2");

        Assert.Equal("abc d", query["v"]);
        Assert.Equal("PL1", query["list"]);
        Assert.Equal(string.Empty, query["x"]);
    }
}
