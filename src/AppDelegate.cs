/*
 * Forwards the three menu actions to the ViewController of the main window, and drops an action
 * when there is none.
 */
using System;

using AppKit;
using Foundation;

namespace TiffSplitter
{
    /// <summary>
    /// The menu actions, sent to the front window's ViewController, which reports its own errors.
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        ViewController FrontViewController()
        {
            // MainWindow is null when there is no main window, and the as cast gives null for any
            // other controller, so the ?. in each action then skips the call.
            return NSApplication.SharedApplication.MainWindow?.ContentViewController as ViewController;
        }

        [Action("AddFiles:")]
        void AddFiles(NSObject sender)
        {
            FrontViewController()?.AddFiles(sender);
        }

        [Action("AddFolder:")]
        void AddFolder(NSObject sender)
        {
            FrontViewController()?.AddFolder(sender);
        }

        [Action("RemoveItem:")]
        void RemoveItem(NSObject sender)
        {
            FrontViewController()?.RemoveItem(sender);
        }
    }
}
