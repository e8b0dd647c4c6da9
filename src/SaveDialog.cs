/*
 * Runs the split options dialog, where the user picks an export format, a destination folder,
 * which pages to take (all, a typed page range or a split value) and an output mode, and copies
 * these choices to and from static fields on Constants. Each time the view appears the controls
 * are rebuilt from Constants, so choices carry over between openings, and StoreSavingSettings
 * writes them back on both OK and Cancel. The action handlers keep the controls consistent with
 * each other, tying the split option to the TIFF format. On OK the dialog validates the input,
 * posts a preparatory notification whose observers can stop it, stores the settings, closes itself
 * and then posts a second notification.
 */
using System;

using AppKit;
using Foundation;

namespace TiffSplitter
{
    public partial class SaveDialog : NSViewController
    {
        #region Private Variables
        /// <summary>
        /// Last destination chosen in BrowseClick or read from DestPath in OkClick; it lives only
        /// on this instance, and the value other code reads is Constants.savingDestPath.
        /// </summary>
        private string strDestPath;
        NSDate SDLocal = NSDate.Now;
        NSDate EDLocal = NSDate.Now;
        int Messageflag;
        /// <summary>
        /// Split value field built in code instead of an outlet; it stays null until the view first
        /// appears, so InitCtrStatus, GetSavingSettings, StoreSavingSettings and the radio handlers
        /// all depend on ViewWillAppear having run first.
        /// </summary>
        NSTextField textField;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public SaveDialog(IntPtr handle) : base (handle)
        {
        }
        #endregion
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // triggers auto size to container
            PreferredContentSize = this.View.Frame.Size;
        }

