/*
 * Calls InApp.purchaseProd directly, without the menu, and checks what it grants when the store
 * refuses, pays, or reports products owned for a restore.
 */
using UnityEngine;
using Xunit;

public class InAppTests : MenuTest
{
    private readonly InApp inApp = new GameObject("InApp").AddComponent<InApp>();

    public InAppTests()
    {
        // Loads the starting values first, 5000 cash and car 2 at "5000", so grants add to and
        // overwrite those.
        Shared.Instance.LoadScore();
        Shared.Instance.LoadData();
    }

    [Fact]
    public void AnUnpaidStoreGrantsNothing()
    {
        for (int product = 1; product <= 7; product++)
        {
            inApp.purchaseProd(product);
        }

        Assert.Equal(5000, Shared.Instance.currency);
        Shared.Instance.LoadData();
        Assert.Equal("5000", Shared.Instance.carLocked[1]);
        Assert.Equal(0, Shared.Instance.isUnlockDone());
        Assert.Equal(0, Shared.Instance.isRemoveAdsDone());
        Assert.Equal(0, PlayerPrefs.GetInt("multiplier", 0));
    }

    [Fact]
    public void APaidCashPackAddsItsAmount()
    {
        AppStore.Pays = true;

        inApp.purchaseProd(1);
        // Read back from PlayerPrefs to see that SaveScore ran: 5000 + 25000 = 30000, then +
        // 100000 = 130000, then + 250000 = 380000.
        Assert.Equal(30000, PlayerPrefs.GetFloat("currency", 0));
        inApp.purchaseProd(2);
        Assert.Equal(130000, PlayerPrefs.GetFloat("currency", 0));
        inApp.purchaseProd(3);
        Assert.Equal(380000, PlayerPrefs.GetFloat("currency", 0));
    }

    [Fact]
    public void PaidUnlocksAreSaved()
    {
        AppStore.Pays = true;

        inApp.purchaseProd(4);
        inApp.purchaseProd(5);
        inApp.purchaseProd(7);

        // Reloads from PlayerPrefs so the check sees what StoreData wrote, not the list that grant
        // changed in memory.
        Shared.Instance.LoadData();
        Assert.All(Shared.Instance.carLocked, price => Assert.Equal("0", price));
        Assert.Equal(1, Shared.Instance.isUnlockDone());
        Assert.Equal(1, Shared.Instance.isRemoveAdsDone());
        Assert.Equal(1, PlayerPrefs.GetInt("multiplier", 0));
    }

    [Fact]
    public void RestoreGrantsOnlyWhatTheStoreOwns()
    {
        AppStore.Owned.Add("unlockall");
        AppStore.Owned.Add("multiplier");

        // Only "removeads" is not owned, so product 5 alone stays ungranted, and no cash pack is
        // restored.
        inApp.purchaseProd(6);

        Assert.Equal(1, Shared.Instance.isUnlockDone());
        Assert.Equal(0, Shared.Instance.isRemoveAdsDone());
        Assert.Equal(1, PlayerPrefs.GetInt("multiplier", 0));
        Assert.Equal(5000, Shared.Instance.currency);
    }
}
