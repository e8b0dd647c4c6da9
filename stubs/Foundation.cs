// Stand-in for Xamarin.Mac's Foundation namespace (macOS is not on this machine): only the members
// TiffSplitter calls, with the real API's names and shapes, working in-process for the host in Host.cs.
using System;
using System.Collections.Generic;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector) { Selector = selector; }
        public string Selector { get; set; }
    }

    public sealed class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : Attribute
    {
    }

    public class NSObject : IDisposable
    {
        public NSObject() { }
        public NSObject(IntPtr handle) { }
        public virtual void AwakeFromNib() { }
        public void BeginInvokeOnMainThread(Action action) { AppKit.Host.Post(action); }
        public void InvokeOnMainThread(Action action) { AppKit.Host.Send(action); }
        /// <summary>
        /// Releases nothing, unlike Xamarin.Mac, where Dispose releases the native object.
        /// </summary>
        public void Dispose() { }
    }

    public class NSString : NSObject
    {
        readonly string value;
        public NSString(string str) { value = str; }
        public static explicit operator NSString(string str) { return new NSString(str); }
        public static implicit operator string(NSString str) { return str?.value; }
        public override string ToString() { return value; }
    }

    public class NSNotification : NSObject
    {
    }

    public class NSNotificationCenter : NSObject
    {
        readonly List<KeyValuePair<string, Action<NSNotification>>> observers = new List<KeyValuePair<string, Action<NSNotification>>>();
        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
        {
            observers.Add(new KeyValuePair<string, Action<NSNotification>>(aName, notify));
            return new NSObject();
        }

        // Observers run at once, on the poster's thread, as Cocoa delivers them.
        public void PostNotificationName(string aName, NSObject anObject)
        {
            foreach (var observer in observers.ToArray())
            {
                if (observer.Key == aName)
                {
                    // The notification carries neither the name nor the posted object, unlike
                    // Foundation, where observers can read both.
                    observer.Value(new NSNotification());
                }
            }
        }
    }

    public class NSUrl : NSObject
    {
        NSUrl(string path) { Path = path; }
        public static NSUrl FromFilename(string path) { return new NSUrl(path); }
        public string Path { get; }
    }

    public class NSDate : NSObject
    {
        /// <summary>
        /// Holds no time at all, unlike Foundation, where Now is the current date and time.
        /// </summary>
        public static NSDate Now { get { return new NSDate(); } }
    }

    public struct NSRange
    {
        public NSRange(nint location, nint length) { Location = location; Length = length; }
        public nint Location;
        public nint Length;
    }

    // Attributes change how a text is drawn, and the host shows the plain title only.
    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string str) { }
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string str) : base(str) { }
        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) { }
    }

    public class NSFormatter : NSObject
    {
        public virtual string StringFor(NSObject value) { throw new InvalidOperationException("NSFormatter.StringFor must be overridden"); }
        public virtual bool GetObjectValue(out NSObject obj, string str, out NSString error) { throw new InvalidOperationException("NSFormatter.GetObjectValue must be overridden"); }
        public virtual bool IsPartialStringValid(string partialString, out string newString, out NSString error) { newString = null; error = null; return true; }
    }
}
