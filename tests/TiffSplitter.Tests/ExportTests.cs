/*
 * Checks what an export writes. Each test builds a TIFF with MakeTiff, checks it in the tree, sets
 * the Split Option dialog, presses OK and answers the alerts that follow, then reads the files
 * under the Desktop. Pages are told apart by the blue value MakeTiff gives each one, and the
 * window's final state comes from the last show.
 */
using ImageMagick;

namespace TiffSplitter.Tests
{
    /// <summary>
    /// The export after OK, Stop and Show Report. Every run is in trial mode.
    /// </summary>
    public class ExportTests
    {
        static string[] Pages(App app, string name)
        {
            // Keeps only exported files whose own folder is named name, and returns their bare
            // file names in Exported's string order, so x_10 sorts before x_3.
            return app.Exported().Where(f => Path.GetFileName(Path.GetDirectoryName(f)) == name).Select(Path.GetFileName).ToArray();
        }

        [Fact]
        public void AllPagesToPngEachWithTheTrialMarkInItsMiddle()
        {
            using (var app = new App())
            {
                string x = app.MakeTiff("x.tiff", 3);
                string output = app.Run("click Add Files", x, "check TreeOutlineView 1", "click Split", "select ExportType PNG", "click OK",
                    "wait", "Ok", "OK", "show");

                Assert.Equal(new[] { "x_1.png", "x_2.png", "x_3.png" }, Pages(app, "x"));
                string page = Path.Combine(app.Desktop, app.Exported().First(f => f.EndsWith("x_2.png")));
                using (var image = new MagickImage(page))
                {
                    // The page is 400 by 300, so (200, 150) is its middle, where the trial mark
                    // must bring the red down to about half. The corner at (5, 5) keeps the white
                    // MakeTiff drew, with red 255.
                    Assert.InRange(image.GetPixels().GetPixel(200, 150).ToColor().R, 120, 136);
                    Assert.Equal(255, image.GetPixels().GetPixel(5, 5).ToColor().R);
                }
                // The report must be announced before the trial notice.
                Assert.True(output.IndexOf("alert (Informational): Report Complete") < output.IndexOf("alert (Informational): Trial version"));
                Assert.Contains("opened: " + Path.Combine(app.WorkFolder, "SavingLog.txt"), output);
                // Two GetDirectoryName steps climb past the page's own x folder, so the folder
                // opened is the one that holds the per-file folders.
                Assert.Contains("opened: " + Path.GetDirectoryName(Path.GetDirectoryName(page)), output);
                Assert.Contains("Output Image Type : PNG", File.ReadAllText(Path.Combine(app.WorkFolder, "SavingLog.txt")));
                string shown = App.LastShow(output);
                // The row gives the source path, its page count, the pages exported and the
                // status.
                Assert.Contains("0: " + x + " | 3 | 3 | Complete", shown);
                Assert.Contains("text ProgressStatusText \"1 / 1\"", shown);
                Assert.Contains("button Tab22StopButton \"Stop\" disabled", shown);
            }
        }

        [Fact]
        public void PageRangesKeepOnlyTheChosenPages()
        {
            using (var app = new App())
            {
                string x = app.MakeTiff("x.tiff", 12);
                // 1, 3 and 5-10 pick pages 1, 3, 5, 6, 7, 8, 9 and 10, eight in all, and each file
                // is named by its page number.
                string output = app.Run("click Add Files", x, "check TreeOutlineView 1", "click Split", "click PageSelectionRadio2",
                    "type PageRange 1, 3, 5-10", "click OK", "wait", "Cancel", "OK", "show");

                Assert.Equal(new[] { "x_1.tiff", "x_10.tiff", "x_3.tiff", "x_5.tiff", "x_6.tiff", "x_7.tiff", "x_8.tiff", "x_9.tiff" }, Pages(app, "x"));
                Assert.Contains("0: " + x + " | 12 | 8 | Complete", App.LastShow(output));
            }
        }

