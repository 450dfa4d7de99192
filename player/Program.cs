using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Noesis;
using UnityEngine.PlayerLoop;
using Application = UnityEngine.Application;
using Path = System.IO.Path;

namespace UnityPlayer
{
    /// <summary>
    /// Does the Unity player's part: sets the application folders and the settings that point the app at this
    /// machine's server (where not set), builds the main scene, then runs frames and one input line at a time until
    /// the input ends or says quit. After each line it prints what the app shows. Input lines:
    ///   click Name          clicks the named element shown (in the creator: calls its GUI button handler Name, e.g. Close_Select)
    ///   type Name text      types text into the named text or password box
    ///   set Property value  sets a property of the shown view's data context (what a XAML binding does; no bindings here);
    ///                       Property may be a path, e.g. Scene.Name
    ///   do Command          runs a command of the shown view's data context if it can run (what a button bound to it does)
    ///   get Property        prints a property of the shown view's data context
    ///   frames N            runs N frames (30 a second)
    ///   mouse down|move|up x z  in the creator: presses, moves or lets go the mouse over the rink point x z; there `type text`
    ///                       types on the keyboard and `click` reaches only a button that is on (CreatorBoard)
    ///   quit
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("TELTALIA_SERVER_PORT") ?? "5080";
            string[][] settings =
            {
                new[] { "TELTALIA_SERVER_URL", "http://127.0.0.1:" + port }, new[] { "TELTALIA_BLOB_URL", "http://127.0.0.1:" + port + "/blob" },
                new[] { "TELTALIA_AZURE_ACCOUNT", "teltalia" }, new[] { "TELTALIA_AZURE_KEY", Convert.ToBase64String(new byte[32]) }
            };
            foreach (string[] setting in settings.Where(s => Environment.GetEnvironmentVariable(s[0]) == null))
                Environment.SetEnvironmentVariable(setting[0], setting[1]);
            Application.persistentDataPath = Environment.GetEnvironmentVariable("TELTALIA_DATA") ?? Path.Combine(Path.GetTempPath(), "teltalia-player", "data");
            Run(Environment.GetEnvironmentVariable("TELTALIA_MOBILE") == "1", Console.In, Console.Out);
        }

        /// <summary>Builds the main scene and plays it with the input lines, writing what it shows to output.</summary>
        public static void Run(bool mobileVersion, TextReader input, TextWriter output)
        {
            NoesisView view = MainScene.Build(mobileVersion);
            Frames(3);
            output.WriteLine("shows: " + Shows(view.Content));
            for (string line; (line = input.ReadLine()) != null && line.Trim() != "quit";)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3);
                try
                {
                    string result = Do(view.Content, words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null);
                    if (result != null)
                        output.WriteLine(result);
                }
                catch (Exception e)
                {
                    output.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
                Frames(3);
                output.WriteLine("shows: " + Shows(view.Content));
            }
        }

        static string Do(FrameworkElement root, string verb, string name, string text)
        {
            switch (verb)
            {
                case "":
                    return null;
                case "frames":
                    Frames(int.Parse(name));
                    return null;
                case "click":
                    if (root.Visibility != Visibility.Visible) //the creator covers the views: its buttons call their handler on the GUI
                    {
                        if (!CreatorBoard.CanClick(name))
                            return name + ": its button is switched off or not shown";
                        UnityEngine.MonoBehaviour gui = Singleton<CreatorGUI>.Instance.GetComponents<UnityEngine.MonoBehaviour>().First(c => c.GetType().GetMethod(name) != null);
                        gui.GetType().GetMethod(name).Invoke(gui, null);
                    }
                    else
                        Element<ButtonBase>(root, name).PerformClick();
                    return null;
                case "type":
                    if (root.Visibility != Visibility.Visible) //in the creator: typed on the keyboard
                    {
                        CreatorBoard.Type(text == null ? name : name + " " + text);
                        return null;
                    }
                    FrameworkElement box = Element<FrameworkElement>(root, name);
                    if (box is PasswordBox password)
                        password.Password = text ?? "";
                    else
                        ((TextBox)box).Text = text ?? "";
                    return null;
                case "mouse":
                    CreatorBoard.Mouse(name, text);
                    return null;
            }
            string[] path = name.Split('.'); //a path as in a binding: Scene.Name
            object context = Elements(root).Select(e => e.DataContext).LastOrDefault(c => c?.GetType().GetProperty(path[0]) != null)
                ?? throw new ArgumentException("nothing shown has " + path[0]);
            foreach (string part in path.Take(path.Length - 1))
                context = context.GetType().GetProperty(part).GetValue(context);
            PropertyInfo property = context.GetType().GetProperty(path.Last());
            object value = property.GetValue(context);
            switch (verb)
            {
                case "set":
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(context, type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type));
                    return null;
                case "do":
                    if (!((ICommand)value).CanExecute(text))
                        return name + " can't run now";
                    ((ICommand)value).Execute(text);
                    return null;
                case "get":
                    if (value is IEnumerable items && !(value is string))
                        value = "[" + string.Join(", ", items.Cast<object>().Select(i => i.GetType().GetProperty("Name")?.GetValue(i) ?? i)) + "]";
                    return name + ": " + value;
            }
            throw new ArgumentException("unknown input " + verb);
        }

        /// <summary>Runs frames at 30 a second of real time, so that what the app schedules later comes due.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Thread.Sleep(33);
                Runner.Frame(1f / 30f);
            }
        }

        /// <summary>The shown elements in drawing order (the last on top).</summary>
        static IEnumerable<FrameworkElement> Elements(DependencyObject element)
        {
            if (element is UIElement ui && ui.Visibility != Visibility.Visible)
                yield break;
            if (element is FrameworkElement fe)
                yield return fe;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                foreach (FrameworkElement child in Elements(VisualTreeHelper.GetChild(element, i)))
                    yield return child;
        }

        static T Element<T>(FrameworkElement root, string name) where T : class
            => Elements(root).LastOrDefault(e => e.Name == name) as T ?? throw new ArgumentException("no " + typeof(T).Name + " " + name + " is shown");

        /// <summary>The views shown (TELTALIA.Views.*), or the creator and its state when it covers the views.</summary>
        public static string Shows(FrameworkElement root)
        {
            if (root.Visibility != Visibility.Visible)
                return "creator " + Singleton<CreatorGUI>.Instance.GetCreatorState() + ": " + CreatorBoard.Shows();
            return string.Join(", ", Elements(root).Where(e => e.GetType().Namespace?.StartsWith("TELTALIA.Views") == true).Select(e => e.GetType().Name));
        }
    }
}
