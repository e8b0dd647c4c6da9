// Stand-in for Xamarin.Mac's AppKit namespace (macOS is not on this machine): only the classes and
// members TiffSplitter calls, with the real API's names and shapes. Nothing is drawn: the host in
// Host.cs shows windows as text, and modal panels and alerts ask on standard input.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public enum NSCellStateValue { Mixed = -1, Off = 0, On = 1 }
    public enum NSWindowButton { CloseButton = 0, MiniaturizeButton = 1, ZoomButton = 2 }
    public enum NSAlertStyle { Warning = 0, Informational = 1, Critical = 2 }
    public enum NSButtonType { Switch = 3, Radio = 4, MomentaryPushIn = 7 }

    // What a storyboard connection or a code-made control sends when it is pressed.
    internal class Connection
    {
        internal string Selector;
        internal NSObject Target;          // null: the first responder
        internal string SegueDestination;
        internal string SegueKind;
    }

    public class NSResponder : NSObject
    {
        public NSResponder() { }
        public NSResponder(IntPtr handle) : base(handle) { }
    }

    public class NSView : NSResponder
    {
        internal readonly List<NSView> subviews = new List<NSView>();
        internal NSView superview;
        internal NSWindow window;

        public NSView() { }
        public NSView(CGRect frameRect) { Frame = frameRect; }
        public CGRect Frame { get; set; }
        public bool Hidden { get; set; }
        public NSWindow Window { get { return window ?? superview?.Window; } }

        public void AddSubview(NSView aView)
        {
            aView.superview = this;
            subviews.Add(aView);
        }
    }

    public class NSControl : NSView
    {
        internal Connection sends;

        public NSControl() { }
        public NSControl(CGRect frameRect) : base(frameRect) { }
        public bool Enabled { get; set; } = true;
        public nint Tag { get; set; }
        public string StringValue { get; set; } = "";
        public NSFormatter Formatter { get; set; }
        public event EventHandler Activated;

        internal bool OnActivated()
        {
            if (Activated == null)
            {
                return false;
            }
            Activated(this, EventArgs.Empty);
            return true;
        }
    }

    public class NSButtonCell : NSObject
    {
        public string Title { get; set; } = "";
        public NSAttributedString AttributedTitle { get; set; }
    }

    public class NSButton : NSControl
    {
        internal NSButtonType type = NSButtonType.MomentaryPushIn;

        public NSButtonCell Cell { get; } = new NSButtonCell();
        public string Title { get { return Cell.Title; } set { Cell.Title = value; } }
        public NSCellStateValue State { get; set; }
        public string ToolTip { get; set; }
        public void SetButtonType(NSButtonType aType) { type = aType; }
    }

    public class NSTextField : NSControl
    {
        public NSTextField() { }
        public NSTextField(CGRect frameRect) : base(frameRect) { }
    }

    public class NSStepper : NSControl { }
    public class NSScrollView : NSView { }
    public class NSTextView : NSView { }
    public class NSBox : NSView { }
    public class NSSplitView : NSView { }

    public class NSMenuItem : NSObject
    {
        internal Connection sends;
        internal readonly List<NSMenuItem> submenu = new List<NSMenuItem>();

        public NSMenuItem(string title) { Title = title; }
        public string Title { get; set; }
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> items = new List<NSMenuItem>();

        public NSMenuItem SelectedItem { get; private set; }
        public void RemoveAllItems() { items.Clear(); SelectedItem = null; }

        public void AddItem(string title)
        {
            // Adding a title already present gives a second item here, whereas AppKit's
            // addItem(withTitle:) first removes the existing item with that title.
            items.Add(new NSMenuItem(title));
            if (SelectedItem == null)
            {
                SelectedItem = items[0];
            }
        }

        public void SelectItem(string title) { SelectedItem = items.Find(item => item.Title == title); }
    }

    public class NSProgressIndicator : NSView
    {
        internal bool animating;

        public bool IsDisplayedWhenStopped { get; set; } = true;
        public double DoubleValue { get; set; }
        public void StartAnimation(NSObject sender) { animating = true; }
        public void StopAnimation(NSObject sender) { animating = false; }
    }

    public class NSTabViewItem : NSObject
    {
        internal NSTabView tabView;
        NSView view;

        public string Label { get; set; } = "";
        public NSView View
        {
            get { return view; }
            set { view = value; view.superview = tabView; }
        }
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> items = new List<NSTabViewItem>();

        public NSTabViewItem Selected { get; private set; }
        public NSTabViewItem Item(nint index) { return items[(int)index]; }
        public void Select(NSTabViewItem tabViewItem) { Selected = tabViewItem; }
    }

    public class NSTableColumn : NSObject
    {
        public string Identifier { get; set; } = "";
        public string Title { get; set; } = "";
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) { return 0; }
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) { return null; }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) { return 0; }
        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) { return null; }
        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) { return false; }
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) { return null; }
    }

    // The host asks the data source and delegate for the rows each time it shows the table, so
    // ReloadData and ScrollRowToVisible have nothing to redraw.
    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> columns = new List<NSTableColumn>();

        public NSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }
        public nint ClickedRow { get; internal set; } = -1;
        public nint SelectedRow { get; internal set; } = -1;
        public void ReloadData() { }
        public void ScrollRowToVisible(nint row) { }
    }

    public class NSOutlineView : NSTableView
    {
        readonly HashSet<NSObject> expanded = new HashSet<NSObject>(ReferenceEqualityComparer.Instance);

        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }

        public void ExpandItem(NSObject item, bool expandChildren)
        {
            if (item == null || DataSource == null)
            {
                return;
            }
            expanded.Add(item);
            if (expandChildren)
            {
                for (nint i = 0; i < DataSource.GetChildrenCount(this, item); i++)
                {
                    ExpandItem(DataSource.GetChild(this, i, item), true);
                }
            }
        }

        public NSObject ItemAtRow(nint row)
        {
            List<KeyValuePair<NSObject, int>> rows = Rows();
            return (row >= 0 && row < rows.Count) ? rows[(int)row].Key : null;
        }

        internal bool IsExpanded(NSObject item) { return expanded.Contains(item); }

        // The visible rows, each item with its level: the children of every expanded item follow it.
        internal List<KeyValuePair<NSObject, int>> Rows()
        {
            var rows = new List<KeyValuePair<NSObject, int>>();
            if (DataSource != null)
            {
                AddRows(null, 0, rows);
            }
            return rows;
        }

        void AddRows(NSObject parent, int level, List<KeyValuePair<NSObject, int>> rows)
        {
            for (nint i = 0; i < DataSource.GetChildrenCount(this, parent); i++)
            {
                NSObject item = DataSource.GetChild(this, i, parent);
                rows.Add(new KeyValuePair<NSObject, int>(item, level));
                if (expanded.Contains(item) && DataSource.ItemExpandable(this, item))
                {
                    AddRows(item, level + 1, rows);
                }
            }
        }
    }

    public class NSWindow : NSResponder
    {
        readonly Dictionary<NSWindowButton, NSButton> buttons = new Dictionary<NSWindowButton, NSButton>();
        NSView contentView;
        internal bool isSheet;

        public string Title { get; set; } = "";
        public NSViewController ContentViewController { get; set; }
        public NSView ContentView
        {
            get { return contentView; }
            set { contentView = value; contentView.window = this; }
        }

        /// <summary>
        /// Any button kind is made on request, so this never returns null, unlike AppKit, which
        /// gives null for a button the window lacks.
        /// </summary>
        public NSButton StandardWindowButton(NSWindowButton b)
        {
            if (!buttons.ContainsKey(b))
            {
                buttons[b] = new NSButton();
            }
            return buttons[b];
        }

        public void Close()
        {
            ContentViewController?.ViewWillDisappear();
            Host.windows.Remove(this);
        }
    }

    public class NSWindowController : NSResponder
    {
        internal string contentId;
        public NSWindow Window { get; set; }
    }

    public class NSViewController : NSResponder
    {
        public NSViewController(IntPtr handle) : base(handle) { }
        public NSView View { get; set; }
        public virtual NSObject RepresentedObject { get; set; }
        public NSViewController PresentingViewController { get; internal set; }
        public CGSize PreferredContentSize { get; set; }
        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void ViewWillDisappear() { }
        public void DismissViewController(NSViewController viewController) { viewController.View.Window?.Close(); }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
    }

    public class NSApplication : NSResponder
    {
        internal readonly List<NSMenuItem> mainMenu = new List<NSMenuItem>();

        public static NSApplication SharedApplication { get; } = new NSApplication();
        public NSApplicationDelegate Delegate { get; set; }
        public NSWindow MainWindow { get { return Host.windows.FindLast(w => !w.isSheet); } }
        public static void Init() { Host.Init(); }
        public static void Main(string[] args) { Host.Run(); }

        /// <summary>
        /// Exits the process at once without asking the application delegate or posting termination
        /// notices, unlike AppKit, which first asks applicationShouldTerminate:.
        /// </summary>
        [Export("terminate:")]
        public void Terminate(NSObject sender) { Environment.Exit(0); }
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();

        public NSAlertStyle AlertStyle { get; set; }
        public NSImage Icon { get; set; }
        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";

        public NSButton AddButton(string title)
        {
            buttons.Add(title);
            // The returned button is a new object not linked to the alert, so changing it changes
            // nothing, unlike AppKit, which returns the alert's own button.
            return new NSButton { Title = title };
        }

        public nint RunModal() { return Host.RunAlert(this, buttons.Count > 0 ? buttons : new List<string> { "OK" }); }
    }

    public class NSOpenPanel : NSObject
    {
        public static NSOpenPanel OpenPanel { get { return new NSOpenPanel(); } }
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public string[] AllowedFileTypes { get; set; }
        public NSUrl[] Urls { get; internal set; } = new NSUrl[0];
        public NSUrl Url { get { return Urls.Length > 0 ? Urls[0] : null; } }
        public nint RunModal() { return Host.RunPanel(this); }
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// Any name, known or not, gives an empty image here, unlike AppKit, which gives null for a
        /// name it cannot find.
        /// </summary>
        public static NSImage ImageNamed(string name) { return new NSImage(); }
    }

    public static class NSImageName
    {
        public static string Caution { get { return "NSCaution"; } }
        public static string InfoTemplate { get { return "NSInfo"; } }
    }

    public class NSColor : NSObject
    {
        /// <summary>
        /// Both colors are empty objects with no color value, unlike AppKit's distinct system
        /// colors.
        /// </summary>
        public static NSColor Blue { get { return new NSColor(); } }
        public static NSColor Red { get { return new NSColor(); } }
    }

    public static class NSStringAttributeKey
    {
        public static NSString ForegroundColor { get { return new NSString("NSColor"); } }
    }
}
