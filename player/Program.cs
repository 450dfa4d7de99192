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
    ///                       Property may be a path, e.g. Scene.Name, and List[i] is the i-th item of a list (Packages[0].Package);
    ///                       value may be an item, as a selection in a bound list gives it: a path (SupportedLanguages[1]) or
    ///                       the name an item of the context's lists shows (Deutsch). What only the sign-in answer sets is refused,
    ///                       and so are the coach limits (CoachLimitedConfiguration) and organisation memberships (Organisations).
    ///                       Where two shown views have the property, the path begins with the view meant: EditFileView.OpenPreviewCommand
    ///   do Command [row]    runs a command of the shown view's data context if it can run (what a button bound to it does),
    ///                       e.g. a row's own Packages[0].ShowDetailsCommand, or EditLineCommand Lines[0] for a row's button
    ///   get Property        prints a property of the shown view's data context
    ///   drag From To        presses the mouse on a shown element, moves onto another and releases it: Name, List[i] (an item
    ///                       of the named list) or List[i].Part (the element named Part in it), e.g. drag PlayerList[0] CenterContainer
    ///   choose /path/file   chooses the file in the open-file dialog shown and presses Open
    ///   frames N            runs N frames (30 a second)
    ///   mouse down|move|up x z  in the creator: presses, moves or lets go the mouse over the rink point x z; there `type text`
    ///                       types on the keyboard and `click` reaches only a button that is on (CreatorBoard)
    ///   quit
    /// While a dialog is shown (warning, option, progress, text input, files), all but get and frames reach only the dialog.
    /// With TELTALIA_SCENE=DataUpload it builds the data-upload scene instead and only runs frames.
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
            if (Environment.GetEnvironmentVariable("TELTALIA_SCENE") == "DataUpload")
                RunDataUpload(Console.In);
            else
                Run(Environment.GetEnvironmentVariable("TELTALIA_MOBILE") == "1", Console.In, Console.Out);
        }

        /// <summary>Builds the data-upload scene: one object holding DataUpload, which archives all the user's data in the
        /// data folder and uploads it (it reports to the log); then runs the frames the input asks for (frames N) until it ends.</summary>
        static void RunDataUpload(TextReader input)
        {
            Runner.BeginLoad();
            new UnityEngine.GameObject("DataUpload").AddComponent<DataUpload>();
            Runner.EndLoad();
            for (string line; (line = input.ReadLine()) != null && line.Trim() != "quit";)
                if (line.StartsWith("frames "))
                    Frames(int.Parse(line.Substring(7)));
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
                FrameworkElement dialog = Elements(view.Content).LastOrDefault(IsDialog); //a dialog shown takes the input, as its backdrop covers the views
                try
                {
                    string result = Do(dialog != null && words[0] != "get" && words[0] != "frames" ? dialog : view.Content, words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null);
                    if (result != null)
                        output.WriteLine(result);
                }
                catch (Exception e)
                {
                    output.WriteLine("error: " + (e.InnerException ?? e).Message + (dialog == null ? "" : " (the " + dialog.GetType().Name + " takes the input)"));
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
                case "drag":
                    Drag(root, name, text);
                    return null;
                case "choose":
                    Choose(root, text == null ? name : name + " " + text);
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
            string rest = name;
            root = View(root, ref rest);
            string[] path = rest.Split('.'); //a path as in a binding: Scene.Name, Packages[0].ShowDetailsCommand
            if (verb == "set" && path.Any(part => OutOfReach.Contains(part.Split('[')[0])))
                return name + " refused: only the server sets it";
            List<object> owners = new List<object> { Context(root, path[0]) ?? throw new ArgumentException("nothing shown has " + path[0]) };
            foreach (string part in path.Take(path.Length - 1))
                owners.Add(Step(owners.Last(), part));
            object context = owners.Last();
            PropertyInfo property = context.GetType().GetProperty(path.Last().Split('[')[0]);
            object value = Step(context, path.Last());
            switch (verb)
            {
                case "set":
                    if (path.Where((part, i) => owners[i] is TELTALIA.IUSerSettings && SignInAnswer.Contains(part.Split('[')[0])).Any())
                        return name + " refused: only the sign-in answer sets it";
                    property.SetValue(context, Value(root, context, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, text));
                    return null;
                case "do":
                    object parameter = text == null ? null : Read(root, text) ?? text; //a row's command gets its row: do EditLineCommand Lines[0]
                    if (!((ICommand)value).CanExecute(parameter))
                        return name + " can't run now";
                    ((ICommand)value).Execute(parameter);
                    return null;
                case "get":
                    if (value is IEnumerable items && !(value is string))
                        value = "[" + string.Join(", ", items.Cast<object>().Select(Shown)) + "]";
                    return name + ": " + (value == null ? null : Shown(value));
            }
            throw new ArgumentException("unknown input " + verb);
        }

        /// <summary>What the user's licence rests on: only the sign-in answer sets these user settings.</summary>
        static readonly string[] SignInAnswer = { "UserRight", "ExpirationDate", "ApplicationType", "Permission" };

        /// <summary>What the licence and a user's rights rest on wherever a view model holds it: the coach limits'
        /// configuration (from the server) and the user's organisation memberships (from the sign-in answer).</summary>
        static readonly string[] OutOfReach = { "CoachLimitedConfiguration", "Organisations" };

        /// <summary>The shown view a path names first (EditFileView.OpenPreviewCommand), with the path left, or else root.</summary>
        static FrameworkElement View(FrameworkElement root, ref string path)
        {
            string first = path.Split('.')[0];
            FrameworkElement view = Elements(root).LastOrDefault(e => e.GetType().Name == first && IsView(e));
            if (view != null)
                path = path.Substring(first.Length + 1);
            return view ?? root;
        }

        static bool IsView(FrameworkElement element) => element.GetType().Namespace?.StartsWith("TELTALIA.Views") == true;

        /// <summary>The dialogs (warning, option, progress, text input, files): each covers the views with its backdrop.</summary>
        static bool IsDialog(FrameworkElement element) => element.GetType().Namespace == "GALLANIX.UI.UserControls" && element.GetType().Name.Contains("Dialog");

        /// <summary>The shown data context (the topmost) that has the property a path begins with.</summary>
        static object Context(FrameworkElement root, string part)
            => Elements(root).Select(e => e.DataContext).LastOrDefault(c => c?.GetType().GetProperty(part.Split('[')[0]) != null);

        /// <summary>What a path reads from the shown data contexts; null where nothing shown has it.</summary>
        static object Read(FrameworkElement root, string path)
        {
            root = View(root, ref path);
            object context = Context(root, path.Split('.')[0]);
            return context == null ? null : path.Split('.').Aggregate(context, Step);
        }

        /// <summary>A step of a path: a property, or Property[i], the i-th item of a list property.</summary>
        static object Step(object context, string part)
        {
            string[] words = part.Split('[', ']');
            object value = (context.GetType().GetProperty(words[0]) ?? throw new ArgumentException("no " + words[0] + " in " + context.GetType().Name)).GetValue(context);
            return words.Length > 1 ? ((IEnumerable)value).Cast<object>().ElementAt(int.Parse(words[1])) : value;
        }

        /// <summary>What a value stands for: text, a number, an enum value, or else an item, as a selection in a bound list
        /// gives it: a path (Languages[1]) or the item of one of the context's lists that is shown by that name (Deutsch).</summary>
        static object Value(FrameworkElement root, object context, Type type, string text)
        {
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(text, type);
            return Read(root, text) ?? context.GetType().GetProperties().Where(p => p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                .SelectMany(p => ((IEnumerable)p.GetValue(context))?.Cast<object>() ?? new object[0])
                .FirstOrDefault(i => type.IsInstanceOfType(i) && Shown(i).ToString() == text) ?? throw new ArgumentException("no list shows " + text);
        }

        /// <summary>How an item is shown: its Name, if it has one.</summary>
        static object Shown(object item) => item.GetType().GetProperty("Name")?.GetValue(item) ?? item;

        /// <summary>Presses the mouse on a shown element, moves it onto another and releases it there, as a user's drag
        /// does: each event goes to the element under the pointer, or to the one that has captured the mouse.</summary>
        static void Drag(FrameworkElement root, string from, string to)
        {
            BindItems(root);
            Point start = Center(Target(root, from));
            Pointer(root, start, MouseButtonState.Released, UIElement.PreviewMouseMoveEvent, UIElement.MouseMoveEvent); //the pointer comes to it
            Pointer(root, start, MouseButtonState.Pressed, UIElement.PreviewMouseDownEvent, UIElement.MouseDownEvent);
            Frames(3); //held a moment
            Pointer(root, start, MouseButtonState.Pressed, UIElement.PreviewMouseMoveEvent, UIElement.MouseMoveEvent);
            Pointer(root, new Point(start.X + 10, start.Y), MouseButtonState.Pressed, UIElement.PreviewMouseMoveEvent, UIElement.MouseMoveEvent);
            Frames(3);
            BindItems(root);
            Point end = Center(Target(root, to));
            Pointer(root, end, MouseButtonState.Pressed, UIElement.PreviewMouseMoveEvent, UIElement.MouseMoveEvent);
            Frames(3);
            Pointer(root, end, MouseButtonState.Released, UIElement.MouseUpEvent);
        }

        /// <summary>Raises mouse events at a point on the element that has captured the mouse, or else on the one under it.</summary>
        static void Pointer(FrameworkElement root, Point point, MouseButtonState button, params RoutedEvent[] events)
        {
            UIElement target = Elements(root).LastOrDefault(e => e.IsMouseCaptured) ?? VisualTreeHelper.HitTest(root, point).VisualHit as UIElement ?? root;
            foreach (RoutedEvent routedEvent in events)
            {
                MouseButtonEventArgs args = new MouseButtonEventArgs(routedEvent, point) { LeftButton = button };
                target.RaiseEvent(args);
                if (args.Handled) //a handled preview event stops its pair
                    break;
            }
        }

        /// <summary>The shown element a name stands for: Name, List[i] (the i-th item of the named list) or List[i].Part (the element named Part in it).</summary>
        static FrameworkElement Target(FrameworkElement root, string name)
        {
            string[] parts = name.Split('[', ']', '.');
            FrameworkElement element = Element<FrameworkElement>(root, parts[0]);
            if (parts.Length > 1)
            {
                object item = ((ItemsControl)element).Items[int.Parse(parts[1])];
                element = Elements(element).First(e => VisualTreeHelper.GetParent(e) == element && (e == item || e.DataContext == item));
            }
            return parts.Length > 3 ? Element<FrameworkElement>(element, parts[3]) : element;
        }

        /// <summary>The middle of the element, or of its first part that has a size, on the screen.</summary>
        static Point Center(FrameworkElement element)
        {
            FrameworkElement sized = Elements(element).First(e => e.ActualWidth > 0 && e.ActualHeight > 0);
            Point origin = sized.PointFromScreen(new Point(0, 0));
            return new Point(sized.ActualWidth / 2 - origin.X, sized.ActualHeight / 2 - origin.Y);
        }

        /// <summary>Does what the XAML's ItemsSource bindings do: a shown list shows the items its binding names in its data context.</summary>
        static void BindItems(FrameworkElement root)
        {
            foreach (ItemsControl list in Elements(root).OfType<ItemsControl>().ToList())
            {
                string path = BindingOperations.GetBinding(list, ItemsControl.ItemsSourceProperty)?.Path;
                object items = path?.Split('.').Aggregate(list.DataContext, (context, part) => context == null ? null : Step(context, part));
                if (path != null && items != list.ItemsSource)
                    list.ItemsSource = (IEnumerable)items;
            }
        }

        /// <summary>Chooses a file in the shown open-file dialog as a user does: unfolds the folders down to it, selects it and presses Open.</summary>
        static void Choose(FrameworkElement root, string file)
        {
            ItemsControl folder = Element<TreeView>(root, "foldersItem");
            while (true)
            {
                TreeViewItem item = folder.Items.OfType<TreeViewItem>().FirstOrDefault(i => file == (string)i.Tag || file.StartsWith(i.Tag + "/"))
                    ?? throw new ArgumentException(file + " is not in the dialog");
                if (file == (string)item.Tag)
                {
                    item.IsSelected = true;
                    break;
                }
                item.IsExpanded = true;
                folder = item;
            }
            Element<ButtonBase>(root, "OpenButton").PerformClick();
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

        /// <summary>The views shown (TELTALIA.Views.*) and dialogs with their texts, or the creator and its state when it covers the views.</summary>
        public static string Shows(FrameworkElement root)
        {
            if (root.Visibility != Visibility.Visible)
                return "creator " + Singleton<CreatorGUI>.Instance.GetCreatorState() + ": " + CreatorBoard.Shows();
            return string.Join(", ", Elements(root).Where(e => IsView(e) || IsDialog(e)).Select(e => e.GetType().Name + (IsView(e) ? "" : string.Concat(
                Elements(e).OfType<TextBlock>().Where(t => t.Name != "" && !string.IsNullOrEmpty(t.Text)).Select(t => " \"" + t.Text + "\"")))));
        }
    }
}
