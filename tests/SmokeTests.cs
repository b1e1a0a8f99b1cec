using Xunit;
public class SmokeTests
{
    [Fact]
    public void Menu()
    {
        GameHost.Start();
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        GameHost.Do("tap PlayButton", "wait 1.5");
        Assert.Equal("DifficultySubScene(Clone)", GameHost.Scene.name);
        GameHost.Start(false);
        Assert.Equal("TutorialSubScene(Clone)", GameHost.Scene.name);
        Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[exception]"));
    }
}
