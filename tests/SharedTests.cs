/*
 * Checks that Shared's load methods fill in default prices and stats when PlayerPrefs holds
 * nothing, and that each store method writes values that its matching load reads back under the
 * same keys. Each test relies on the MenuTest constructor emptying PlayerPrefs first, so saves
 * from one test never reach another.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SharedTests : MenuTest
{
    private readonly Shared shared = Shared.Instance;

    [Fact]
    public void DefaultsWhenNothingIsSaved()
    {
        shared.LoadScore();
        shared.LoadData();
        // The car is picked by an index string, and car "3" has no saved paints, so the four
        // default prices are expected.
        shared.loadCarColor("3");
        shared.LoadCarVelocity();
        shared.LoadCarHandling();
        shared.LoadCarBraking();
        // An empty list goes in, and the result is checked for seven cars, each with three
        // power-ups of three tier prices.
        List<Dictionary<string, List<string>>> powerUps = shared.loadPowerUps(new List<Dictionary<string, List<string>>>());

        Assert.Equal(5000, shared.currency);
        Assert.Equal(new[] { "0", "5000", "10000", "15000", "20000", "25000", "30000" }, shared.carLocked);
        Assert.Equal(new[] { "0", "1000", "2000", "3000" }, shared.carColor);
        Assert.Equal(7, shared.carVelocity.Count);
        Assert.All(shared.carVelocity, v => Assert.Equal("1.00", v));
        Assert.All(shared.carHandling, v => Assert.Equal("3", v));
        Assert.All(shared.carBraking, v => Assert.Equal("0.01", v));
        Assert.Equal(7, powerUps.Count);
        Assert.All(powerUps, car => Assert.Equal(new[] { "powerup1", "powerup2", "powerup3" }, car.Keys));
        Assert.All(powerUps, car => Assert.All(car.Values, tiers => Assert.Equal(new[] { "1000", "2000", "3000" }, tiers)));
        // Both report 0 while no unlock or ad-removal purchase has been recorded.
        Assert.Equal(0, shared.isUnlockDone());
        Assert.Equal(0, shared.isRemoveAdsDone());
    }

    [Fact]
    public void WhatIsStoredComesBackUnderTheSameKeys()
    {
        shared.currency = 1234.5f;
        shared.SaveScore();
        shared.carLocked = new List<string> { "0", "0", "7", "0", "0", "0", "9" };
        shared.StoreData();
        shared.carVelocity = new List<string> { "1.05", "1", "1", "1", "1", "1", "1" };
        shared.StoreCarVelocity();
        shared.carHandling = new List<string> { "4", "3", "3", "3", "3", "3", "3" };
        shared.StoreCarHandling();
        shared.carBraking = new List<string> { "0.0115", "0", "0", "0", "0", "0", "0" };
        shared.StoreCarBraking();
        List<Dictionary<string, List<string>>> powerUps = shared.loadPowerUps(new List<Dictionary<string, List<string>>>());
        // Only car 4's second powerup2 tier changes, so the final assertion shows that nested
        // values are kept per car and per tier.
        powerUps[4]["powerup2"][1] = "0";
        shared.storePowerUps(powerUps);

        // Every field is reloaded from PlayerPrefs after all the stores have run.
        shared.LoadScore();
        shared.LoadData();
        shared.LoadCarVelocity();
        shared.LoadCarHandling();
        shared.LoadCarBraking();
        Assert.Equal(1234.5f, shared.currency);
        Assert.Equal(new[] { "0", "0", "7", "0", "0", "0", "9" }, shared.carLocked);
        Assert.Equal("1.05", shared.carVelocity[0]);
        Assert.Equal("4", shared.carHandling[0]);
        Assert.Equal("0.0115", shared.carBraking[0]);
        Assert.Equal(new[] { "1000", "0", "3000" }, shared.loadPowerUps(new List<Dictionary<string, List<string>>>())[4]["powerup2"]);
    }

    [Fact]
    public void EachCarKeepsItsOwnPaints()
    {
        shared.loadCarColor("2");
        // Car 2's second paint price is set to 0 before it is stored.
        shared.carColor[1] = "0";
        shared.storeCarColor("2");

        // Loading car 3 in between shows that car 2's stored change leaves car 3 at the default
        // 1000.
        shared.loadCarColor("3");
        Assert.Equal("1000", shared.carColor[1]);
        shared.loadCarColor("2");
        Assert.Equal(new[] { "0", "0", "2000", "3000" }, shared.carColor);
    }
}
