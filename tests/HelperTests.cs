/*
 * Checks AppHelper's number and name formatting on fixed inputs and random name selection before
 * and after CatalougeHelper has data. It also parses OfflineServer's step replies with the data
 * classes the pages use and steps CountDownTimer with Host.Tick and Host.RunFrames. Tests that
 * read PlayerPrefs or scene state call Host.Reset first, while the pure formatting tests skip it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// AppHelper's formatting and random names, the offline first-time replies as their pages parse
/// them, and CountDownTimer on the frame clock.
[Collection("engine")]
public class HelperTests
{
    [Fact]
    public void MoneyAndStatsShowAsThePagesPrintThem()
    {
        // The tutorial's "4k" train button and the 46000 finance left after it.
        Assert.Equal("4k", AppHelper.formatMoney(4000));
        // 46599 gives 46.5k, not 46.6k, so the thousands are cut to one decimal rather than
        // rounded; 46000 drops the ".0", and 999 stays plain.
        Assert.Equal("46k", AppHelper.formatMoney(46000));
        Assert.Equal("46.5k", AppHelper.formatMoney(46599));
        Assert.Equal("999", AppHelper.formatMoney(999));
        Assert.Equal("1.2M", AppHelper.formatMoney(1250000));

        // 150.00 is 45 × 100 ÷ 30, 8.00 equals 20 × 6 ÷ 15, 25.00 is 100 ÷ (5 − 1) and 12.00 is 36
        // ÷ 3; when the two batsman counts are equal, or the bowler's second argument is 0, the
        // result is "-".
        Assert.Equal("150.00", AppHelper.formatStrikeRate(45, 30));
        Assert.Equal("8.00", AppHelper.formatEconomyString(15, 20));
        Assert.Equal("25.00", AppHelper.formatBatsmanAverage(100, 5, 1));
        Assert.Equal("-", AppHelper.formatBatsmanAverage(100, 5, 5));
        Assert.Equal("-", AppHelper.formatBowlerAverage(30, 0));
        Assert.Equal("12.00", AppHelper.calculateBowlerStrikeRate(36, 3));
    }

    [Fact]
    public void LongNamesKeepTheSurnameAndShortenTheRest()
    {
        // A name within the limit is unchanged (11 characters against 12); a longer one keeps the
        // surname whole and cuts the first name to an initial, with or without the space; a team
        // name keeps its first 8 letters plus "..".
        Assert.Equal("Virat Kohli", AppHelper.truncatePlayerName("Virat Kohli", 12));
        Assert.Equal("V. KOHLI", AppHelper.truncatePlayerName("VIRAT KOHLI", 3));
        Assert.Equal("V.KOHLI", AppHelper.truncatePlayerNameWithoutSpace("VIRAT KOHLI", 10));
        Assert.Equal("V. KOHLI", AppHelper.truncatePlayerNameInMatch("VIRAT KOHLI", 1));
        Assert.Equal("BENGALUR..", AppHelper.truncateTeamName("BENGALURU BLASTERS", 8));
    }

    [Fact]
    public void SecondRandomPlayerNameDiffersFromTheFirst()
    {
        Host.Reset();
        // First launch: no catalogue, the shipped names.
        for (int i = 0; i < 50; i++)
        {
            string first = AppHelper.getRandomPlayerName("");
            Assert.False(string.IsNullOrEmpty(first));
            Assert.NotEqual(first, AppHelper.getRandomPlayerName(first));
        }

        // Once the catalogue is loaded its names are used.
        CatalougeHelper catalogue = new GameObject("CatalougeHelper").AddComponent<CatalougeHelper>();
        // One tick runs before catalouge_data is set, so the helper's first frame happens before
        // its data is in place.
        Host.Tick();
        catalogue.catalouge_data = CatalougeData.createFromJSON(@"{ ""name"": [ "" Asha Rao "", ""Meera Nair"" ] }");
        // With two names, excluding one leaves only the other, and " Asha Rao " in the JSON comes
        // back without its spaces.
        Assert.Equal("Meera Nair", AppHelper.getRandomPlayerName("Asha Rao"));
        Assert.Equal("Asha Rao", AppHelper.getRandomPlayerName("Meera Nair"));
    }

    [Fact]
    public void OfflineScoutStepsParseIntoBothScoutPages()
    {
        Host.Reset();
        // For steps 0 and 1, the star's image_id is step + 1 and its fragments meet the
        // requirement.
        for (int step = 0; step < 2; step++)
        {
            string json = OfflineServer.getScoutData(step);

            // ScoutController: the star of the step comes first and can be recruited.
            PlayerFragment star = PlayerFragmentData.createFromJSON(json).player_fragments[0];
            Assert.Equal(step + 1, star.image_id);
            Assert.True(star.current_fragments >= star.fragments_required);
            Assert.NotEmpty(star.passive_abilities);

            // ScoutPageController: the first jersey is full and can be used.
            FragmentData jersey = YouthScoutData.createFromJSON(json).scout_page_data[0];
            Assert.Equal(1, jersey.jersey_status);
            Assert.Equal(2000, jersey.level);
        }
    }

    [Fact]
    public void OfflineProfileStepsCarryTheStoredStarNames()
    {
        Host.Reset();
        // The stored name holds double quotes, so it parses back intact only if the offline reply
        // escapes them.
        PlayerPrefs.SetString("player_1_name", "Arjun \"AJ\" Mehta");
        PlayerPrefs.SetString("player_2_name", "Rohan Desai");

        PlayerProfilePageData first = PlayerProfilePageData.createFromJSON(OfflineServer.getPlayerProfileData(0));
        Assert.Equal("Arjun \"AJ\" Mehta", first.player.name);
        Assert.True(first.reveal_anim);
        Assert.Equal("BATSMAN", first.player.classification);
        Assert.Equal(first.player.max_level_in_rank, first.higher_abilities[first.higher_abilities.Count - 1].level);
        Assert.False(first.upgrades.choke_card_data.requires);

        // Step 1 trains the left-hander with the card in slot 2 for 4k finance, from 200 power.
        PlayerProfilePageData second = PlayerProfilePageData.createFromJSON(OfflineServer.getPlayerProfileData(1));
        Assert.Equal("Rohan Desai", second.player.name);
        Assert.Equal("LHB", second.player.batting_style);
        Assert.Equal(200, second.player.strength);
        Assert.Equal(2, second.upgrades.card_order[1]);
        TrainingData card = second.upgrades.training_cards.level_2.data[0];
        // points × finance_to_training_points_factor must format as 4k.
        Assert.Equal("4k", AppHelper.formatMoney((long)(card.points * second.player.finance_to_training_points_factor)));
    }

    [Fact]
    public void OfflineWorldTourStepsMarkTheCurrentOpponent()
    {
        Host.Reset();
        PlayerPrefs.SetString("player_1_name", "Arjun Mehta");
        // For steps 0 to 2, opponents before the step are conquered, the one at the step is the
        // current opponent, and that opponent's rewards are checked.
        for (int step = 0; step < 3; step++)
        {
            WorldTourData data = WorldTourData.createFromJSON(OfflineServer.getWorldTourData(step));
            Assert.Equal("Arjun Mehta", data.home_team.players[0].name);
            WorldTourCountry country = data.campaigns.Find(c => c.is_active);
            Assert.Equal(step, country.current_progress);
            for (int i = 0; i < country.opponents.Count; i++)
            {
                Team team = country.opponents[i].team;
                Assert.Equal(i < step, team.already_conquered);
                Assert.Equal(i == step, team.is_current_opponent);
            }
            RewardData rewards = country.opponents[step].rewards;
            Assert.NotEmpty(rewards.training_cards);
            Assert.NotNull(rewards.kit_keys);
            Assert.NotNull(rewards.choke_cards);
            Assert.Equal(2, rewards.player_fragments[0].player.image_number);
        }
    }

    [Fact]
    public void CountDownTimerReachesZeroOnTheFrameClock()
    {
        Host.Reset();
        GameObject timer_object = new GameObject("Timer");
        Text text = timer_object.AddComponent<Text>();
        CountDownTimer timer = timer_object.AddComponent<CountDownTimer>();
        // 3661 minus the one-second tick leaves 3660, shown as 01:01:00.
        timer.time_left = 3661;
        Host.Tick(1f);
        Assert.Equal("01:01:00", text.text);

        timer.time_left = 2;
        // 60 frames take about one second off 2; the 120 frames after that would go below zero,
        // but time_left stops at 0 and the text reads 00:00:00.
        Host.RunFrames(60);
        Assert.InRange(timer.time_left, 0.9f, 1.1f);
        Host.RunFrames(120);
        Assert.Equal(0f, timer.time_left);
        Assert.Equal("00:00:00", text.text);
    }
}
