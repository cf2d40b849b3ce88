/*
 * Builds the menu scene by hand and renders it as text. Open makes one object that carries an
 * AudioSource and then ButtonsNotifier, fills each public field of ButtonsNotifier by reflection
 * according to its type, and places the four more-buttons. It then sends Awake and Start. Show and
 * Join read the same fields back by reflection, the ones in Join by their exact names, so renaming
 * a field in ButtonsNotifier breaks this file at run time rather than at compile time.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the Unity host's part for the menu scene: makes the scene's objects, fills the public
/// fields of ButtonsNotifier with them, and sends Awake and Start. Show prints what the screen
/// shows.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each call builds a wholly new set of objects, so anything one opening passes to the next
    /// must go through static state such as PlayerPrefs or Shared.Instance.
    /// </summary>
    public static ButtonsNotifier Open()
    {
        GameObject menuObject = new GameObject("ButtonsNotifier");
        // Awake takes the first AudioSource on this object as the music.
        menuObject.AddComponent<AudioSource>();
        ButtonsNotifier menu = menuObject.AddComponent<ButtonsNotifier>();
        foreach (FieldInfo field in typeof(ButtonsNotifier).GetFields())
        {
            // Component fields get a new object named after the field with one component of
            // exactly the field's type, UISprite[] fields get three segments named the field name
            // plus 1 to 3 (speedBar1 to speedBar3), and GameObject fields get a bare object;
            // fields of other types keep their defaults.
            if (typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(menu, new GameObject(field.Name).AddComponent(field.FieldType));
            else if (field.FieldType == typeof(UISprite[]))
                field.SetValue(menu, Enumerable.Range(1, 3).Select(i => new GameObject(field.Name + i).AddComponent<UISprite>()).ToArray());
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(menu, new GameObject(field.Name));
            // As the scene opens, only the background and the main menu show.
            if (field.FieldType == typeof(UIPanel) && field.Name != "Background" && field.Name != "MainMenu")
                ((UIPanel)field.GetValue(menu)).alpha = 0;
        }
        // Seven null entries, one per car, so the menu has no car sprites of its own here.
        menu.cars = new Sprite[7];
        // Four places 100 apart, none at the origin where MoreButtons sits, so a test can tell
        // each button's open place from its folded one.
        menu.Facebook.transform.localPosition = new Vector3(0, 400, 0);
        menu.Rating.transform.localPosition = new Vector3(0, 300, 0);
        menu.NoAds.transform.localPosition = new Vector3(0, 200, 0);
        menu.Restore.transform.localPosition = new Vector3(0, 100, 0);
        // Sent only once every field is filled and placed, with Awake before Start as Unity orders
        // them.
        menuObject.SendMessage("Awake");
        menuObject.SendMessage("Start");
        return menu;
    }

    public static string Show(ButtonsNotifier menu)
    {
        // A lock that is a GameObject counts as shown while active; a UISprite lock also needs
        // alpha above 0, so a sprite faded to 0 reads gone though still active.
        Func<object, string> shown = value => value is GameObject lockObject ? (lockObject.activeSelf ? "shown" : "gone")
            : ((UISprite)value).gameObject.activeSelf && ((UISprite)value).alpha > 0 ? "shown" : "gone";
        Func<object, string> scale = value => "" + ((UISprite)value).transform.localScale.x;
        AudioSource music = menu.GetComponents<AudioSource>()[0];
        // Bar segments print with at most two decimals, e.g. 0.6 as 0.6 and 1 as 1; a button reads
        // on only when both enabled and isEnabled are true.
        return "panels: " + string.Join(" ", typeof(ButtonsNotifier).GetFields().Where(f => f.FieldType == typeof(UIPanel) && ((UIPanel)f.GetValue(menu)).alpha > 0).Select(f => f.Name))
            + "\nlabels: " + string.Join(" ", typeof(ButtonsNotifier).GetFields().Where(f => f.FieldType == typeof(UILabel)).Select(f => f.Name + "=" + ((UILabel)f.GetValue(menu)).text))
            + "\ncar: selectedCar=" + (menu.selectedCar.sprite2D == null ? "none" : menu.selectedCar.sprite2D.name)
            + " " + Join(menu, value => ((UIButton)value).enabled && ((UIButton)value).isEnabled ? "on" : "off", "nextBt", "powerUp1Bt", "powerUp2Bt", "powerUp3Bt")
            + "\nbars: " + Join(menu, value => string.Join("/", ((UISprite[])value).Select(segment => segment.fillAmount.ToString("0.##"))), "speedBar", "handlingBar", "brakingBar")
            + "\nlocks: " + Join(menu, shown, "unlockAll", "level2Locked", "level3Locked", "ModSelectionLock2", "ModSelectionLock3")
            + "\ntoggles: " + Join(menu, scale, "sound", "music", "control01", "control02")
            + "\nmore: " + Join(menu, value => scale(value) + "@" + ((UISprite)value).transform.localPosition, "Rating", "NoAds", "Restore")
            + " MoreButtons turned " + menu.MoreButtons.transform.localRotation.eulerAngles.z
            + "\naudio: music " + music.volume + (music.isPlaying ? " playing" : "") + ", sound " + AudioListener.volume;
    }

    /// <summary>
    /// name=what the field shows, for each field named.
    /// </summary>
    private static string Join(ButtonsNotifier menu, Func<object, string> describe, params string[] names)
    {
        // GetField finds a public field by exact name; a name ButtonsNotifier lacks gives null,
        // and calling GetValue on it throws.
        return string.Join(" ", names.Select(name => name + "=" + describe(typeof(ButtonsNotifier).GetField(name).GetValue(menu))));
    }
}
