using UnityEngine;

/// <summary>
/// The in-app purchase component. purchaseProd asks the store for a product, and only a paid
/// answer grants it: 1, 2 and 3 the cash packs, 4 unlock all cars, 5 remove ads, 7 the multiplier.
/// 6 restores each of 4, 5 and 7 that the store says was bought.
/// </summary>
public class InApp : MonoBehaviour
{
    private static readonly string[] products = { "", "cash25000", "cash100000", "cash250000", "unlockall", "removeads", "restore", "multiplier" };

    public void purchaseProd(int product)
    {
        if (product == 6)
        {
            foreach (int bought in new int[] { 4, 5, 7 })
            {
                if (AppStore.IsOwned(products[bought]))
                    grant(bought);
            }
        }
        else if (AppStore.Purchase(products[product]))
        {
            grant(product);
        }
    }

    private void grant(int product)
    {
        switch (product)
        {
            case 1:
                addCash(25000);
                break;
            case 2:
                addCash(100000);
                break;
            case 3:
                addCash(250000);
                break;
            case 4:
                for (int i = 0; i < Shared.Instance.carLocked.Count; i++)
                {
                    Shared.Instance.carLocked[i] = "0";
                }
                Shared.Instance.StoreData();
                PlayerPrefs.SetInt("unlockAll", 1);
                break;
            case 5:
                PlayerPrefs.SetInt("removeAds", 1);
                break;
            case 7:
                // Read by the race scene.
                PlayerPrefs.SetInt("multiplier", 1);
                break;
        }
    }

    private void addCash(float amount)
    {
        Shared.Instance.currency += amount;
        Shared.Instance.SaveScore();
    }
}
