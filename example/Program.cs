// The example: a console program that plays the engine's host part for the game. It registers the scenes,
// creates the start's object, runs frames and feeds input from commands read one a line. It prints what
// the game logs, each EventBus event as it is raised, and each sound that starts.
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        private static bool printing;

        public static void Main()
        {
            Start();
            string line;
            while ((line = Console.ReadLine()) != null && Execute(line)) { }
        }

        /// <summary>Registers the scenes and loads the one that holds the start's object.</summary>
        public static void Start()
        {
            if (!printing) PrintEvents();
            printing = true;
            Host.SoundPlayed = (source, clip) => Host.Log($"sound: {clip.name}");
            Scenes.Register();
            Host.Start(typeof(GameBootstrap).Assembly);
            Host.LoadScene("Boot");
        }

        /// <summary>Carries out one command; false once the program should stop.</summary>
        public static bool Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            try
            {
                switch (words[0])
                {
                    case "frames":
                        for (int i = int.Parse(words[1]); i > 0 && !Host.QuitRequested; i--) Host.Frame();
                        break;
                    case "press": Host.Press(Key(words[1])); break;
                    case "release": Host.Release(Key(words[1])); break;
                    case "tap":
                        Host.Press(Key(words[1]));
                        Host.Frame();
                        Host.Release(Key(words[1]));
                        break;
                    case "mouse": Host.PointAt(new Vector2(Number(words[1]), Number(words[2]))); break;
                    case "scroll": Host.Scroll(Number(words[1])); break;
                    case "hover": Host.Hover(Find(words[1])); break;
                    case "click": Host.Click(Find(words[1])); break;
                    case "slider": Find(words[1]).GetComponent<Slider>().value = Number(words[2]); break;
                    case "dropdown": Find(words[1]).GetComponent<TMP_Dropdown>().value = int.Parse(words[2]); break;
                    case "show": Console.WriteLine(Describe(words[1])); break;
                    case "quit": return false;
                    default: Console.WriteLine($"unknown command: {words[0]}"); break;
                }
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException or NullReferenceException)
            {
                Console.WriteLine($"cannot do '{line.Trim()}': {e.Message}");
            }
            return !Host.QuitRequested;
        }

        private static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>An active object by name; NAME#2 is the second of that name.</summary>
        private static GameObject Find(string name)
        {
            string[] parts = name.Split('#');
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            return Host.FindAll(parts[0]).ElementAtOrDefault(index - 1) ?? throw new ArgumentException($"no active object named {name}");
        }

        private static string Describe(string name)
        {
            if (name == "Screen") return $"Screen: {Screen.fullScreenMode} {Screen.width}x{Screen.height}";
            GameObject go = Find(name);
            var text = new StringBuilder($"{name}: active, position {go.transform.position}");
            TMP_Text label = go.GetComponent<TMP_Text>() ?? (go.GetComponent<Selectable>() ? go.GetComponentInChildren<TMP_Text>() : null);
            if (label != null) text.Append($", text \"{label.text}\"");
            if (go.GetComponent<Image>() is { } image) text.Append($", colour {image.color}, fill {image.fillAmount:F2}");
            if (go.GetComponent<SpriteRenderer>() is { } sprite) text.Append($", colour {sprite.color}");
            if (go.GetComponent<Selectable>() is { } control) text.Append($", interactable {control.interactable}");
            if (go.GetComponent<Toggle>() is { } toggle) text.Append($", on {toggle.isOn}");
            if (go.GetComponent<Slider>() is { } slider) text.Append($", value {slider.value}");
            return text.ToString();
        }

        /// <summary>Prints each EventBus event as it is raised, with its arguments.</summary>
        private static void PrintEvents()
        {
            MethodInfo print = typeof(Program).GetMethod(nameof(PrintEvent), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (EventInfo e in typeof(EventBus).GetEvents())
            {
                var parameters = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                var args = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
                var call = Expression.Call(print, Expression.Constant(e.Name), args);
                e.AddEventHandler(null, Expression.Lambda(e.EventHandlerType, call, parameters).Compile());
            }
        }

        private static void PrintEvent(string name, object[] args)
        {
            string shown = string.Join(" ", args.Select(a => a is System.Collections.ICollection c ? $"[{c.Count}]" : Convert.ToString(a, CultureInfo.InvariantCulture)));
            Host.Log(args.Length == 0 ? $"event: {name}" : $"event: {name} {shown}");
        }
    }
}
