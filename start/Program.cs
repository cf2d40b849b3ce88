using System;

/// <summary>
/// The start: opens the menu scene as Unity would, then sends each button message typed on
/// standard input, one a line, printing what the screen shows after start-up and after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        ButtonsNotifier menu = Scene.Open();
        Console.WriteLine(Scene.Show(menu));
        string message;
        while ((message = Console.ReadLine()) != null)
        {
            message = message.Trim();
            if (message == "")
                continue;
            Console.WriteLine("> " + message);
            try
            {
                menu.gameObject.SendMessage(message);
            }
            catch (Exception e)
            {
                // As Unity's console does, the error is shown and the menu goes on.
                Console.WriteLine(e);
            }
            Console.WriteLine(Scene.Show(menu));
        }
    }
}
