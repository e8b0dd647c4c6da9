/*
 * Fills the tree through the file and folder choosers, whose answer is typed as paths joined by
 * ";", then reads the numbered outline rows that show prints. Row 0 is the Desktop root, and each
 * level of depth adds two spaces before the check box. The expand, check and row commands take a
 * row number as it stands at that moment, so expanding a folder shifts every row below it.
 */
namespace TiffSplitter.Tests
{
    /// <summary>
    /// Add Files, Add Folder, the tree's check boxes, the details table and Remove.
    /// </summary>
    public class TreeTests
    {
        [Fact]
        public void AddFilesAddsEachFileUncheckedAndRefusesOneAlreadyAdded()
        {
            using (var app = new App())
            {
                string a = app.MakeTiff("a.tiff", 1);
                string b = app.MakeTiff("b.tiff", 1);
                // Adding a again raises Already Exists, which OK dismisses. An empty answer to the
                // third chooser adds nothing, so only rows 1 and 2 appear.
                string output = app.Run("click Add Files", a + ";" + b, "click Add Files", a, "OK", "click Add Files", "", "show");

                Assert.Contains("alert (Warning): Already Exists", output);
                string shown = App.LastShow(output);
                Assert.Contains("1:   [ ] " + a, shown);
                Assert.Contains("2:   [ ] " + b, shown);
                Assert.DoesNotContain("3: ", shown);
            }
        }

        [Fact]
        public void AddFolderBuildsCheckedFolderAndFileNodesAndRefusesOneAlreadyAdded()
        {
            using (var app = new App())
            {
                app.MakeTiff("in/one.tiff", 1);
                app.MakeTiff("in/a/b/two.tiff", 1);
                // A zero-byte .tiff file must be left out of the tree.
                File.WriteAllText(Path.Combine(app.Home, "in/a/empty.tiff"), "");
                string folder = Path.Combine(app.Home, "in");
                // Row 3 is a, and expanding it brings b into row 4, which is expanded next. The
                // second Add Folder comes after the only show, so its alert still falls inside
                // LastShow.
                string output = app.Run("click Add Folder", folder, "wait", "expand TreeOutlineView 3", "expand TreeOutlineView 4", "show",
                    "click Add Folder", folder, "wait", "OK");

                string shown = App.LastShow(output);
                Assert.Contains("1:   [x] in", shown);
                Assert.Contains("2:     [x] one.tiff", shown);
                Assert.Contains("3:     [x] a", shown);
                Assert.Contains("4:       [x] b", shown);
                Assert.Contains("5:         [x] two.tiff", shown);
                Assert.DoesNotContain("empty.tiff", shown);
                Assert.Contains("alert (Warning): Already Exists", shown);
            }
        }

        [Fact]
        public void AddFolderPutsEachFileUnderItsOwnFoldersAndSkipsAFolderAlreadyAddedAmongSeveral()
        {
            using (var app = new App())
            {
                app.MakeTiff("in/a/b/x.tiff", 1);
                app.MakeTiff("in/a/b/c/y.tiff", 2);
                app.MakeTiff("A/s/a.tiff", 1);
                app.MakeTiff("B/s/b.tiff", 1);
                string a = Path.Combine(app.Home, "A");
                string folder = Path.Combine(app.Home, "in");
                // in and A are added first, so the later pairs A;in and A;B must add only B. The
                // folders are expanded from the bottom up, 6, then 4, 2 and 3, because each
                // opening leaves the rows above it in place. Row 5 then selects c.
                string output = app.Run("click Add Folder", folder, "wait", "click Add Folder", a, "wait",
                    "click Add Folder", a + ";" + folder, "wait", "click Add Folder", a + ";" + Path.Combine(app.Home, "B"), "wait",
                    "expand TreeOutlineView 6", "expand TreeOutlineView 4", "expand TreeOutlineView 2", "expand TreeOutlineView 3",
                    "row TreeOutlineView 5", "wait", "show");

                string shown = App.LastShow(output);
                // The tree is cut before the tabs so only outline rows are matched. The expected
                // rows in one piece prove their order, with nothing in between.
                string tree = shown.Substring(0, shown.IndexOf("tabs"));
                Assert.Contains("3:       [x] b\n    4:         [x] x.tiff\n    5:         [x] c (collapsed)\n    6:   [x] A\n"
                    + "    7:     [x] s\n    8:       [x] a.tiff\n    9:   [x] B\n    10:     [x] s\n    11:       [x] b.tiff\n  ", tree);
                // Selecting c lists y.tiff with its two pages in the details table.
                Assert.Contains(" | y.tiff | 2 | ", shown);
            }
        }