        /// <summary>
        /// Runs on every appearance, not just once, so the controls are reset from Constants each
        /// time the dialog is shown. Each step sits in its own try block, so a failure is logged
        /// with its tag and later steps still run. A failure outside the inner blocks goes to the
        /// outer catch instead, for example View.Window being null when the zoom button is hidden,
        /// and it skips the title, tooltip, split field and control setup.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Shared counter bumped on every appearance; this class only ever increments it.
            Constants.iAppInstance +=1;
            try
            {
                NSColor BlueColor = NSColor.Blue;
                // Rebuilds the help button's title as an attributed string with a blue foreground
                // over its whole length; the range starts at 0 and spans Title.Length, so a
                // 4-character title gets range (0, 4) and every character is coloured.
                NSMutableAttributedString coloredTitle =
                    new NSMutableAttributedString(PageRangeHelp.Cell.Title);
                var titleRange = new NSRange(0, PageRangeHelp.Cell.Title.Length);
                coloredTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, BlueColor, titleRange);
                PageRangeHelp.Cell.AttributedTitle = coloredTitle;
            }
            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in AFN01");
            }
            try
            {
                // Hiding the zoom button removes the title-bar control that would resize the
                // window.
                View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
                Messageflag = 0;

                try
                {
                    View.Window.Title = "Split Option";
                }
                catch (Exception e)
                {
                    string strExceptionCaught = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strExceptionCaught + " in VWA01");
                }
                try
                {
                    // Same wording as the alert in HelpClick, and it describes the format that
                    // GetPageRange parses, so all three must change together.
                    PageRangeHelp.ToolTip = "Type page no and/or page ranges separated by coma. For example type 1, 3, 5-10.";
                }
                catch (Exception e)
                {
                    string strExceptionCaught = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strExceptionCaught + " in VWA05");
                }
                try
                {
                    // The chunk-size field is created in code at a fixed frame rather than taken
                    // from the nib, once for the view. InitCtrStatus reads and writes it, so it
                    // must exist before InitDlg runs.
                    if (textField == null)
                    {
                        textField = new NSTextField(new CoreGraphics.CGRect(197.0f, 202.0f, 55.0f, 21.0f));
                        // NoOnlyText is attached as the field's formatter, which AppKit consults
                        // as the field's text is edited.
                        textField.Formatter = new NoOnlyText();
                        // The frame is in the parent view's coordinates, with a bottom-left origin
                        // unless the view is flipped, so these numbers must move with any change
                        // to the nib layout.
                        View.AddSubview(textField);
                    }
                }
                catch (Exception e)
                {
                    string strExceptionCaught = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strExceptionCaught + " in VWA06");
                }
                
                try
                {
                    InitDlg();
                }
                catch (Exception e)
                {
                    string strExceptionCaught = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strExceptionCaught + " in VWA07");
                }
            }
            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in VWA09");
            }

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
        #region Public Methods

        /// <summary>
        /// Reads the dialog into Constants and returns false, after a warning alert, when the
        /// chosen page option has no input; callers such as OkClick must stop on false. Export type
        /// and destination are written before validation, so they reach Constants even when false
        /// is returned. On success StoreSavingSettings runs last and writes the full state again,
        /// including the enabled flags.
        /// </summary>
        public bool GetSavingSettings()
        {
            Constants.savingDestPath = DestPath.StringValue;
            Constants.strExtType = ExportType.SelectedItem.Title;
            // Each radio is tested on its own; if none is on, iPageSelectionType keeps its
            // previous value.
            if (PageSelectionRadio1.State == NSCellStateValue.On)
            {
                Constants.iPageSelectionType = 1;
            }

            if (PageSelectionRadio2.State == NSCellStateValue.On)
            {
                Constants.iPageSelectionType = 2;
                // Only emptiness is checked here; malformed entries are left to GetPageRange,
                // which logs and skips them.
                if(PageRange.StringValue.Length <= 0)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = "You have selected Page Range option but have not provided any page range value.",
                        MessageText = "Details missing",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();

                    return false;
                }
                GetPageRange();
            }

            if (PageSelectionRadio3.State == NSCellStateValue.On)
            {
                // The check comes before iPageSelectionType is set to 3, so a failed check leaves
                // the earlier type in Constants.
                if (textField.StringValue.Length <= 0)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = "You have selected Split Page option but have not provided any split page value.",
                        MessageText = "Details missing",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();

                    return false;
                }
                Constants.iPageSelectionType = 3;
                // Stored as text; no numeric check happens here.
                Constants.strSplitPage = textField.StringValue;
            }

            if (OutputRadio1.State == NSCellStateValue.On)
            {
                Constants.iOutputSelectionType = 1;
            }

            if (OutputRadio2.State == NSCellStateValue.On)
            { 
                Constants.iOutputSelectionType = 2;
            }

            StoreSavingSettings();
            return true;
        }

        /// <summary>
        /// Splits PageRange on commas and sorts each trimmed entry by whether it contains a dash.
        /// For the help example "1, 3, 5-10" the pieces are "1", " 3" and " 5-10": 1 and 3 are
        /// parsed as ints into iListRange1, and "5-10" becomes the string "5/10" in listRange. An
        /// entry that int.Parse rejects, such as "abc" or the empty piece from "1,,2", throws
        /// inside the loop, is logged, and the remaining entries are still processed.
        /// </summary>
        public void GetPageRange()
        {
            Constants.listRange.Clear();
            string[] Ranges = PageRange.StringValue.Split(',');

            foreach (var Range in Ranges)
            {
                try
                {
                    string strRange = Range.Trim();
                    // The first dash splits the entry, and neither half is parsed as a number, so
                    // "a-b" is stored as "a/b" and "5-" as "5/".
                    int iPos = strRange.IndexOf('-');
                    if (iPos != -1)
                    {
                        // Both halves are trimmed, so " 5 - 10 " still yields "5/10".
                        string strTempRange = strRange.Substring(0, iPos).Trim();
                        strTempRange += "/";
                        strTempRange += strRange.Substring(iPos + 1).Trim();
                        Constants.listRange.Add(strTempRange);
                    }
                    else
                    {
                        int iTempValue = int.Parse(Range.Trim());
                        Constants.iListRange1.Add(iTempValue);
                    }
                }
                catch (Exception e)
                {
                    string strExceptionCaught = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strExceptionCaught + " in SD.GPR01");
                }
            }

        }

        /// <summary>
        /// Refills the format popup with six fixed types before restoring state, because
        /// InitCtrStatus selects an item by its title and needs the items present. Removing all
        /// items first keeps repeated appearances from adding duplicates.
        /// </summary>
        public void InitDlg()
        {
            try
            {
                ExportType.RemoveAllItems();
                ExportType.AddItem("TIFF");
                ExportType.AddItem("JPG");
                ExportType.AddItem("GIF");
                ExportType.AddItem("BMP");
                ExportType.AddItem("PNG");
                ExportType.AddItem("PDF");

                InitCtrStatus();
            }
            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in ID01");
            }
        }

        /// <summary>
        /// Copies the saved state from Constants onto the controls: selections, text and enabled
        /// flags. If iPageSelectionType is outside 1 to 3, or iOutputSelectionType outside 1 to 2,
        /// no branch matches and those radios keep whatever state they already had.
        /// </summary>
        public void InitCtrStatus()
        {
            ExportType.SelectItem(Constants.strExtType);
            DestPath.StringValue = Constants.savingDestPath;

            if (Constants.iPageSelectionType == 1)
            {
                PageSelectionRadio1.State = NSCellStateValue.On;
                PageSelectionRadio2.State = NSCellStateValue.Off;
                PageSelectionRadio3.State = NSCellStateValue.Off;
            }
            if (Constants.iPageSelectionType == 2)
            {
                PageSelectionRadio1.State = NSCellStateValue.Off;
                PageSelectionRadio2.State = NSCellStateValue.On;
                PageSelectionRadio3.State = NSCellStateValue.Off;
            }

            if (Constants.iPageSelectionType == 3)
            {
                PageSelectionRadio1.State = NSCellStateValue.Off;
                PageSelectionRadio2.State = NSCellStateValue.Off;
                PageSelectionRadio3.State = NSCellStateValue.On;
            }

            // bPSRadio3 records whether the split option was enabled, which ExportTypeClick ties
            // to the TIFF format.
            if(Constants.bPSRadio3)
            {
                PageSelectionRadio3.Enabled = true;
            }
            else
            {
                PageSelectionRadio3.Enabled = false;
            }
            PageRange.StringValue = Constants.strPageRange;
            PageRange.Enabled = Constants.bPageRange;
            PageRangeHelp.Enabled = Constants.bPageRangeHelp;

            // textField must already exist here, or this line throws.
            textField.StringValue = Constants.strSplitPage;
            textField.Enabled = Constants.bSplitPage;

            if (Constants.bOutputRadio1)
            {
                OutputRadio1.Enabled = true;
            }
            else
            {
                OutputRadio1.Enabled = false;
            }
            if (Constants.bOutputRadio2)
            {
                OutputRadio2.Enabled = true;
            }
            else
            {
                OutputRadio2.Enabled = false;
            }
            if (Constants.iOutputSelectionType == 1)
            {
                OutputRadio1.State = NSCellStateValue.On;
                OutputRadio2.State = NSCellStateValue.Off;
            }
            if (Constants.iOutputSelectionType == 2)
            {
                OutputRadio1.State = NSCellStateValue.Off;
                OutputRadio2.State = NSCellStateValue.On;
            }
        }

        /// <summary>
        /// Counterpart of InitCtrStatus: writes every control's selection, text and enabled state
        /// back to Constants so the next InitCtrStatus restores the dialog as it was. Unlike
        /// GetSavingSettings it does no validation and shows no alerts, which lets CancelClick call
        /// it to keep unfinished input.
        /// </summary>
        public void StoreSavingSettings()
        {
            Constants.savingDestPath = DestPath.StringValue;

            // The else-if chain takes the first radio that is on; with none on, the stored type is
            // left unchanged.
            if (PageSelectionRadio1.State == NSCellStateValue.On)
            {
                Constants.iPageSelectionType = 1;
            }
            else if (PageSelectionRadio2.State == NSCellStateValue.On)
            {
                Constants.iPageSelectionType = 2;
            }
            else if (PageSelectionRadio3.State == NSCellStateValue.On)
            {
                Constants.iPageSelectionType = 3;
            }
            if (PageSelectionRadio3.Enabled)
            {
                Constants.bPSRadio3 = true;
            }
            else {
                Constants.bPSRadio3 = false;
            }
            Constants.bPageRange = PageRange.Enabled;
            Constants.bPageRangeHelp = PageRangeHelp.Enabled;
            Constants.strPageRange = PageRange.StringValue;

            Constants.strSplitPage = textField.StringValue;
            Constants.bSplitPage = textField.Enabled;

            if (OutputRadio1.Enabled)
            {
                Constants.bOutputRadio1 = true;
            }
            else
            {
                Constants.bOutputRadio1 = false;
            }
            if (OutputRadio2.Enabled)
            {
                Constants.bOutputRadio2 = true;
            }
            else
            {
                Constants.bOutputRadio2 = false;
            }

            if (OutputRadio1.State == NSCellStateValue.On)
            {
                Constants.iOutputSelectionType = 1;
            }
            else if (OutputRadio2.State == NSCellStateValue.On)
            {
                Constants.iOutputSelectionType = 2;
            }
            // Only the six titles added by InitDlg are recognised; any other title leaves
            // strExtType as it was.
            if (ExportType.SelectedItem.Title == "TIFF")
            {
                Constants.strExtType = "TIFF";
            }
            if (ExportType.SelectedItem.Title == "JPG")
            {
                Constants.strExtType = "JPG";
            }
            if (ExportType.SelectedItem.Title == "GIF")
            {
                Constants.strExtType = "GIF";
            }
            if (ExportType.SelectedItem.Title == "BMP")
            {
                Constants.strExtType = "BMP";
            }
            if (ExportType.SelectedItem.Title == "PNG")
            {
                Constants.strExtType = "PNG";
            }
            if (ExportType.SelectedItem.Title == "PDF")
            {
                Constants.strExtType = "PDF";
            }


        }
        #endregion

        #region Custom Actions
        /// <summary>
        /// Shows a folder-only picker; when it returns 1, the OK response, the chosen folder's path
        /// goes into both DestPath and strDestPath. Cancelling leaves both as they were. On any
        /// exception the user is warned and both fall back to the Desktop folder.
        /// </summary>
        partial void BrowseClick(NSObject sender)
        {
            try
            {
                NSOpenPanel openPanel = NSOpenPanel.OpenPanel;
                openPanel.CanChooseFiles = (false);
                openPanel.AllowsMultipleSelection = (false);
                openPanel.CanChooseDirectories = (true);
                if (openPanel.RunModal() == 1)
                {
                    var url = openPanel.Url;
                    var path = url.Path;
                    DestPath.StringValue = path;
                    strDestPath = path;
                }
            }
            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in SD001");
                NSAlert alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    InformativeText = "Error occured during destination folder selection. Desktop has been set as a destination folder.",
                    MessageText = "Error",
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
                DestPath.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        /// <summary>
        /// Saves the current control state even on cancel, so reopening shows what the user left.
        /// Storing and closing are in separate try blocks, so a failure while storing is logged and
        /// the dialog still closes. With no presenting controller the dialog is in its own window,
        /// which is closed; otherwise it is dismissed from its presenter.
        /// </summary>
        partial void CancelClick(NSObject sender)
        {
            try
            {
                StoreSavingSettings();
            }
            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in CC01");
            }
            try
            {
                if (PresentingViewController == null)
                {
                    this.View.Window.Close();
                }
                else {
                    this.DismissViewController(this);
                }
            }

            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in CC02");
            }

        }

        /// <summary>
        /// Adjusts the controls after the format changes. Only TIFF enables the split option, and
        /// then the controls follow the saved page choice: type 1 allows only the first output
        /// mode, type 2 enables both output modes and the range field, and type 3 allows only the
        /// second output mode and the split field. Any other format disables the split option and
        /// forces the first output mode.
        /// </summary>
        partial void ExportTypeClick(NSObject sender)
        {
            if (ExportType.SelectedItem.Title == "TIFF")
            {
                PageSelectionRadio3.Enabled = true;
                if (Constants.iPageSelectionType == 1)
                {
                    OutputRadio2.State = NSCellStateValue.Off;
                    OutputRadio1.State = NSCellStateValue.On;

                    OutputRadio2.Enabled = false;
                    OutputRadio1.Enabled = true;
                    PageRange.Enabled = false;
                    PageRangeHelp.Enabled = false;
                    textField.Enabled = false;
                    
                }
                // For type 2 the first output mode is selected only when one of the output radios
                // was disabled; if both were already enabled, the user's output choice is kept.
                if (Constants.iPageSelectionType == 2)
                {
                    if (OutputRadio2.Enabled == false)
                    {
                        OutputRadio2.Enabled = true;
                        OutputRadio1.State = NSCellStateValue.On;
                        OutputRadio2.State = NSCellStateValue.Off;
                    }
                    if (OutputRadio1.Enabled == false)
                    {
                        OutputRadio1.Enabled = true;
                        OutputRadio1.State = NSCellStateValue.On;
                        OutputRadio2.State = NSCellStateValue.Off;
                    }
                    PageRange.Enabled = true;
                    PageRangeHelp.Enabled = true;
                    textField.Enabled = false;
                }
                if (Constants.iPageSelectionType == 3)
                {
                    OutputRadio1.State = NSCellStateValue.Off;
                    OutputRadio2.State = NSCellStateValue.On;

                    OutputRadio2.Enabled = true;
                    OutputRadio1.Enabled = false;
                    PageRange.Enabled = false;
                    PageRangeHelp.Enabled = false;
                    textField.Enabled = true;
                }
            }
            else
            {
                // A non-TIFF format cannot use the split option, so it is disabled and, if it was
                // selected, the first page option is switched on in its place.
                PageSelectionRadio3.Enabled = false;
                if (PageSelectionRadio3.State == NSCellStateValue.On)
                {
                    PageSelectionRadio3.State = NSCellStateValue.Off;
                    PageSelectionRadio1.State = NSCellStateValue.On;
                }
                OutputRadio2.State = NSCellStateValue.Off;
                OutputRadio1.State = NSCellStateValue.On;

                OutputRadio2.Enabled = false;
                OutputRadio1.Enabled = true;
            }
        }



        /// <summary>
        /// Shows the page range help text in a modal alert.
        /// </summary>
        partial void HelpClick(NSObject sender)
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Warning,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                InformativeText = "Type page no and/or page ranges separated by coma. For example type 1, 3, 5-10.",
                MessageText = "Page Range Help"
            };
            alert.RunModal();
        }

        /// <summary>
        /// Checks, in order, that no earlier split is running, that a destination is set, that no
        /// observer of the preparatory notification objects, and that GetSavingSettings accepts the
        /// input. Any failed check returns with the dialog still open.
        /// </summary>
        partial void OkClick(NSObject sender)
        {
            try
            {
                // This dialog only reads bScanThread and never sets it.
                if (Constants.bScanThread)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = "Previous split instance is still running. Let it get complete and then try again.",
                        MessageText = "In Progress",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();
                    return;
                }
                strDestPath = DestPath.StringValue;
                if (strDestPath.Length <= 0)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = "Please select destination folder to continue saving.",
                        MessageText = "Details missing",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();

                    return;
                }

                // Reset to 0 before posting: NSNotificationCenter calls observers synchronously on
                // the posting thread, so an observer that sets iContinueFlag to 1 does so before
                // the check below and keeps the dialog open.
                Constants.iContinueFlag = 0;
                NSNotificationCenter.DefaultCenter.PostNotificationName("From SaveDlg Prep", this);
                if (Constants.iContinueFlag ==1)
                {
                    return;
                }

                // GetSavingSettings writes this again from DestPath, which holds the same text.
                Constants.savingDestPath = strDestPath;

                if (!GetSavingSettings())
                {
                    return;
                }
                // Closes or dismisses the dialog the same way CancelClick does.
                if (PresentingViewController == null)
                {
                    this.View.Window.Close();
                }
                else
                {
                    this.DismissViewController(this);
                }
                // Posted only after the dialog is closed and every setting is in Constants, so
                // observers read the final values.
                NSNotificationCenter.DefaultCenter.PostNotificationName("From SaveDlg", this);
            }
            catch (Exception e)
            {
                string strExceptionCaught = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strExceptionCaught + " in OC01");
            }
        }
               

        /// <summary>
        /// Handles the three page-option radios, told apart by Tag 1, 2 or 3; the sender must be an
        /// NSButton. It records the choice in Constants, then applies the same enabling rules as
        /// ExportTypeClick, with the output modes depending on whether TIFF is selected. A tag
        /// outside 1 to 3 changes nothing.
        /// </summary>
        partial void PageSelectionRadioClick(NSObject sender)
        {
            NSButton pb = sender as NSButton;
            if (pb.Tag == 1)
            {
                Constants.iPageSelectionType = 1;
                if (ExportType.SelectedItem.Title == "TIFF")
                {
                    if (Constants.iPageSelectionType == 1)
                    {
                        OutputRadio2.State = NSCellStateValue.Off;
                        OutputRadio1.State = NSCellStateValue.On;
                        OutputRadio2.Enabled = false;
                        OutputRadio1.Enabled = true;
                    }
                }
                else
                {
                    OutputRadio2.State = NSCellStateValue.Off;
                    OutputRadio1.State = NSCellStateValue.On;
                    OutputRadio2.Enabled = false;
                    OutputRadio1.Enabled = true;
                }
                
                PageRange.Enabled = false;
                PageRangeHelp.Enabled = false;
                textField.Enabled = false;
            }

            if (pb.Tag == 2)
            {
                Constants.iPageSelectionType = 2;
                // For TIFF with a page range, both output radios are enabled and the current
                // output choice is kept, falling back to the first mode when the second is off.
                if (ExportType.SelectedItem.Title == "TIFF")
                {
                    if (Constants.iPageSelectionType == 2)
                    {
                       
                        if (OutputRadio2.Enabled == false)
                        {
                            OutputRadio2.Enabled = true;
                        }
                        if (OutputRadio1.Enabled == false)
                        {
                            OutputRadio1.Enabled = true;
                        }
                        if (OutputRadio2.State == NSCellStateValue.On)
                        {
                            OutputRadio2.State = NSCellStateValue.On;
                            OutputRadio1.State = NSCellStateValue.Off;
                        }
                        else
                        {
                            OutputRadio2.State = NSCellStateValue.Off;
                            OutputRadio1.State = NSCellStateValue.On;
                        }
                    }
                }
                else
                {
                    OutputRadio2.State = NSCellStateValue.Off;
                    OutputRadio1.State = NSCellStateValue.On;
                    OutputRadio2.Enabled = false;
                    OutputRadio1.Enabled = true;
                }
                PageRange.Enabled = true;
                PageRangeHelp.Enabled = true;
                textField.Enabled = false;
            }

            if (pb.Tag == 3)
            {
                Constants.iPageSelectionType = 3;
                // With a format other than TIFF, the first output mode is forced, as
                // ExportTypeClick does.
                if (ExportType.SelectedItem.Title == "TIFF")
                {
                    if (Constants.iPageSelectionType == 3)
                    {
                        OutputRadio1.State = NSCellStateValue.Off;
                        OutputRadio2.State = NSCellStateValue.On;
                        OutputRadio2.Enabled = true;
                        OutputRadio1.Enabled = false;
                    }
                }
                else
                {
                    OutputRadio2.State = NSCellStateValue.Off;
                    OutputRadio1.State = NSCellStateValue.On;
                    OutputRadio2.Enabled = false;
                    OutputRadio1.Enabled = true;
                }
                PageRange.Enabled = false;
                PageRangeHelp.Enabled = false;
                textField.Enabled = true;
            }
             
        }

        /// <summary>
        /// Records the output mode from the clicked button's Tag, 1 or 2; any other tag leaves
        /// iOutputSelectionType unchanged. Nothing else changes here, and StoreSavingSettings later
        /// reads the same choice from the radios' state.
        /// </summary>
        partial void RadioClick(NSObject sender)
        {
            NSButton pb = sender as NSButton;
            if (pb.Tag == 1)
            {
                Constants.iOutputSelectionType = 1;
            }

            if (pb.Tag == 2)
            {
                Constants.iOutputSelectionType = 2;
            }
        }
        #endregion
          
    }
}
