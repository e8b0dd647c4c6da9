/*
 * Drives the Split Option dialog with typed commands and splits the printed output at each ">
 * show". Each part then holds the alerts raised since the previous show, and it begins with the
 * dialog state that show printed.
 */
namespace TiffSplitter.Tests
{
    /// <summary>
    /// The Split Option dialog: its enable rules, the OK checks and Cancel.
    /// </summary>
    public class SplitDialogTests
    {
        [Fact]
        public void OkRefusesAMissingDestinationRangeSplitPageOrSelectionAndStartsNoExport()
        {
            using (var app = new App())
            {
                string x = app.MakeTiff("x.tiff", 2);
                // The file is added but left unchecked. An emptied DestPath, then a missing page
                // range and a missing split page value, are each refused with an alert, and the
                // next OK dismisses each one.
                string output = app.Run("click Add Files", x, "click Split", "type DestPath", "click OK", "OK",
                    "type DestPath " + app.Desktop, "click OK", "OK", "show",
                    "click Cancel", "check TreeOutlineView 1", "click Split", "click PageSelectionRadio2", "click OK", "OK",
                    "click PageSelectionRadio3", "click OK", "OK", "show");

                string[] shows = output.Split("> show");
                Assert.Contains("Please select destination folder to continue saving.", shows[0]);
                Assert.Contains("alert (Warning): Details Missing", shows[0]);
                // With no file checked, OK still leaves the dialog open.
                Assert.Contains("window \"Split Option\"", shows[1]);
                Assert.Contains("not provided any page range value", shows[1]);
                Assert.Contains("not provided any split page value", shows[1]);
                Assert.Contains("window \"Split Option\"", shows[2]);
                Assert.Empty(app.Exported());
            }
        }

        [Fact]
        public void OnlyTiffSplitsEveryNPagesIntoMergedFilesAndTheNFieldTakesDigits()
        {
            using (var app = new App())
            {
                // No file is needed, because these checks work on the dialog alone. Typing 12a
                // into the N field keeps only its digits.
                string output = app.Run("click Split", "click PageSelectionRadio3", "type textField 12a", "show",
                    "click PageSelectionRadio2", "click ?", "OK", "show",
                    "click PageSelectionRadio3", "select ExportType PNG", "show");

                string[] shows = output.Split("> show");
                Assert.Contains("radio OutputRadio1 \"One file a page\" off disabled", shows[1]);
                // The newline at the end of the expected text proves the row ends there, with no
                // disabled after it.
                Assert.Contains("radio OutputRadio2 \"Merged\" on\n", shows[1]);
                Assert.Contains("text textField \"12\"\n", shows[1]);
                Assert.Contains("text PageRange \"\" disabled", shows[1]);
                Assert.Contains("alert (Warning): Page Range Help", shows[1]);
                // Leaving Every N pages enables One file a page again but keeps Merged chosen, and
                // it disables the N field while keeping its value.
                Assert.Contains("radio OutputRadio1 \"One file a page\" off\n", shows[2]);
                Assert.Contains("text textField \"12\" disabled", shows[2]);
                Assert.Contains("text PageRange \"\"\n", shows[2]);
                // Choosing PNG turns off Every N pages and Merged, falling back to All pages and
                // One file a page.
                Assert.Contains("radio PageSelectionRadio1 \"All pages\" on", shows[3]);
                Assert.Contains("radio PageSelectionRadio3 \"Every N pages\" off disabled", shows[3]);
                Assert.Contains("radio OutputRadio1 \"One file a page\" on\n", shows[3]);
                Assert.Contains("radio OutputRadio2 \"Merged\" off disabled", shows[3]);
            }
        }

        [Fact]
        public void CancelKeepsTheChoicesForTheNextOpening()
        {
            using (var app = new App())
            {
                string destination = Directory.CreateDirectory(Path.Combine(app.Home, "out")).FullName;
                // The folder path typed after Browse is the answer to its folder chooser.
                string output = app.Run("click Split", "select ExportType PNG", "click PageSelectionRadio2", "type PageRange 2-3",
                    "click Browse", destination, "click Cancel", "show", "click Split", "show");

                // The first show is printed after Cancel, so the dialog must already be closed
                // there.
                Assert.DoesNotContain("window \"Split Option\"", output.Split("> show")[1]);
                string shown = App.LastShow(output);
                Assert.Contains("popup ExportType \"PNG\"", shown);
                Assert.Contains("radio PageSelectionRadio2 \"Page ranges\" on", shown);
                Assert.Contains("text PageRange \"2-3\"", shown);
                Assert.Contains("text DestPath \"" + destination + "\"", shown);
            }
        }
    }
}