        [Fact]
        public void EveryNPagesMergesEachGroupAndLeavesTheRestAsSinglePages()
        {
            using (var app = new App())
            {
                string x = app.MakeTiff("x.tiff", 12);
                app.Run("click Add Files", x, "check TreeOutlineView 1", "click Split", "click PageSelectionRadio3",
                    "type textField 5", "click OK", "wait", "Cancel", "OK");

                // With N = 5 and 12 pages, pages 1-5 and 6-10 go into x_5 and x_10, each named by
                // its group's last page. The two pages left over, 11 and 12, are saved as files of
                // one page each.
                Assert.Equal(new[] { "x_10.tiff", "x_11.tiff", "x_12.tiff", "x_5.tiff" }, Pages(app, "x"));
                string folder = Path.GetDirectoryName(Path.Combine(app.Desktop, app.Exported().First(f => f.EndsWith("x_5.tiff"))));
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, App.PageNumbers(Path.Combine(folder, "x_5.tiff")));
                Assert.Equal(new[] { 6, 7, 8, 9, 10 }, App.PageNumbers(Path.Combine(folder, "x_10.tiff")));
                Assert.Equal(new[] { 12 }, App.PageNumbers(Path.Combine(folder, "x_12.tiff")));
            }
        }

        [Fact]
        public void MergedOutputPutsTheChosenPagesInOneTiff()
        {
            using (var app = new App())
            {
                string x = app.MakeTiff("x.tiff", 12);
                app.Run("click Add Files", x, "check TreeOutlineView 1", "click Split", "click PageSelectionRadio2",
                    "type PageRange 2-3, 9-10", "click Merged", "click OK", "wait", "Cancel", "OK");

                Assert.Equal(new[] { "x.tiff" }, Pages(app, "x"));
                // Single also proves that nothing else was exported.
                Assert.Equal(new[] { 2, 3, 9, 10 }, App.PageNumbers(Path.Combine(app.Desktop, app.Exported().Single())));
            }
        }

        [Fact]
        public void StopEndsTheExportAfterTheCurrentPageAndOkRefusesASecondSplitMeanwhile()
        {
            using (var app = new App())
            {
                // Forty large pages make the export slow enough to be caught while it is in
                // progress.
                string x = app.MakeTiff("long.tiff", 40, 1600, 1200);
                app.Send("click Add Files", x, "check TreeOutlineView 1", "click Split", "select ExportType PNG", "click OK");
                // The pattern waits until at least one page is done, so Stop cannot come before
                // any page is written.
                app.ShowUntil(@"long\.tiff \| 40 \| [1-9]\d* \| in progress");
                // OK pressed during the export must raise the In Progress warning instead of
                // starting a second split. Then Cancel closes the dialog and Stop ends the export.
                string output = app.Run("click Split", "click OK", "", "click Cancel", "click Stop", "Ok", "wait", "Cancel", "OK", "show");

                // The close button is hidden while the export runs and shown again once the export
                // is aborted.
                Assert.Contains("(close button hidden)", output);
                Assert.DoesNotContain("(close button hidden)", App.LastShow(output));
                Assert.Contains("alert (Warning): In Progress", output);
                Assert.Contains("alert (Informational): Abort", output);
                Assert.Contains("0: " + x + " | 40 | ", App.LastShow(output));
                Assert.Contains(" | Aborted", App.LastShow(output));
                // At least one page was written before Stop, and at least one of the 40 pages
                // never was.
                Assert.InRange(Pages(app, "long").Length, 1, 39);
            }
        }

        [Fact]
        public void ShowReportOpensTheSavingLog()
        {
            using (var app = new App())
            {
                // No file has been added, so the saving log is opened here without any export.
                string output = app.Run("click Split Status", "click Show Report", "wait");

                Assert.Contains("opened: " + Path.Combine(app.WorkFolder, "SavingLog.txt"), output);
            }
        }
    }
}
