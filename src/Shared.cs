using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The game's state, one instance for all scenes, kept in PlayerPrefs. Each per-car list is
/// indexed by car number - 1 and stored one entry per key, the key ending in the car (or paint)
/// number from 1. Prices are strings, and "0" means unlocked.
/// </summary>
public class Shared
{
    public static readonly Shared Instance = new Shared();

    private const int carCount = 7;

    public float currency;
    public List<string> carLocked = new List<string>();
    /// <summary>
    /// The paint prices of the car last passed to loadCarColor, one per sprite in its folder.
    /// </summary>
    public List<string> carColor = new List<string>();
    public List<string> carVelocity = new List<string>();
    public List<string> carHandling = new List<string>();
    public List<string> carBraking = new List<string>();

    //Race scene: the game mode (1 to 3) and the track ("01" to "03")
    public int mode;
    public string env;

    // No code here logs in to Facebook, so this stays false.
    public bool isFBLogIn = false;

    /// <summary>
    /// A new player starts with 5000.
    /// </summary>
    public void LoadScore()
    {
        currency = PlayerPrefs.GetFloat("currency", 5000);
    }

    public void SaveScore()
    {
        PlayerPrefs.SetFloat("currency", currency);
    }

    /// <summary>
    /// Car 1 is free; every next car costs 5000 more.
    /// </summary>
    public void LoadData()
    {
        carLocked = load("carLocked", carCount, i => "" + i * 5000);
    }

    public void StoreData()
    {
        store("carLocked", carLocked);
    }

    /// <summary>
    /// car is "1" to "7". The first paint is free; every next paint costs 1000 more.
    /// </summary>
    public void loadCarColor(string car)
    {
        carColor = load("carColor" + car + "_", Resources.LoadAll<Sprite>("0" + car).Length, i => "" + i * 1000);
    }

    public void storeCarColor(string car)
    {
        store("carColor" + car + "_", carColor);
    }

    public void LoadCarVelocity()
    {
        carVelocity = load("carVelocity", carCount, i => "1.00");
    }

    public void StoreCarVelocity()
    {
        store("carVelocity", carVelocity);
    }

    public void LoadCarHandling()
    {
        carHandling = load("carHandling", carCount, i => "3");
    }

    public void StoreCarHandling()
    {
        store("carHandling", carHandling);
    }

    public void LoadCarBraking()
    {
        carBraking = load("carBraking", carCount, i => "0.01");
    }

    public void StoreCarBraking()
    {
        store("carBraking", carBraking);
    }

    /// <summary>
    /// Returns the saved structure, or fills structure with the default for every car: each of
    /// "powerup1" to "powerup3" at the tier prices 1000, 2000 and 3000.
    /// </summary>
    public List<Dictionary<string, List<string>>> loadPowerUps(List<Dictionary<string, List<string>>> structure)
    {
        string saved = PlayerPrefs.GetString("powerUps", "");
        if (saved != "")
        {
            return (List<Dictionary<string, List<string>>>)new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(saved)));
        }
        for (int car = 0; car < carCount; car++)
        {
            Dictionary<string, List<string>> powerUps = new Dictionary<string, List<string>>();
            for (int i = 1; i <= 3; i++)
            {
                powerUps["powerup" + i] = new List<string> { "1000", "2000", "3000" };
            }
            structure.Add(powerUps);
        }
        return structure;
    }

    public void storePowerUps(List<Dictionary<string, List<string>>> structure)
    {
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, structure);
        PlayerPrefs.SetString("powerUps", Convert.ToBase64String(stream.ToArray()));
    }

    // 1 once "unlock all" was bought (InApp saves it), else 0
    public int isUnlockDone()
    {
        return PlayerPrefs.GetInt("unlockAll", 0);
    }

    // 1 once "remove ads" was bought (InApp saves it), else 0
    public int isRemoveAdsDone()
    {
        return PlayerPrefs.GetInt("removeAds", 0);
    }

    private static List<string> load(string key, int count, Func<int, string> defaultValue)
    {
        List<string> values = new List<string>();
        for (int i = 0; i < count; i++)
        {
            values.Add(PlayerPrefs.GetString(key + (i + 1), defaultValue(i)));
        }
        return values;
    }

    private static void store(string key, List<string> values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            PlayerPrefs.SetString(key + (i + 1), values[i]);
        }
    }
}
