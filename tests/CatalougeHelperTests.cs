/*
 * Checks that a CatalougeHelper added to a GameObject becomes CatalougeHelper.instance and, from
 * catalogue JSON, gives trimmed team and user names and the cities' names and ids in the order the
 * JSON lists them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CatalougeHelperTests
{
    [Fact]
    public void CatalogueGivesTrimmedTeamNamesAndCitiesWithTheirIdsInOrder()
    {
        Host.Reset();
        CatalougeHelper catalogue = new GameObject("CatalougeHelper").AddComponent<CatalougeHelper>();
        // The names carry spaces on either side so the asserts show trimming; with one prefix, one
        // suffix and one user name, the random picks can only be these.
        catalogue.catalouge_data = CatalougeData.createFromJSON(
            "{\"team_names\":{\"prefix\":[\" Royal \"],\"suffix\":[\"Strikers \"]},\"user_names\":[\" Kabir\"]," +
            "\"cities\":[{\"id\":4,\"name\":\"Pune\"},{\"id\":2,\"name\":\"Delhi\"}]}");

        Assert.Same(catalogue, CatalougeHelper.instance);
        Assert.Equal("Royal Strikers", catalogue.getRandomTeamName());
        Assert.Equal("Kabir", catalogue.getRandomUserName());
        CityNameAndIdMap cities = catalogue.getListOfCities();
        Assert.Equal(new List<string> { "Pune", "Delhi" }, cities.names);
        Assert.Equal(new List<int> { 4, 2 }, cities.ids);
    }
}
