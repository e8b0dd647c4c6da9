// Stand-in for Cocoa's storyboard loading (macOS is not on this machine): reads the Interface Builder
// XML of Main.storyboard and makes a scene's objects, with their outlets, actions and segues.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    internal class Storyboard
    {
        readonly XDocument document;
        static readonly NSObject firstResponder = new NSObject();

        internal Storyboard(string path) { document = XDocument.Load(path); }

        internal string InitialId { get { return (string)document.Root.Attribute("initialViewController"); } }
        internal string ApplicationId { get { return (string)document.Descendants("application").First().Attribute("id"); } }

        internal static IEnumerable<MethodInfo> Methods(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return m;
                }
            }
        }

        // Makes every object of the scene that holds the element with this id, connects them, calls
        // AwakeFromNib on each, and returns the object with this id.
        internal object Instantiate(string id)
        {
            XElement scene = document.Descendants("scene").First(s => s.Descendants().Any(e => (string)e.Attribute("id") == id));
            var objects = new Dictionary<string, object>();
            var connections = new List<KeyValuePair<object, XElement>>();
            foreach (XElement element in scene.Element("objects").Elements())
            {
                Build(element, null, objects, connections);
            }
            foreach (KeyValuePair<object, XElement> connection in connections)
            {
                Connect(connection.Key, connection.Value, objects);
            }
            foreach (NSObject made in objects.Values.OfType<NSObject>())
            {
                made.AwakeFromNib();
            }
            return objects[id];
        }

        static object Create(string customClass, Type standard)
        {
            Type type = standard;
            if (customClass != null)
            {
                // A custom class that matches no type leaves type null, so Create returns null and
                // the object is never made. Cocoa instead logs an unknown-class warning and builds
                // the element's standard class.
                type = Assembly.GetEntryAssembly().GetTypes().Concat(typeof(Storyboard).Assembly.GetTypes())
                    .FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == customClass || (t.Namespace == "AppKit" && t.Name == customClass));
            }
            if (type == null)
            {
                return null;
            }
            ConstructorInfo withHandle = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(IntPtr) });
            return withHandle != null ? withHandle.Invoke(new object[] { IntPtr.Zero }) : Activator.CreateInstance(type, true);
        }

        void Build(XElement element, object container, Dictionary<string, object> objects, List<KeyValuePair<object, XElement>> connections)
        {
            string customClass = (string)element.Attribute("customClass");
            string title = (string)element.Attribute("title");
            object made = null;
            switch (element.Name.LocalName)
            {
                case "application": made = NSApplication.SharedApplication; break;
                case "customObject":
                    made = (string)element.Attribute("sceneMemberID") == "firstResponder" ? firstResponder : Create(customClass, null);
                    break;
                case "windowController": made = Create(customClass, typeof(NSWindowController)); break;
                case "window": made = new NSWindow { Title = title ?? "" }; break;
                case "viewController": made = Create(customClass, typeof(NSViewController)); break;
                case "view":
                case "clipView": made = Create(customClass, typeof(NSView)); break;
                case "scrollView": made = new NSScrollView(); break;
                case "button": made = new NSButton(); break;
                case "textField": made = new NSTextField(); break;
                case "popUpButton": made = new NSPopUpButton(); break;
                case "progressIndicator": made = new NSProgressIndicator(); break;
                case "tabView": made = new NSTabView(); break;
                case "tabViewItem": made = new NSTabViewItem { Label = (string)element.Attribute("label") ?? "" }; break;
                case "tableView": made = new NSTableView(); break;
                case "outlineView": made = new NSOutlineView(); break;
                case "tableColumn": made = new NSTableColumn { Identifier = (string)element.Attribute("identifier") ?? "" }; break;
                case "menuItem": made = new NSMenuItem(title ?? ""); break;
                case "buttonCell":
                    var button = (NSButton)container;
                    button.Title = title ?? "";
                    button.type = (string)element.Attribute("type") == "check" ? NSButtonType.Switch : (string)element.Attribute("type") == "radio" ? NSButtonType.Radio : NSButtonType.MomentaryPushIn;
                    button.State = (string)element.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                    button.Enabled = (string)element.Attribute("enabled") != "NO";
                    break;
                case "textFieldCell": ((NSTextField)container).StringValue = title ?? ""; break;
                case "tableHeaderCell": ((NSTableColumn)container).Title = title ?? ""; break;
                case "rect":
                    if (container is NSView framed && (string)element.Attribute("key") == "frame")
                    {
                        framed.Frame = new CoreGraphics.CGRect((double)element.Attribute("x"), (double)element.Attribute("y"), (double)element.Attribute("width"), (double)element.Attribute("height"));
                    }
                    break;
                case "connections":
                    connections.AddRange(element.Elements().Select(c => new KeyValuePair<object, XElement>(container, c)));
                    return;
            }
            if (made != null)
            {
                objects[(string)element.Attribute("id")] = made;
                Attach(made, container);
                if (made is NSView view)
                {
                    view.Hidden = (string)element.Attribute("hidden") == "YES";
                    if (made is NSControl control)
                    {
                        control.Tag = (int?)element.Attribute("tag") ?? 0;
                    }
                }
                container = made;
            }
            foreach (XElement child in element.Elements())
            {
                Build(child, container, objects, connections);
            }
        }

        static void Attach(object made, object container)
        {
            switch (made)
            {
                case NSView view when container is NSViewController controller: controller.View = view; break;
                case NSView view when container is NSTabViewItem item: item.View = view; break;
                case NSView view when container is NSView parent: parent.AddSubview(view); break;
                case NSWindow window when container is NSWindowController controller: controller.Window = window; break;
                case NSTabViewItem item when container is NSTabView tabs:
                    item.tabView = tabs;
                    tabs.items.Add(item);
                    if (tabs.Selected == null)
                    {
                        tabs.Select(item);
                    }
                    break;
                case NSTableColumn column when container is NSTableView table: table.columns.Add(column); break;
                case NSMenuItem item when container is NSMenuItem parent: parent.submenu.Add(item); break;
                case NSMenuItem item when container is NSApplication application: application.mainMenu.Add(item); break;
                case NSMenuItem item when container is NSPopUpButton popUp:
                    // Only the item's title reaches the pop-up, so any tag or action on the
                    // storyboard's menu item is dropped. In Cocoa, those menu item objects
                    // themselves become the pop-up's items.
                    popUp.AddItem(item.Title);
                    break;
            }
        }

        static void Connect(object owner, XElement connection, Dictionary<string, object> objects)
        {
            string destination = (string)connection.Attribute("destination");
            switch (connection.Name.LocalName)
            {
                case "outlet":
                    string name = (string)connection.Attribute("property");
                    PropertyInfo property = null;
                    for (Type t = owner.GetType(); t != null && property == null; t = t.BaseType)
                    {
                        property = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
                    }
                    if (property == null || !property.CanWrite)
                    {
                        throw new InvalidOperationException("Main.storyboard: " + owner.GetType().Name + " has no outlet " + name);
                    }
                    property.SetValue(owner, objects[destination]);
                    break;
                case "action":
                    object target = objects[(string)connection.Attribute("target")];
                    SetSends(owner, new Connection { Selector = (string)connection.Attribute("selector"), Target = target == firstResponder ? null : (NSObject)target });
                    break;
                case "segue":
                    if ((string)connection.Attribute("kind") == "relationship")
                    {
                        ((NSWindowController)owner).contentId = destination;
                    }
                    else
                    {
                        SetSends(owner, new Connection { SegueDestination = destination, SegueKind = (string)connection.Attribute("kind") });
                    }
                    break;
            }
        }

        static void SetSends(object owner, Connection connection)
        {
            if (owner is NSControl control)
            {
                control.sends = connection;
            }
            else if (owner is NSMenuItem item)
            {
                item.sends = connection;
            }
        }
    }
}
