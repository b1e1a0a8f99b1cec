/*
 * Round-trips a nested dictionary through JSONUtil.Serialize and Deserialize, pinning down the
 * types that come back, and checks that a top-level JSON array is not accepted.
 */
using System.Collections.Generic;
using Ixdalor.UnitySDK.Sample;
using Xunit;

public class JsonUtilTests
{
    [Fact]
    public void NestedObjectSurvivesRoundTrip()
    {
        // The string holds a comma and quotes, so escaping is exercised, and the inner dictionary
        // holds a null value.
        var data = new Dictionary<string, object> {
            ["s"] = "a,\"b\"", ["n"] = 7, ["f"] = 1.5, ["b"] = true,
            ["l"] = new List<object> { 1, "x" }, ["d"] = new Dictionary<string, object> { ["k"] = null } };
        var back = JSONUtil.Deserialize(JSONUtil.Serialize(data));
        Assert.Equal("a,\"b\"", back["s"]);
        // Whole numbers come back as long, both here and inside the list, while 1.5 comes back as
        // double.
        Assert.Equal(7L, back["n"]);
        Assert.Equal(1.5, back["f"]);
        Assert.Equal(true, back["b"]);
        Assert.Equal(new List<object> { 1L, "x" }, back["l"]);
        Assert.Equal(new Dictionary<string, object> { ["k"] = null }, back["d"]);
    }

    [Fact]
    public void ArrayGivesNull()
    {
        Assert.Null(JSONUtil.Deserialize("[1,2]"));
    }
}
