// Stand-in for the app store's billing, a billing service that can't be had here: it answers every
// purchase unpaid and owns nothing. Only a test's own call may set Pays or Owned.
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
    public static bool Pays;
    public static readonly List<string> Owned = new List<string>();

    /// <summary>
    /// Asks the store to buy a product; true when it was paid.
    /// </summary>
    public static bool Purchase(string productId)
    {
        Debug.Log("Store: " + productId + (Pays ? " paid" : " not paid"));
        if (Pays)
            Owned.Add(productId);
        return Pays;
    }

    public static bool IsOwned(string productId)
    {
        Debug.Log("Store: " + productId + (Owned.Contains(productId) ? " owned" : " not owned"));
        return Owned.Contains(productId);
    }
}
