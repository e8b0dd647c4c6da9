/*
 * Checks what the program shows at start, how it handles a config file it cannot read, and that
 * closing the main window ends it.
 */
namespace TiffSplitter.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheTrialTitleTheDesktopRootAndMakesTheWorkFolder()
        {
            using (var app = new App())
            {
                string output = app.Run("show");

                Assert.Contains("window \"TiffSplitter (Trial Version)\"", output);
                Assert.Contains("0: [x] Desktop", output);
                Assert.Contains("text FooterLabelText", output);
                // The work folder under the Desktop is made at start, before any export.
                Assert.True(Directory.Exists(app.WorkFolder));
            }
        }

        [Fact]
        public void AnUnreadableConfigFileGivesErrorCode008ThenTheTrialTitle()
        {
            // The config is written before the process starts, under HOME/TiffSplitter and not
            // under the Desktop.
            using (var app = new App(a =>
            {
                Directory.CreateDirectory(Path.Combine(a.Home, "TiffSplitter"));
                File.WriteAllText(Path.Combine(a.Home, "TiffSplitter", "TiffSplitter.cfg"), "not a config line\n");
            }))
            {
                // OK dismisses the ErrorCode008 alert so the start can go on.
                string output = app.Run("OK", "show");

                Assert.Contains("alert (Warning): ErrorCode008", output);
                Assert.Contains("window \"TiffSplitter (Trial Version)\"", App.LastShow(output));
            }
        }

        [Fact]
        public void ClosingTheMainWindowEndsTheProgram()
        {
            using (var app = new App())
            {
                string output = app.Run("close", "show");

                Assert.Contains("> close", output);
                // Typed commands are echoed after "> ", so a missing show echo means the program
                // stopped reading input after close.
                Assert.DoesNotContain("> show", output);
            }
        }
    }
}
