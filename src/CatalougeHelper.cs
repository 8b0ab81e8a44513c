/*
 * Holds the catalogue data on one persistent object and draws random team names, random user names
 * and a city list from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CatalougeHelper : MonoBehaviour
{
    public CatalougeData catalouge_data;
    public static CatalougeHelper instance;
    void Start()
    {
      
    }
    void Awake(){
      if(instance == null){
        DontDestroyOnLoad(gameObject);
        instance = this;
      }else if(instance != this){
        Destroy(gameObject);
      }
    }
    public string getRandomTeamName(){
      List<string> teams_prefix = catalouge_data.team_names.prefix;
      List<string> teams_suffix = catalouge_data.team_names.suffix;
      // Each pick uses a new Random. An empty list fails because Next(0, 0) returns 0 and index 0
      // is out of range. A team name is a trimmed prefix, a space and a trimmed suffix.
      System.Random random = new System.Random();
      string random_prefix_team = teams_prefix[random.Next(0, teams_prefix.Count)].Trim();
      string random_suffix_team =teams_suffix[random.Next(0, teams_suffix.Count)].Trim();
      string team_name = random_prefix_team+" "+random_suffix_team;
      return team_name;
    }
    public string getRandomUserName(){
      List<string> user_names = catalouge_data.user_names;
      System.Random random = new System.Random();
      string user_name = user_names[random.Next(0, user_names.Count)].Trim();
      return user_name;
    }
    public CityNameAndIdMap getListOfCities(){
      List<string> names = new List<string>();
      List<int> ids = new List<int>();
      // names and ids stay parallel: index k in both lists belongs to the k-th city in
      // catalouge_data.cities.
      foreach(City city in catalouge_data.cities){
        names.Add(city.name);
        ids.Add(city.id);
      }
      CityNameAndIdMap cityNameAndIdMap = new CityNameAndIdMap(){
          names = names,
          ids = ids
      };
      return cityNameAndIdMap;
    }
}
