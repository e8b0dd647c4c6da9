using System;

using AppKit;

namespace TiffSplitter
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            // The trial mark images (talsatix.jpg, talsatixS.jpg) are opened by their bare names, so
            // the folder that holds them is the current directory.
            System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
