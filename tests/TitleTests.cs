using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleShowsItsLabelsLevelAndSkinCount()
    {
        using var host = new Host();
        var shown = Host.LastShow(host.Run("frames 20\nshow\n"));
        foreach (var label in new[] { "Sling and Jump", "TAP TO START", "SKINS", "VIP", "DAILY", "Level 1", "  1\n", "1/20" })
        {
            Assert.Contains(label, shown);
        }
        Assert.DoesNotContain("DailyChallengeButton", shown);
    }
}
