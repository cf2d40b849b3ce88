using UnityEngine;
using Xunit;

// PlayerPrefs, Shared and the stand-ins are static, as in the game, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test begins from empty PlayerPrefs, an unpaid store and no Facebook login.
/// </summary>
public abstract class MenuTest
{
    protected MenuTest()
    {
        PlayerPrefs.DeleteAll();
        AppStore.Pays = false;
        AppStore.Owned.Clear();
        Shared.Instance.isFBLogIn = false;
    }
}