        [Fact]
        public void PressingAFoldersCheckBoxSetsEveryNodeUnderIt()
        {
            using (var app = new App())
            {
                app.MakeTiff("in/a/one.tiff", 1);
                app.MakeTiff("in/a/two.tiff", 1);
                string output = app.Run("click Add Folder", Path.Combine(app.Home, "in"), "wait", "expand TreeOutlineView 2",
                    "check TreeOutlineView 2", "show", "check TreeOutlineView 2", "show");

                // Cutting off the last show makes LastShow return the first one, printed after the
                // uncheck.
                string unchecked1 = App.LastShow(output.Substring(0, output.LastIndexOf("> show")));
                Assert.Contains("1:   [x] in", unchecked1);
                Assert.Contains("2:     [ ] a", unchecked1);
                Assert.Contains("[ ] one.tiff", unchecked1);
                Assert.Contains("[ ] two.tiff", unchecked1);
                string checkedAgain = App.LastShow(output);
                Assert.Contains("2:     [x] a", checkedAgain);
                Assert.Contains("[x] one.tiff", checkedAgain);
                Assert.Contains("[x] two.tiff", checkedAgain);
            }
        }

        [Fact]
        public void DetailsListAFileAFoldersFilesWithPageCountsAndTheRootClears()
        {
            using (var app = new App())
            {
                string x = app.MakeTiff("x.tiff", 3);
                app.MakeTiff("in/one.tiff", 2);
                app.MakeTiff("in/two.tiff", 1);
                app.MakeTiff("in/sub/deep.tiff", 1);
                string output = app.Run("click Add Files", x, "click Add Folder", Path.Combine(app.Home, "in"), "wait",
                    "row TreeOutlineView 1", "wait", "show", "row TreeOutlineView 2", "wait", "show", "row TreeOutlineView 0", "show");

                string[] shows = output.Split("> show");
                Assert.Contains("0: 1 | x.tiff | 3 | ", shows[1]);
                Assert.Contains(" | " + x, shows[1]);
                Assert.Contains("\"Files: 1\"", shows[1]);
                // A folder lists only its own files with their page counts, not the files in sub.
                Assert.Contains(" | one.tiff | 2 | ", shows[2]);
                Assert.Contains(" | two.tiff | 1 | ", shows[2]);
                Assert.DoesNotContain("deep.tiff |", shows[2]);
                Assert.Contains("\"Files: 2\"", shows[2]);
                Assert.DoesNotContain("0: 1 |", shows[3]);
                Assert.Contains("\"Files: 0\"", shows[3]);
            }
        }

        [Fact]
        public void RemoveTakesCheckedNodesAfterYesKeepsThemAfterNoAndSaysWhenNothingIsChecked()
        {
            using (var app = new App())
            {
                string a = app.MakeTiff("a.tiff", 1);
                string b = app.MakeTiff("b.tiff", 1);
                // Only a, in row 1, is checked, so Yes removes it alone and b moves up to row 1.
                string output = app.Run("click Add Files", a + ";" + b, "check TreeOutlineView 1",
                    "click Remove", "No", "show", "click Remove", "Yes", "show", "click Remove", "OK");

                string[] shows = output.Split("> show");
                Assert.Contains("alert (Warning): Remove Confirmation", shows[0]);
                Assert.Contains("1:   [x] " + a, shows[1]);
                // The search starts at the outline so that only the tree's rows are checked for a.
                Assert.DoesNotContain(a, shows[2].Substring(shows[2].IndexOf("outline")));
                Assert.Contains("1:   [ ] " + b, shows[2]);
                // The last Remove, with nothing checked, raises No Selection after the final show.
                Assert.Contains("alert (Warning): No Selection", shows[2]);
            }
        }
    }
}
