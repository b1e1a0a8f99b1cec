using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
public class SocialTests
{
    private readonly ITestOutputHelper o;
    public SocialTests(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Explore()
    {
        GameHost.Start(signedInAs: "u1");
        GameHost.Do("wait 0.5");
        foreach (var l in GameHost.Output) o.WriteLine(l);
        o.WriteLine("----");
        GameHost.Output.Clear();
        Ixdalor.UnitySDK.IxdalorPlatform.AddPlayer("pokeblock0", "p2", "Bob", 30);
        GameHost.Do("tap RankingButton", "wait 2");
        foreach (var l in GameHost.Output) o.WriteLine(l);
        o.WriteLine(Program.Screen());
    }
}
