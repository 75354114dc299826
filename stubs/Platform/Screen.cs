// Stands in for the phone's screen and the user's finger: shows what the app displays as text and
// carries out the commands a user would (type, tap, pick, answer, back, push, message, quit), one at
// a time on the UI thread. Tests drive it through Do, Text, WaitFor and WaitIdle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorleTro.Platform
{
    public sealed class Screen
    {
        readonly UiThread ui;
        readonly List<string> log = new List<string>();
        Pages pages;

        internal Screen(UiThread ui)
        {
            this.ui = ui;
        }

        /// <summary>The running app (Application.Current of this run).</summary>
        public Application App => pages?.App;

        /// <summary>True once the app has closed (quit, back from its first page, Stop).</summary>
        public bool Closed { get; internal set; }

        /// <summary>What the phone did besides the screen: "[open] uri", "[rating]", "[file] path", "[crash] ...".</summary>
        public IReadOnlyList<string> Log
        {
            get
            {
                lock (log)
                {
                    return log.ToList();
                }
            }
        }

        /// <summary>The screen as it is now, as text: a "== Page: Title ==" heading, then a line per element.</summary>
        public string Text
        {
            get
            {
                try
                {
                    if (!Closed)
                    {
                        return ui.Invoke(() => Reader.Read(pages).Text);
                    }
                }
                catch (InvalidOperationException) when (Closed)
                {
                }
                return "(app closed)" + Environment.NewLine;
            }
        }

        /// <summary>The innermost page shown under any popup (for example a tab's page inside a NavigationPage).</summary>
        public Page Page => ui.Invoke(() => pages.Root == null ? null : Pages.Chain(pages.Root).Last());

        /// <summary>
        /// Carries out one command as the text screen reads it from a line, waits until the app is
        /// idle and returns the screen. Throws CommandException when the command cannot be done.
        /// </summary>
        public string Do(string command)
        {
            if (Closed)
            {
                throw new CommandException("the app is closed");
            }
            ui.Invoke(() => Run(command.Trim()));
            WaitIdle();
            return Text;
        }

        /// <summary>Waits until the UI queue has stayed empty (and no HTTP call was in flight) for 200 ms.</summary>
        public bool WaitIdle(TimeSpan? timeout = null) => Closed || ui.WaitIdle(timeout);

        /// <summary>Waits until the screen shows the text (default 20 s); returns the screen or throws TimeoutException.</summary>
        public string WaitFor(string text, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(20));
            while (true)
            {
                var screen = Text;
                if (screen.Contains(text))
                {
                    return screen;
                }
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("The screen did not show \"" + text + "\":" + Environment.NewLine + screen);
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>Runs code on the UI thread, as app code runs (to read or set what no command reaches).</summary>
        public T Invoke<T>(Func<T> func) => ui.Invoke(func);

        public void Invoke(Action action) => ui.Invoke(action);

        /// <summary>Sends OnSleep (Properties are saved) and ends the app, so another can start.</summary>
        public void Stop() => Phone.Stop(this);

        internal UiThread Ui => ui;

        internal void Attach(Application app)
        {
            pages = new Pages(app);
            ui.AfterWork = pages.Sync;
        }

        internal Pages Pages => pages;

        internal void Say(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        void Run(string line)
        {
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            var layers = Reader.Read(pages).Layers;
            var top = layers.Last();
            if (top.Kind == "dialog" && verb != "answer" && verb != "back" && verb != "push" && verb != "message" && verb != "quit")
            {
                throw new CommandException("an alert is open: answer it");
            }
            switch (verb)
            {
                case "type":
                    Type(top, rest);
                    break;
                case "tap":
                    Tap(top, rest);
                    break;
                case "pick":
                    Pick(layers, rest);
                    break;
                case "answer":
                    Answer(top, rest);
                    break;
                case "back":
                    Back(top);
                    break;
                case "push":
                    Push(rest);
                    break;
                case "message":
                    Message(rest);
                    break;
                case "quit":
                    Phone.Quit();
                    break;
                default:
                    throw new CommandException("unknown command \"" + verb + "\" (type, tap, pick, answer, back, push, message, quit)");
            }
        }

        static string Norm(string value) => Regex.Replace(value ?? "", @"\s+", " ").Trim();

        static bool Same(string a, string b) => string.Equals(Norm(a), Norm(b), StringComparison.OrdinalIgnoreCase);

        static bool Named(Target target, string name) => target.Names.Any(n => Same(n, name));

        void Type(Layer top, string rest)
        {
            var fields = top.Targets.Where(t => t.Type != null && !t.Hidden).ToList();
            Target field = null;
            string value = null;
            var quoted = Regex.Match(rest, "^\"([^\"]*)\"\\s?(.*)$");
            if (quoted.Success)
            {
                field = fields.FirstOrDefault(t => Named(t, quoted.Groups[1].Value));
                value = quoted.Groups[2].Value;
            }
            else
            {
                // The longest name the line starts with; what follows is the text.
                foreach (var candidate in fields)
                {
                    foreach (var name in candidate.Names.OrderByDescending(n => n.Length))
                    {
                        var n = Norm(name);
                        if ((Same(rest, n) || rest.StartsWith(n + " ", StringComparison.OrdinalIgnoreCase)) && (field == null || n.Length > value.Length))
                        {
                            field = candidate;
                            value = n;
                        }
                    }
                }
                value = field == null ? null : rest.Length > value.Length ? rest.Substring(value.Length + 1) : "";
            }
            if (field == null)
            {
                throw new CommandException("no field to type in: " + rest);
            }
            if (!field.Enabled)
            {
                throw new CommandException(field.Label + " is disabled");
            }
            field.Type(value);
        }

        void Tap(Layer top, string rest)
        {
            var targets = top.Targets.Where(t => t.Tap != null && !t.Hidden).ToList();
            // "tap tool <name>" taps a toolbar item only.
            var tool = Regex.Match(rest, @"^tool\s+(.+)$");
            if (tool.Success)
            {
                targets = targets.Where(t => t.Kind == "tool").ToList();
                rest = tool.Groups[1].Value;
            }
            var found = ExactFirst(targets.Where(t => t.Kind != "row" && Named(t, rest)).ToList(), rest);
            var numbered = Regex.Match(rest, @"^(\d+)\s+(.+)$");
            if (found.Count == 0 && numbered.Success)
            {
                var item = int.Parse(numbered.Groups[1].Value);
                var inItem = targets.Where(t => t.Item == item).ToList();
                found = ExactFirst(inItem.Where(t => t.Kind != "row" && Named(t, numbered.Groups[2].Value)).ToList(), numbered.Groups[2].Value);
                if (found.Count == 0)
                {
                    found = ByText(inItem, numbered.Groups[2].Value);
                }
            }
            if (found.Count == 0)
            {
                found = ByText(targets, rest);
            }
            if (found.Count == 0)
            {
                throw new CommandException("nothing to tap named \"" + rest + "\"");
            }
            var outside = found.Where(t => t.Item == 0).ToList();
            if (outside.Count == 0 && found.Select(t => t.Item).Distinct().Count() > 1)
            {
                throw new CommandException("\"" + rest + "\" is in items " + string.Join(", ", found.Select(t => t.Item).Distinct()) + ": say which, e.g. tap " + found[0].Item + " " + rest);
            }
            var target = outside.Count > 0 ? outside[0] : found[0];
            if (!target.Enabled)
            {
                throw new CommandException(target.Label + " is disabled");
            }
            target.Tap();
        }

        // Of targets named alike, those whose name has the exact case ("Ver más", not "VER MÁS").
        static List<Target> ExactFirst(List<Target> found, string name)
        {
            var exact = found.Where(t => t.Names.Any(n => Norm(n) == Norm(name))).ToList();
            return exact.Count > 0 ? exact : found;
        }

        // Tappables and list rows holding a text equal to the name, the innermost first.
        static List<Target> ByText(List<Target> targets, string name)
        {
            return targets.Where(t => t.Texts.Any(x => Same(x, name))).OrderBy(t => t.Texts.Count).ThenBy(t => t.Kind == "row" ? 1 : 0).Take(1).ToList();
        }

        void Pick(List<Layer> layers, string rest)
        {
            var match = Regex.Match(rest, @"^(.*?)\s*(\d+)$");
            if (!match.Success)
            {
                throw new CommandException("pick <list> <n>");
            }
            var name = match.Groups[1].Value;
            var n = int.Parse(match.Groups[2].Value);
            var top = layers.Last();
            var lists = layers.Where(l => l.Kind != "picker").Last().Targets.Where(t => t.Pick != null).ToList();
            var target = top.Kind == "picker" && name.Length == 0 ? layers.SelectMany(l => l.Targets).FirstOrDefault(t => t.Source == top.Source) : lists.FirstOrDefault(t => Named(t, name));
            if (target == null)
            {
                throw new CommandException("no list or picker named \"" + name + "\"" + (lists.Count == 0 ? "" : " (there are: " + string.Join(", ", lists.Select(t => t.Label)) + ")"));
            }
            if (n < 1 || n > target.Count)
            {
                throw new CommandException(target.Label + " has " + target.Count + " items");
            }
            if (!target.Enabled)
            {
                throw new CommandException(target.Label + " is disabled");
            }
            target.Pick(n - 1);
            if (target.Kind == "picker")
            {
                pages.ClosePicker();
            }
        }

        void Answer(Layer top, string rest)
        {
            if (top.Kind != "dialog")
            {
                throw new CommandException("no alert to answer");
            }
            pages.Dialogs.Remove(top.Source);
            if (top.Source is AlertArguments alert)
            {
                if (alert.Accept != null && Same(alert.Accept, rest))
                {
                    alert.SetResult(true);
                }
                else if (Same(alert.Cancel, rest))
                {
                    alert.SetResult(false);
                }
                else
                {
                    pages.Dialogs.Add(alert);
                    throw new CommandException("the alert has no button \"" + rest + "\"");
                }
                return;
            }
            var sheet = (ActionSheetArguments)top.Source;
            var button = Reader.Buttons(sheet).FirstOrDefault(b => b != null && Same(b, rest));
            if (button == null)
            {
                pages.Dialogs.Add(sheet);
                throw new CommandException("the sheet has no button \"" + rest + "\"");
            }
            sheet.SetResult(button);
        }

        // A push arrives and the user opens it: the JSON object's keys become its additionalData.
        static void Push(string json)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject.Parse(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                throw new CommandException("push <json object>, e.g. push {\"Redirection\":\"NewsPage\"}");
            }
            Com.OneSignal.OneSignal.Current.OpenNotification(json);
        }

        // The user clicks an in-app message whose action is the URL.
        static void Message(string url)
        {
            if (url.Length == 0)
            {
                throw new CommandException("message <url>, e.g. message https://example.com/?redireccion=noticias");
            }
            Com.OneSignal.OneSignal.Current.ClickInAppMessage(url);
        }

        void Back(Layer top)
        {
            switch (top.Kind)
            {
                case "dialog":
                    pages.Dialogs.Remove(top.Source);
                    if (top.Source is AlertArguments alert)
                    {
                        alert.SetResult(false);
                    }
                    else
                    {
                        ((ActionSheetArguments)top.Source).SetResult(((ActionSheetArguments)top.Source).Cancel);
                    }
                    break;
                case "picker":
                    pages.ClosePicker();
                    break;
                case "popup":
                    // Android's back on a popup: the popup may keep it (OnBackButtonPressed answers
                    // true), else it leaves the popup stack.
                    var popup = (PopupPage)top.Source;
                    var keeps = popup.GetType().GetMethod("OnBackButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance).DeclaringType != typeof(Page) && popup.SendBackButtonPressed();
                    if (!keeps)
                    {
                        PopupNavigation.Instance.RemovePageAsync(popup);
                    }
                    break;
                case "menu":
                    foreach (var page in Pages.Chain(pages.Root))
                    {
                        (page as FlyoutPage)?.SetValue(FlyoutPage.IsPresentedProperty, false);
                        (page as MasterDetailPage)?.SetValue(MasterDetailPage.IsPresentedProperty, false);
                    }
                    break;
                default:
                    // Android's back: the shown page handles it (a NavigationPage pops, a modal is
                    // popped); when nothing does, the app's activity ends.
                    if (pages.Root == null || !pages.Root.SendBackButtonPressed())
                    {
                        Phone.Quit();
                    }
                    break;
            }
        }
    }
}
