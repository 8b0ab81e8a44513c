/*
 * Checks how JSON replies become models and how a request body is built. A nested player profile
 * reply is parsed with createFromJSON and read at many depths. An error reply joins its messages
 * into one string. RequestDataModel collects fields with addField, and getRequestData writes them
 * out as one JSON object. The "engine" collection keeps xUnit from running these tests at the same
 * time as the others in that collection.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

/// Reply models parsed as the pages parse them, and the request body pages send.
[Collection("engine")]
public class ModelTests
{
    [Fact]
    public void PlayerProfileReplyFillsNestedModelsAndCommonFields()
    {
        // The reply puts common top-level fields (status, forced_match_id, reveal_anim) next to
        // deep nesting. It has fractional and negative numbers, so float and int conversion are
        // both tested on the way down.
        string json = @"{
            ""status"": ""success"",
            ""forced_match_id"": 12,
            ""reveal_anim"": true,
            ""player"": {
                ""id"": ""p1"", ""name"": ""Ravi"", ""type"": ""STAR"", ""classification"": ""BATSMAN"",
                ""batting_style"": ""LHB"", ""bowling_style"": ""SPIN"", ""strength"": 640, ""level"": 3,
                ""current_training_progress"": 40, ""finance_to_training_points_factor"": 2.5,
                ""persona"": { ""name"": ""Technical"" },
                ""player_abilities"": {
                    ""batting"": { ""attack_vs_fast_bowlers"": 5200.5, ""pressure_threshold"": -4, ""confidence_max"": 150 },
                    ""bowling"": { ""defence_vs_rhb"": 4100 }
                },
                ""passive_abilities"": [ { ""id"": 2, ""classification"": ""batting"", ""performance_modifier"": 7.5,
                                          ""impacts"": { ""campaign"": 12, ""city"": 18 } } ]
            },
            ""higher_abilities"": [ { ""level"": 4, ""req_points"": 100 }, { ""level"": 5, ""req_points"": 180 } ],
            ""upgrades"": {
                ""total_training_points"": 35,
                ""card_order"": [ 2, 1 ],
                ""training_cards"": { ""level_1"": { ""points"": 10, ""data"": [ { ""reward_id"": ""r1"", ""points"": 10 } ] } },
                ""choke_card_data"": { ""requires"": true, ""next_level"": 4,
                                       ""required_choke_card_details"": [ { ""type"": ""choke_card_2"", ""quantity"": 3, ""available_quantity"": 1 } ] }
            }
        }";

        PlayerProfilePageData data = PlayerProfilePageData.createFromJSON(json);

        Assert.Equal("success", data.status);
        Assert.Equal(12, data.forced_match_id);
        Assert.True(data.reveal_anim);
        Assert.Equal("Technical", data.player.persona.name);
        // 5200.5 can be stored exactly as a float, so exact equality holds after parsing.
        Assert.Equal(5200.5f, data.player.player_abilities.batting.attack_vs_fast_bowlers);
        Assert.Equal(-4, data.player.player_abilities.batting.pressure_threshold);
        Assert.Equal(4100f, data.player.player_abilities.bowling.defence_vs_rhb);
        Assert.Equal(2.5f, data.player.finance_to_training_points_factor);
        Assert.Equal(18, data.player.passive_abilities[0].impacts.city);
        Assert.Equal(180, data.higher_abilities[1].req_points);
        // card_order keeps the order the server sent, [2, 1]. It is not sorted.
        Assert.Equal(new List<int> { 2, 1 }, data.upgrades.card_order);
        Assert.Equal("r1", data.upgrades.training_cards.level_1.data[0].reward_id);
        Assert.Equal(1, data.upgrades.choke_card_data.required_choke_card_details[0].available_quantity);
        // For the styles "LHB" and "SPIN", the short forms are expected to come back unchanged.
        Assert.Equal("LHB", data.player.getBattingStyleShortForm());
        Assert.Equal("SPIN", data.player.getBowlingStyleShortForm());
    }

    [Fact]
    public void ErrorReplyGivesItsJoinedErrors()
    {
        SetOrderData data = SetOrderData.createFromJSON(@"{ ""status"": ""error"", ""errors"": [ ""Lineup locked."", ""Match started."" ] }");

        // A space follows every error, the last one included. The two errors give "Lineup locked.
        // Match started. " with a trailing space.
        Assert.Equal("Lineup locked. Match started. ", data.getErrorMessage());
    }

    [Fact]
    public void RequestBodyIsTheJsonOfItsFields()
    {
        // Fields are kept by name. Adding "id" a second time replaces "m7" with "m8" and does not
        // duplicate the key.
        RequestDataModel request = new RequestDataModel();
        request.addField("id", "m7");
        request.addField("ftue_player_count", 2);
        request.addField("user_rewards_ids", new List<string> { "r1", "r2" });
        // A JObject value is nested as an object inside the body, not written as a string. The
        // assertions below reach into it by key.
        request.addField("match_order_object", JObject.FromObject(new SetLineupResponse { type = "PRIMARY", powerplay_over = 3, batting_players = new List<string> { "p1" } }));
        request.addField("id", "m8");

        JObject body = JObject.Parse(request.getRequestData());

        Assert.Equal("m8", (string)body["id"]);
        Assert.Equal(2, (int)body["ftue_player_count"]);
        Assert.Equal(new[] { "r1", "r2" }, body["user_rewards_ids"].ToObject<string[]>());
        Assert.Equal(3, (int)body["match_order_object"]["powerplay_over"]);
        Assert.Equal("p1", (string)body["match_order_object"]["batting_players"][0]);
        // A model with no fields gives the empty object "{}".
        Assert.Equal("{}", new RequestDataModel().getRequestData());
    }
}
