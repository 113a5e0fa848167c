using Xunit;

public class BeatTests : Play
{
    [Fact]
    public void BeatManagerIsMadeWhenMissingAndPicksTheNearerBeat()
    {
        Open("Menu");
        BeatManager beats = BeatManager.Instance;
        // The Menu scene places no BeatManager, so this name shows that Instance built one.
        Assert.Equal("(singleton) BeatManager", beats.name);

        beats.TimelinePosition = 800;
        beats.GetClosestBeat(1, 0, out int beat, out float distance);
        Assert.Equal(1, beat);
        Assert.Equal(133.3f, distance, 1);

        // At 1000 the second beat is the nearer one, so the pick changes with the position.
        beats.TimelinePosition = 1000;
        beats.GetClosestBeat(1, 0, out beat, out distance);
        Assert.Equal(2, beat);
    }
}
