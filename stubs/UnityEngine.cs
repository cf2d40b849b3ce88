// Stand-in for the Unity engine, which is a whole engine and can't be had here: only the members
// that the menu calls. There are no frames, no renderer and no browser: PlayerPrefs keeps its
// values in a file from one run to the next, Resources loads blank placeholder sprites from the
// Resources folder, and opening a URL or loading a scene prints what was asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public readonly Transform transform = new Transform();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
        }

        public bool activeSelf { get; private set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Calls the method of that name on every component of this object, as Unity sends
        /// Awake, Start and NGUI's button messages; parameters, as of an event handler, get their
        /// defaults. A message that no component has is reported.
        /// </summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName);
                if (method != null)
                {
                    received = true;
                    try
                    {
                        method.Invoke(component, new object[method.GetParameters().Length]);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform
    {
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public class Sprite
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool ignoreListenerVolume;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    /// <summary>
    /// Keeps every value as text in PlayerPrefs.txt in the working folder, written on each set,
    /// so that the next launch finds what this one saved.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string File = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                        foreach (string line in System.IO.File.ReadAllLines(File))
                            values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            System.IO.File.WriteAllLines(File, Values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return int.Parse(GetString(key, "" + defaultValue), CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return float.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            System.IO.File.Delete(File);
        }
    }

    /// <summary>
    /// Loads sprites from the Resources folder beside the program: a path names a .png file
    /// without its ending, or a folder of them. A sprite is named by its path, e.g. "03/02".
    /// </summary>
    public static class Resources
    {
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Sprite
        {
            return System.IO.File.Exists(Path.Combine(Root, path + ".png")) ? (T)new Sprite { name = path } : null;
        }

        public static T[] LoadAll<T>(string path) where T : Sprite
        {
            return Directory.GetFiles(Path.Combine(Root, path), "*.png").OrderBy(file => file, StringComparer.Ordinal)
                .Select(file => (T)new Sprite { name = path + "/" + Path.GetFileNameWithoutExtension(file) }).ToArray();
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Debug.Log("Application: open URL " + url);
        }

        public static void LoadLevelAsync(int index)
        {
            Debug.Log("Application: load scene " + index);
        }
    }

    /// <summary>
    /// The social platform (a sign-in service): its player is never signed in, unless a test sets
    /// authenticated itself.
    /// </summary>
    public static class Social
    {
        public static readonly SocialPlatform Active = new SocialPlatform();
    }

    public class SocialPlatform
    {
        public readonly LocalUser localUser = new LocalUser();

        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard shown");
        }
    }

    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: sign-in asked");
            callback(authenticated);
        }
    }
}
