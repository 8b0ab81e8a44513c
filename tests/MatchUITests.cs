using Xunit;

/// The part of the match screen that runs without its scene: the ball commentary.
[Collection("engine")]
public class MatchUITests
{
    [Fact]
    public void CommentaryFitsTheBoundaryAndItsSector()
    {
        UnityEngine.Host.Reset();
        MatchEvent six = new MatchEvent { type = "RUN_EVENT", runs_scored = 6 };

        for (int i = 0; i < 20; i++)
        {
            string line = MatchCommentaryHelper.getCommentaryBasedOnEvent(six, new Match(), 4, -1f);
            Assert.Contains(line, new[] { "that's huge! #batsman sends #bowler into the stands", "helicopter shot from #batsman, that's gone all the way" });
        }
        Assert.Equal("", MatchCommentaryHelper.getCommentaryBasedOnEvent(new MatchEvent { type = "RUN_EVENT", runs_scored = 2 }, new Match(), 4, -1f));
    }
}
