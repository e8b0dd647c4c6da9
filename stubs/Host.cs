// Stand-in for the Cocoa host that NSApplication.Main runs (macOS is not on this machine). It loads
// Main.storyboard beside the program, shows the initial window, then runs the main loop: the work
// queued for the main thread, and typed commands read from standard input (see README). Windows are
// shown as text; alerts and open panels ask on standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;

namespace AppKit
{
    internal static class Host
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static int operations;
        static Thread mainThread;
        static Storyboard storyboard;
        internal static readonly List<NSWindow> windows = new List<NSWindow>();

        // Counts each BackgroundWorker's operation while it runs, and hands its completion to the
        // main thread's queue.
        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { Host.Post(() => d(state)); }
            public override void OperationStarted() { lock (gate) { operations++; } }
            public override void OperationCompleted() { lock (gate) { operations--; Monitor.PulseAll(gate); } }
        }

        // A macOS account always has a Desktop folder, which the program's paths start from.
        internal static void Init()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create);
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
        }

        internal static void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        // Runs the action on the main thread and returns once it has run there.
        internal static void Send(Action action)
        {
            if (Thread.CurrentThread == mainThread)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } finally { done.Set(); } });
                done.Wait();
            }
        }

        internal static void Run()
        {
            storyboard = new Storyboard(Path.Combine(AppContext.BaseDirectory, "Main.storyboard"));
            storyboard.Instantiate(storyboard.ApplicationId);
            var windowController = (NSWindowController)storyboard.Instantiate(storyboard.InitialId);
            var content = (NSViewController)storyboard.Instantiate(windowController.contentId);
            Present(windowController.Window, content, null);
            NSApplication.SharedApplication.Delegate?.DidFinishLaunching(new NSNotification());
            string line;
            while (true)
            {
                RunQueued();
                if ((line = Console.ReadLine()?.Trim()) == null || line == "quit")
                {
                    break;
                }
                if (line.Length > 0)
                {
                    Console.WriteLine("> " + line);
                    Catch(() => Command(line));
                }
            }
            // Quitting exits the process at once, without asking the app delegate. In Cocoa,
            // terminate: first asks applicationShouldTerminate and then sends
            // applicationWillTerminate.
            Environment.Exit(0);
        }

        static void Catch(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.WriteLine("  error: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message);
            }
        }

        static void RunQueued()
        {
            while (true)
            {
                Action action;
                lock (gate)
                {
                    if (queue.Count == 0)
                    {
                        return;
                    }
                    action = queue.Dequeue();
                }
                Catch(action);
            }
        }

        static void Wait()
        {
            while (true)
            {
                RunQueued();
                lock (gate)
                {
                    if (queue.Count == 0 && operations == 0)
                    {
                        return;
                    }
                    if (queue.Count == 0)
                    {
                        Monitor.Wait(gate, 100);
                    }
                }
            }
        }

        static void Present(NSWindow window, NSViewController controller, NSViewController presenting)
        {
            controller.PresentingViewController = presenting;
            window.ContentViewController = controller;
            window.ContentView = controller.View;
            windows.Add(window);
            controller.ViewDidLoad();
            // Unlike Cocoa, which follows viewWillAppear with viewDidAppear once the view is on
            // screen, this stub never calls ViewDidAppear for a presented controller.
            controller.ViewWillAppear();
        }

        static void Command(string line)
        {
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(' ', 2);
            string name = args[0];
            string value = args.Length > 1 ? args[1] : "";
            switch (words[0])
            {
                case "show": Show(); break;
                case "wait": Wait(); break;
                case "close": CloseFront(); break;
                case "click": Click(rest); break;
                case "type": Type(Find<NSTextField>(name), value); break;
                case "select": Select(Find<NSPopUpButton>(name), value); break;
                case "row": ClickRow(Find<NSTableView>(name), int.Parse(value)); break;
                case "check": Check(Find<NSOutlineView>(name), int.Parse(value)); break;
                case "expand":
                    NSOutlineView outline = Find<NSOutlineView>(name);
                    outline.ExpandItem(outline.ItemAtRow(int.Parse(value)), false);
                    break;
                default: Console.WriteLine("  unknown command: " + words[0]); break;
            }
        }

        // ---- finding controls by name ----

        // The controller properties and fields that hold the window's views, by their names.
        static Dictionary<object, string> Names(NSWindow window)
        {
            var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            object owner = window.ContentViewController;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = owner?.GetType(); t != null && t != typeof(NSViewController); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags).Where(f => !f.Name.Contains('<')))
                {
                    AddName(names, f.GetValue(owner), f.Name);
                }
                foreach (PropertyInfo p in t.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    AddName(names, p.GetValue(owner), p.Name);
                }
            }
            return names;
        }

        static void AddName(Dictionary<object, string> names, object value, string name)
        {
            if (value is NSView)
            {
                names.TryAdd(value, name);
            }
        }

        // What a person can reach in a view: the view, and what it shows (the selected tab only).
        static IEnumerable<object> Reachable(NSView view)
        {
            yield return view;
            if (view is NSTabView tabs)
            {
                foreach (NSTabViewItem item in tabs.items)
                {
                    yield return item;
                }
                if (tabs.Selected?.View != null)
                {
                    foreach (object inner in Reachable(tabs.Selected.View))
                    {
                        yield return inner;
                    }
                }
            }
            foreach (NSView sub in view.subviews)
            {
                foreach (object inner in Reachable(sub))
                {
                    yield return inner;
                }
            }
        }

        static object Find(string name)
        {
            for (int w = windows.Count - 1; w >= 0; w--)
            {
                Dictionary<object, string> names = Names(windows[w]);
                List<object> reachable = Reachable(windows[w].ContentView).ToList();
                object found = reachable.FirstOrDefault(o => names.TryGetValue(o, out string n) && n == name)
                    ?? reachable.FirstOrDefault(o => (o is NSButton b && !(o is NSPopUpButton) && b.Title == name) || (o is NSTabViewItem i && i.Label == name));
                if (found != null)
                {
                    return found;
                }
            }
            return MenuItems(NSApplication.SharedApplication.mainMenu).FirstOrDefault(m => m.Title == name);
        }

        static IEnumerable<NSMenuItem> MenuItems(List<NSMenuItem> items)
        {
            return items.SelectMany(m => new[] { m }.Concat(MenuItems(m.submenu)));
        }

        static T Find<T>(string name) where T : class
        {
            return Usable<T>(Find(name), name);
        }

        // The control found, if it is a T that a person can use: shown and enabled.
        static T Usable<T>(object control, string name) where T : class
        {
            T found = control as T;
            if (found == null)
            {
                throw new InvalidOperationException("no " + typeof(T).Name + " named \"" + name + "\" in the open windows");
            }
            if (found is NSView view && (Hidden(view) || (view is NSControl c && !c.Enabled)))
            {
                throw new InvalidOperationException("\"" + name + "\" is " + (Hidden(view) ? "hidden" : "disabled") + " and refuses");
            }
            return found;
        }

        static bool Hidden(NSView view) { return view != null && (view.Hidden || Hidden(view.superview)); }

        // ---- typed commands ----

        static void Click(string name)
        {
            object found = Find(name);
            if (found is NSTabViewItem item)
            {
                item.tabView.Select(item);
            }
            else if (found is NSMenuItem menuItem)
            {
                Send(menuItem.sends, menuItem);
            }
            else if (found is NSButton && !(found is NSPopUpButton))
            {
                Press(Usable<NSButton>(found, name));
            }
            else
            {
                Console.WriteLine("  no button or menu item named \"" + name + "\"");
            }
        }

        static void Press(NSButton button)
        {
            if (button.type == NSButtonType.Switch)
            {
                button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            }
            else if (button.type == NSButtonType.Radio)
            {
                foreach (NSButton other in (button.superview?.subviews ?? new List<NSView>()).OfType<NSButton>())
                {
                    if (other != button && other.type == NSButtonType.Radio && other.sends?.Selector == button.sends?.Selector)
                    {
                        other.State = NSCellStateValue.Off;
                    }
                }
                button.State = NSCellStateValue.On;
            }
            if (!button.OnActivated())
            {
                Send(button.sends, button);
            }
        }

        // A field with a formatter keeps each typed character that the formatter accepts, as Cocoa asks
        // it on every edit, and takes the formatter's text when the editing ends.
        static void Type(NSTextField field, string text)
        {
            if (field.Formatter == null)
            {
                field.StringValue = text;
                return;
            }
            string typed = "";
            foreach (char c in text)
            {
                if (field.Formatter.IsPartialStringValid(typed + c, out string newString, out _))
                {
                    typed += c;
                }
                else if (newString != null)
                {
                    typed = newString;
                }
            }
            field.StringValue = field.Formatter.GetObjectValue(out NSObject value, typed, out _) ? field.Formatter.StringFor(value) : typed;
        }

        static void Select(NSPopUpButton popUp, string title)
        {
            if (!popUp.items.Any(i => i.Title == title))
            {
                Console.WriteLine("  no item \"" + title + "\"");
                return;
            }
            popUp.SelectItem(title);
            Send(popUp.sends, popUp);
        }

        static void ClickRow(NSTableView table, int row)
        {
            table.ClickedRow = row;
            table.SelectedRow = row;
            Send(table.sends, table);
        }

        static void Check(NSOutlineView outline, int row)
        {
            NSObject item = outline.ItemAtRow(row);
            if (item == null || !(outline.Delegate?.GetView(outline, outline.columns.FirstOrDefault(), item) is NSButton box))
            {
                Console.WriteLine("  row " + row + " shows no check box");
                return;
            }
            Press(box);
        }

        static void CloseFront()
        {
            NSWindow window = windows.LastOrDefault();
            NSButton close = window?.StandardWindowButton(NSWindowButton.CloseButton);
            if (close == null || close.Hidden)
            {
                Console.WriteLine("  the close button is hidden and refuses");
                return;
            }
            close.State = NSCellStateValue.On;
            window.Close();
            close.State = NSCellStateValue.Off;
        }

        // A segue runs, or the action goes to its target: for the first responder, the front window's
        // content view controller, then the app delegate, then the application.
        static void Send(Connection connection, NSObject sender)
        {
            if (connection?.SegueDestination != null)
            {
                var controller = (NSViewController)storyboard.Instantiate(connection.SegueDestination);
                NSViewController source = (sender as NSView)?.Window?.ContentViewController;
                Present(new NSWindow { isSheet = connection.SegueKind == "sheet" }, controller, connection.SegueKind == "show" ? null : source);
                return;
            }
            if (connection?.Selector == null)
            {
                return;
            }
            // Cocoa's responder chain first walks the key window's views, the window and its
            // controller, and then asks the application before its delegate. This stub skips those
            // steps and tries the app delegate ahead of the application.
            object[] targets = connection.Target != null
                ? new object[] { connection.Target }
                : new object[] { windows.LastOrDefault()?.ContentViewController, NSApplication.SharedApplication.Delegate, NSApplication.SharedApplication };
            foreach (object target in targets.Where(t => t != null))
            {
                MethodInfo method = Storyboard.Methods(target.GetType()).FirstOrDefault(m => m.GetCustomAttribute<ExportAttribute>()?.Selector == connection.Selector);
                if (method != null)
                {
                    method.Invoke(target, new object[] { sender });
                    return;
                }
            }
            Console.WriteLine("  nothing answers " + connection.Selector);
        }

        // ---- modal prompts ----

        internal static nint RunAlert(NSAlert alert, List<string> buttons)
        {
            Console.WriteLine("alert (" + alert.AlertStyle + "): " + alert.MessageText);
            if (alert.InformativeText.Length > 0)
            {
                Console.WriteLine("  " + alert.InformativeText);
            }
            Console.WriteLine("  buttons: " + string.Join(" | ", buttons));
            while (true)
            {
                string line = Console.ReadLine()?.Trim() ?? "";
                int index = line.Length == 0 ? 0 : buttons.FindIndex(b => string.Equals(b, line, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                {
                    Console.WriteLine("  pressed " + buttons[index]);
                    return 1000 + index;
                }
                Console.WriteLine("  no button \"" + line + "\"; answer with a button's title");
            }
        }

        internal static nint RunPanel(NSOpenPanel panel)
        {
            string what = panel.CanChooseFiles && panel.CanChooseDirectories ? "files or folders" : panel.CanChooseFiles ? "files" : "folders";
            if (panel.AllowedFileTypes != null)
            {
                what += " of type " + string.Join(", ", panel.AllowedFileTypes);
            }
            Console.WriteLine("open panel: " + what + (panel.AllowsMultipleSelection ? ", one or several (separated by ;)" : ", one"));
            while (true)
            {
                string line = Console.ReadLine()?.Trim() ?? "";
                if (line.Length == 0)
                {
                    Console.WriteLine("  cancelled");
                    return 0;
                }
                string[] paths = line.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0)
                    .Select(p => Path.TrimEndingDirectorySeparator(Path.GetFullPath(p))).ToArray();
                string refusal = paths.Length > 1 && !panel.AllowsMultipleSelection ? "this panel takes one path" : paths.Select(p => Refusal(panel, p)).FirstOrDefault(r => r != null);
                if (refusal == null)
                {
                    panel.Urls = paths.Select(NSUrl.FromFilename).ToArray();
                    Console.WriteLine("  chose " + string.Join("; ", paths));
                    return 1;
                }
                Console.WriteLine("  refused: " + refusal);
            }
        }

        static string Refusal(NSOpenPanel panel, string path)
        {
            if (Directory.Exists(path))
            {
                return panel.CanChooseDirectories ? null : path + " is a folder, and this panel takes files";
            }
            if (!File.Exists(path))
            {
                return path + " does not exist";
            }
            if (!panel.CanChooseFiles)
            {
                return path + " is a file, and this panel takes folders";
            }
            string type = Path.GetExtension(path).TrimStart('.');
            return panel.AllowedFileTypes == null || panel.AllowedFileTypes.Any(t => string.Equals(t, type, StringComparison.OrdinalIgnoreCase))
                ? null : path + " is not of type " + string.Join(", ", panel.AllowedFileTypes);
        }

        // ---- show ----

        static void Show()
        {
            foreach (NSWindow window in windows)
            {
                Console.WriteLine("window \"" + window.Title + "\"" + (window.StandardWindowButton(NSWindowButton.CloseButton).Hidden ? " (close button hidden)" : ""));
                Print(window.ContentView, Names(window), "  ");
            }
        }

        static string Flags(NSView view)
        {
            return (view is NSControl c && !c.Enabled ? " disabled" : "") + (view.Hidden ? " hidden" : "");
        }

        static string Label(Dictionary<object, string> names, object view)
        {
            return names.TryGetValue(view, out string name) ? name + " " : "";
        }

        static void Print(NSView view, Dictionary<object, string> names, string indent)
        {
            string label = Label(names, view);
            switch (view)
            {
                case NSOutlineView outline:
                    Console.WriteLine(indent + "outline " + label.Trim());
                    List<KeyValuePair<NSObject, int>> rows = outline.Rows();
                    for (int i = 0; i < rows.Count; i++)
                    {
                        NSObject item = rows[i].Key;
                        bool collapsed = !outline.IsExpanded(item) && outline.DataSource.ItemExpandable(outline, item);
                        Console.WriteLine(indent + "  " + i + ": " + new string(' ', 2 * rows[i].Value) + Cell(outline.Delegate?.GetView(outline, outline.columns.FirstOrDefault(), item)) + (collapsed ? " (collapsed)" : ""));
                    }
                    return;
                case NSTableView table:
                    Console.WriteLine(indent + "table " + label + "(" + string.Join(" | ", table.columns.Select(c => c.Title)) + ")");
                    nint count = table.DataSource?.GetRowCount(table) ?? 0;
                    for (nint row = 0; row < count; row++)
                    {
                        Console.WriteLine(indent + "  " + row + ": " + string.Join(" | ", table.columns.Select(c => Cell(table.Delegate?.GetViewForItem(table, c, row)))));
                    }
                    return;
                case NSTabView tabs:
                    Console.WriteLine(indent + "tabs " + label + string.Join(" | ", tabs.items.Select(i => i == tabs.Selected ? "[" + i.Label + "]" : i.Label)));
                    if (tabs.Selected?.View != null)
                    {
                        Print(tabs.Selected.View, names, indent + "  ");
                    }
                    return;
                case NSPopUpButton popUp:
                    Console.WriteLine(indent + "popup " + label + "\"" + popUp.SelectedItem?.Title + "\"" + Flags(view));
                    return;
                case NSButton button:
                    string kind = button.type == NSButtonType.Radio ? "radio" : button.type == NSButtonType.Switch ? "checkbox" : "button";
                    string state = button.type == NSButtonType.MomentaryPushIn ? "" : button.State == NSCellStateValue.On ? " on" : " off";
                    Console.WriteLine(indent + kind + " " + label + "\"" + button.Title + "\"" + state + Flags(view));
                    return;
                case NSTextField field:
                    Console.WriteLine(indent + "text " + label + "\"" + field.StringValue + "\"" + Flags(view));
                    return;
                case NSProgressIndicator progress:
                    Console.WriteLine(indent + "progress " + label + progress.DoubleValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + (progress.animating ? " running" : "") + Flags(view));
                    return;
            }
            if (!view.Hidden)
            {
                foreach (NSView sub in view.subviews)
                {
                    Print(sub, names, indent);
                }
            }
        }

        static string Cell(NSView view)
        {
            switch (view)
            {
                case NSButton box: return (box.State == NSCellStateValue.On ? "[x] " : "[ ] ") + box.Title;
                case NSTextField field: return field.StringValue;
                default: return "";
            }
        }
    }
}
