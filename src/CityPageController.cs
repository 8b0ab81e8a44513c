/*
 * Each time the page is shown, it sets the header, starts the loader and requests the city page
 * data. On success the reply is parsed into city_page_data, both teams, the next tier, match days,
 * milestones and rank rewards are drawn, and then the leaderboard is requested; only that second
 * request stops the loader. A failed first request shows a toast, stops the loader and never asks
 * for the leaderboard. The two public data fields are read by renderCityPage and
 * renderLeaderboard, so each render runs only after its own reply has been parsed. Rows are filled
 * by index into child objects already in the scene, so each container needs at least as many
 * children as its list has entries, or GetChild throws.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The city page (Social, the City HQ building): the two cities' teams with their wins against
/// maximum_wins, the next tier, the match days, the milestones with their rewards, the rewards by
/// rank and the city leaderboard. users/cityPage is loaded each time the page is shown, then
/// users/cityLeaderboard.
/// </summary>
public class CityPageController : BaseController
{
    [HideInInspector]
    public CityPageData city_page_data;
    [HideInInspector]
    public CityLeaderboardData city_leaderboard_data;

    /// <summary>
    /// OnEnable runs every time the page object is activated, so each visit fetches both replies
    /// again instead of reusing the stored ones.
    /// </summary>
    private void OnEnable()
    {
        GameManager.instance.setHeaderName("CITY");
        StartCoroutine(renderCityPageData());
    }

    IEnumerator renderCityPageData()
    {
        GameManager.instance.startLoader();
        // With null post data, WWW sends a GET that carries the shared headers.
        WWW www = new WWW(ApiHelper.getCityPageData(), null, ApiHelper.getHeader());
        yield return www;
        // The loader is stopped here because the leaderboard request, which would normally stop
        // it, is never started after a failure.
        if (www.error != null)
        {
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
            GameManager.instance.stopLoader();
        }
        else
        {
            Debug.Log(www.text);
            city_page_data = CityPageData.createFromJSON(www.text);
            processServerResponse(city_page_data);
            renderCityPage();
            // The loader stays up until the leaderboard has come too.
            StartCoroutine(renderLeaderboardData());
        }
    }

    IEnumerator renderLeaderboardData()
    {
        WWW www = new WWW(ApiHelper.getLeaderboardData(), null, ApiHelper.getHeader());
        yield return www;
        // The loader is stopped before the error check, so it goes away whether the leaderboard
        // loads or fails.
        GameManager.instance.stopLoader();
        if (www.error != null)
        {
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            city_leaderboard_data = CityLeaderboardData.createFromJSON(www.text);
            renderLeaderboard();
        }
    }

    void renderCityPage()
    {
        renderTeam(transform.Find("Body/Team"), city_page_data.team_data, city_page_data.team_city_name, city_page_data.team_wins);
        renderTeam(transform.Find("Body/OpponentTeam"), city_page_data.opponent_team_data, city_page_data.opponent_city_name, city_page_data.opponent_wins);
        transform.Find("Body/NextTier").GetComponent<Text>().text = city_page_data.next_tier.ToString();

        Transform match_days = transform.Find("Body/MatchDays");
        // Each entry turns its row on, but rows past the count are not touched, so rows shown by
        // an earlier, longer reply stay visible.
        for (int i = 0; i < city_page_data.match_day_data.Count; i++)
        {
            match_days.GetChild(i).Find("Entry1").GetComponent<Text>().text = city_page_data.match_day_data[i].entry_1;
            match_days.GetChild(i).Find("Entry2").GetComponent<Text>().text = city_page_data.match_day_data[i].entry_2;
            match_days.GetChild(i).gameObject.SetActive(true);
        }

        Transform milestones = transform.Find("Body/Milestones");
        for (int i = 0; i < city_page_data.milestones.Count; i++)
        {
            milestones.GetChild(i).Find("Value").GetComponent<Text>().text = city_page_data.milestones[i].ToString();
            // milestone_rewards is read at the same index as milestones, so it needs at least as
            // many entries, and milestone i is shown with the rewards at index i.
            renderRewards(milestones.GetChild(i).Find("Rewards"), city_page_data.milestone_rewards[i]);
            milestones.GetChild(i).gameObject.SetActive(true);
        }

        Transform city_rewards = transform.Find("Body/CityRewards");
        for (int i = 0; i < city_page_data.city_users_rewards.Count; i++)
        {
            city_rewards.GetChild(i).Find("RankRange").GetComponent<Text>().text = city_page_data.city_users_rewards[i].rank_range;
            renderRewards(city_rewards.GetChild(i).Find("Rewards"), city_page_data.city_users_rewards[i].rewards);
            city_rewards.GetChild(i).gameObject.SetActive(true);
        }
    }

    void renderTeam(Transform panel, QuickMatchTeam team, string city_name, int wins)
    {
        panel.Find("TeamName").GetComponent<Text>().text = team.name;
        panel.Find("CityName").GetComponent<Text>().text = city_name;
        panel.Find("CityLogo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(city_name);
        panel.Find("SquadStrength").GetComponent<Text>().text = team.ability.ToString();
        // This shows the number of top players in the team, not a rating.
        panel.Find("Stars").GetComponent<Text>().text = team.top_players.Count.ToString();
        // For example, 3 wins with maximum_wins 5 shows "3/5".
        panel.Find("Wins").GetComponent<Text>().text = wins + "/" + city_page_data.maximum_wins;
        StartCoroutine(fetchAndRenderImageFromUrl(panel.Find("LogoPH/Logo").GetComponent<Image>(), team.logo_url, "team_" + team.name));
    }

    /// <summary>
    /// The reward cards as the announcement shows them: one card per key kind, numbered choke and
    /// training cards, one fragment card and one card each for hitcoins and finance.
    /// </summary>
    void renderRewards(Transform cards, RewardData rewards)
    {
        // The page is reused, so the cards of an earlier render are turned off first.
        foreach (Transform card in cards)
        {
            card.gameObject.SetActive(false);
        }
        foreach (KitKeysRewardData key_rewards in rewards.kit_keys)
        {
            // Any id other than ELITE_SPONSOR goes to KeyCard1. If two entries map to the same
            // card, the later count overwrites the earlier one.
            string key_card = key_rewards.id == "ELITE_SPONSOR" ? "KeyCard2" : "KeyCard1";
            cards.Find(key_card + "/Mask/Top/Text").GetComponent<Text>().text = "x" + key_rewards.count;
            cards.Find(key_card).gameObject.SetActive(true);
        }
        // Choke cards fill numbered slots from 1: the first fills ChokeCard1, the second
        // ChokeCard2. The post-increment in the last Find moves to the next slot only after the
        // current card is switched on.
        int i = 1;
        foreach (ChokeCardRewardData choke_card in rewards.choke_cards)
        {
            cards.Find("ChokeCard" + i + "/Icon").GetComponent<Image>().sprite = GameManager.instance.getChokeCardIcon(choke_card.type);
            cards.Find("ChokeCard" + i + "/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(choke_card.rarity);
            cards.Find("ChokeCard" + i + "/Mask/Bottom/Text").GetComponent<Text>().text = choke_card.name;
            cards.Find("ChokeCard" + i + "/Mask/Top/Text").GetComponent<Text>().text = choke_card.tier.ToString();
            cards.Find("ChokeCard" + i++).gameObject.SetActive(true);
        }
        // The counter is reset so training cards also start at TrainingCard1, separately from the
        // choke card count.
        i = 1;
        foreach (TrainingCardData training_card in rewards.training_cards)
        {
            cards.Find("TrainingCard" + i).GetComponent<TrainingCardController>().card_data = training_card;
            cards.Find("TrainingCard" + i).GetComponent<TrainingCardController>().renderCard();
            cards.Find("TrainingCard" + i++).gameObject.SetActive(true);
        }
        // There is only one fragment card, so with several fragment rewards each overwrites it and
        // the last one is shown. For rarity 1 the icon is not set, so it keeps whatever sprite it
        // already had.
        foreach (PlayerFragmentRewardsData player_fragment in rewards.player_fragments)
        {
            // Rarity 1 is the reliable kind, which names no player.
            cards.Find("ScoutFragmentCard/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(player_fragment.rarity);
            cards.Find("ScoutFragmentCard/Mask/Top/Text").GetComponent<Text>().text = player_fragment.count.ToString();
            if (player_fragment.rarity == 1)
            {
                cards.Find("ScoutFragmentCard/Mask/Bottom/Text").GetComponent<Text>().text = "RELIABLE";
            }
            else
            {
                cards.Find("ScoutFragmentCard/Mask/Icon").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player_fragment.player.image_number);
                cards.Find("ScoutFragmentCard/Mask/Bottom/Text").GetComponent<Text>().text = player_fragment.player.nickname;
            }
            cards.Find("ScoutFragmentCard").gameObject.SetActive(true);
        }
        // Hard currency fills HitCoinCard and soft currency fills FinanceCard, and with several
        // entries only the last amount stays. formatMoney shortens the amount, e.g. 46500 shows as
        // "46.5k".
        foreach (CurrencyData currency_data in rewards.hard_currencies)
        {
            cards.Find("HitCoinCard/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(currency_data.amount);
            cards.Find("HitCoinCard").gameObject.SetActive(true);
        }
        foreach (CurrencyData currency_data in rewards.soft_currencies)
        {
            cards.Find("FinanceCard/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(currency_data.amount);
            cards.Find("FinanceCard").gameObject.SetActive(true);
        }
    }

    void renderLeaderboard()
    {
        Transform users = transform.Find("Leaderboard/Users");
        // Leaderboard users fill the Users children in reply order. Rows past the count are left
        // as they were, just like the match days.
        for (int i = 0; i < city_leaderboard_data.users_leaderboard_data.Count; i++)
        {
            renderUserRow(users.GetChild(i), city_leaderboard_data.users_leaderboard_data[i]);
        }
        // The user's own row, below the list.
        renderUserRow(transform.Find("Leaderboard/UserRow"), city_leaderboard_data.user_leaderboard_data);

        Transform teams = transform.Find("Leaderboard/Teams");
        // Team rows show rank, name, points, wins and ties in the order the reply gives them.
        for (int i = 0; i < city_leaderboard_data.leaderboard_data.Count; i++)
        {
            Leaderboard team = city_leaderboard_data.leaderboard_data[i];
            teams.GetChild(i).Find("Rank").GetComponent<Text>().text = team.rank.ToString();
            teams.GetChild(i).Find("Name").GetComponent<Text>().text = team.name;
            teams.GetChild(i).Find("Points").GetComponent<Text>().text = team.points.ToString();
            teams.GetChild(i).Find("Wins").GetComponent<Text>().text = team.wins.ToString();
            teams.GetChild(i).Find("Ties").GetComponent<Text>().text = team.ties.ToString();
            teams.GetChild(i).gameObject.SetActive(true);
        }
    }

    void renderUserRow(Transform row, UsersLeaderboard user)
    {
        row.Find("Rank").GetComponent<Text>().text = user.rank.ToString();
        row.Find("Name").GetComponent<Text>().text = user.name;
        row.Find("Wins").GetComponent<Text>().text = user.wins.ToString();
        // The image name is "city_leaderboard_" followed by the user's name, so it differs from
        // the "team_" names used for team logos.
        StartCoroutine(fetchAndRenderImageFromUrl(row.Find("Mask/Image").GetComponent<Image>(), user.logo_url, "city_leaderboard_" + user.name));
        row.gameObject.SetActive(true);
    }
}
