using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SetOrderTests
{
    [Fact]
    public void LineupSplitsStarsFromLocalsAndNumbersTheBattingOrderFromOne()
    {
        Host.Reset();
        SetOrderController set_order = new GameObject("SetOrderPage").AddComponent<SetOrderController>();
        // The lists the scene holds for the page.
        set_order.initial_playing_eleven = new List<string>();
        set_order.playing_eleven = new PlayingElevenPlayers();
        set_order.set_order_data = SetOrderData.createFromJSON(
            "{\"players_data\":[" +
            "{\"id\":\"s1\",\"type\":\"STAR\",\"classification\":\"BATSMAN\"}," +
            "{\"id\":\"l1\",\"type\":\"LOCAL\",\"classification\":\"BOWLER\"}," +
            "{\"id\":\"l2\",\"type\":\"LOCAL\",\"classification\":\"BATSMAN\"}," +
            "{\"id\":\"s2\",\"type\":\"STAR\",\"classification\":\"BOWLER\"}]," +
            "\"batting_order\":[\"l2\",\"s1\",\"s2\"]}");

        set_order.initiateSetOrder();

        Assert.Equal("s1", set_order.star_players.batsmen[0].id);
        Assert.Equal("s2", set_order.star_players.bowlers[0].id);
        Assert.Equal("l2", set_order.local_players.batsmen[0].id);
        Assert.Equal("l1", set_order.local_players.bowlers[0].id);
        Assert.Equal(new List<string> { "l2", "s1" }, set_order.playing_eleven.batsmen);
        Assert.Equal(new List<string> { "s2" }, set_order.playing_eleven.bowlers);
        Assert.Equal(new List<string> { "l2", "s1", "s2" }, set_order.initial_playing_eleven);
        Assert.Equal(new List<int> { 1, 2, 3 }, set_order.batting_order.ConvertAll(b => b.position));
    }
}
