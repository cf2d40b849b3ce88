using System;
using System.IO;
using UnityEngine;
using Xunit;

// PlayerPrefs, Shared and the stand-ins are static, as in the game, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test begins from empty PlayerPrefs, an unpaid store, no Facebook login and no sign-in,
/// and reads what the menu and the stand-ins print from output.
/// </summary>
public abstract class MenuTest
{
    protected readonly StringWriter output = new StringWriter();

    protected MenuTest()
    {
        PlayerPrefs.DeleteAll();
        AppStore.Pays = false;
        AppStore.Owned.Clear();
        Shared.Instance.isFBLogIn = false;
        Social.Active.localUser.authenticated = false;
        AudioListener.volume = 1;
        Console.SetOut(output);
    }

    /// <summary>
    /// Sends each button message to the menu, as the start does.
    /// </summary>
    protected static void Press(ButtonsNotifier menu, params string[] messages)
    {
        foreach (string message in messages)
        {
            menu.gameObject.SendMessage(message);
        }
    }
}
