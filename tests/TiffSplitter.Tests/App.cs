using System.Diagnostics;
using System.Text;
using ImageMagick;

namespace TiffSplitter.Tests
{
    /// <summary>
    /// Runs the built program as a user does: the start command's PATH (stubs/bin first), a fresh
    /// HOME, typed commands on standard input, and what it prints.
    /// </summary>
    sealed class App : IDisposable
    {
        static readonly string Root = FindRoot();
        readonly StringBuilder output = new StringBuilder();
        readonly Process process;

        public readonly string Home = Directory.CreateTempSubdirectory("tiffsplitter-").FullName;
        public string Desktop => Path.Combine(Home, "Desktop");
        public string WorkFolder => Path.Combine(Desktop, "TalsaTix", "TiffSplitter");

        public App(Action<App> beforeStart = null)
        {
            beforeStart?.Invoke(this);
            // The program is built beside the tests, in the same configuration.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(Root, "src", "bin", configuration, "net10.0", "TiffSplitter.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["HOME"] = Home;
            start.Environment["PATH"] = Path.Combine(Root, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.ErrorDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "TiffSplitter.csproj")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            return dir;
        }

        public string Output { get { lock (output) { return output.ToString(); } } }

        public void Send(params string[] lines)
        {
            foreach (string line in lines)
            {
                process.StandardInput.WriteLine(line);
            }
            process.StandardInput.Flush();
        }

        /// <summary>Sends "show" until the window shows what the pattern asks for.</summary>
        public void ShowUntil(string pattern)
        {
            var clock = Stopwatch.StartNew();
            while (!System.Text.RegularExpressions.Regex.IsMatch(Output, pattern))
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(60), "never shown: " + pattern + "\n" + Output);
                Send("show");
                Thread.Sleep(100);
            }
        }

        /// <summary>Types the lines, ends the input and returns all that the program printed.</summary>
        public string Run(params string[] lines)
        {
            Send(lines);
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(180000), "the program did not end\n" + Output);
            process.WaitForExit();
            return Output;
        }

        /// <summary>What the last "show" printed.</summary>
        public static string LastShow(string text)
        {
            return text.Substring(text.LastIndexOf("> show"));
        }

        public string MakeTiff(string relativePath, int pages, uint width = 400, uint height = 300)
        {
            string path = Path.Combine(Home, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var images = new MagickImageCollection())
            {
                for (int i = 0; i < pages; i++)
                {
                    // Page n (from 1) is white but for its blue, 256 - n, so that each page can be told apart.
                    var page = new MagickImage(new MagickColor(255, 255, (byte)(255 - i)), width, height);
                    page.Settings.Compression = CompressionMethod.Zip;
                    images.Add(page);
                }
                images.Write(path);
            }
            return path;
        }

        /// <summary>The exported files under the Desktop, as paths from the Desktop.</summary>
        public string[] Exported()
        {
            return Directory.GetFiles(Desktop, "*", SearchOption.AllDirectories)
                .Where(f => !f.StartsWith(WorkFolder))
                .Select(f => Path.GetRelativePath(Desktop, f)).OrderBy(f => f).ToArray();
        }

        /// <summary>The page number of each page of a file split from a TIFF that MakeTiff made.</summary>
        public static int[] PageNumbers(string path)
        {
            using (var images = new MagickImageCollection(path))
            {
                return images.Select(image => 256 - image.GetPixels().GetPixel(0, 0).ToColor().B).ToArray();
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill(true);
            }
            Directory.Delete(Home, true);
        }
    }
}
