#pragma warning disable 1591

namespace TiffSplitter
{
	[Foundation.Register ("SaveDialog")]
	partial class SaveDialog
	{
		[Foundation.Outlet]
		AppKit.NSButton AttWithExt { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton BccCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField BccCheckText { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton BccHelp { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton CcCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField CcCheckText { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton CcHelp { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton DateCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField DestPath { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton EDate { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField EDLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton EMonth { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton ExportType { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton EYear { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton FromCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField FromCheckText { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton FromHelp { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton MainFilter { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton OutputRadio1 { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton OutputRadio2 { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton PageFormat { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField PageRange { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton PageRangeHelp { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton PageSelectionRadio1 { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton PageSelectionRadio2 { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton PageSelectionRadio3 { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField PSR3Label { get; set; }

		[Foundation.Outlet]
		AppKit.NSStepper PSR3Stepper { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField PSR3Text { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton SDate { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField SDLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton SizeCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton SizeCheckPopup { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField SizeCheckText { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton SMonth { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton SubCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField SubCheckText { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton SYear { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton ToCheck { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField ToCheckText { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton ToHelp { get; set; }
		
		[Foundation.Outlet]
		AppKit.NSTextField PSR3Text1 { get; set; }
		
		[Foundation.Action ("BrowseClick:")]
		partial void BrowseClick (Foundation.NSObject sender);
		
		[Foundation.Action ("CancelClick:")]
		partial void CancelClick (Foundation.NSObject sender);
		
		[Foundation.Action ("ExportTypeClick:")]
		partial void ExportTypeClick (Foundation.NSObject sender);
		
		[Foundation.Action ("HelpClick:")]
		partial void HelpClick (Foundation.NSObject sender);
		
		[Foundation.Action ("OkClick:")]
		partial void OkClick (Foundation.NSObject sender);
		
		[Foundation.Action ("PageSelectionRadioClick:")]
		partial void PageSelectionRadioClick (Foundation.NSObject sender);
		
		[Foundation.Action ("RadioClick:")]
		partial void RadioClick (Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (AttWithExt != null) {
				AttWithExt.Dispose ();
				AttWithExt = null;
			}

			if (BccCheck != null) {
				BccCheck.Dispose ();
				BccCheck = null;
			}

			if (BccCheckText != null) {
				BccCheckText.Dispose ();
				BccCheckText = null;
			}

			if (BccHelp != null) {
				BccHelp.Dispose ();
				BccHelp = null;
			}

			if (CcCheck != null) {
				CcCheck.Dispose ();
				CcCheck = null;
			}

			if (CcCheckText != null) {
				CcCheckText.Dispose ();
				CcCheckText = null;
			}

			if (CcHelp != null) {
				CcHelp.Dispose ();
				CcHelp = null;
			}

			if (DateCheck != null) {
				DateCheck.Dispose ();
				DateCheck = null;
			}

			if (DestPath != null) {
				DestPath.Dispose ();
				DestPath = null;
			}

			if (EDate != null) {
				EDate.Dispose ();
				EDate = null;
			}

			if (EDLabel != null) {
				EDLabel.Dispose ();
				EDLabel = null;
			}

			if (EMonth != null) {
				EMonth.Dispose ();
				EMonth = null;
			}

			if (ExportType != null) {
				ExportType.Dispose ();
				ExportType = null;
			}

			if (EYear != null) {
				EYear.Dispose ();
				EYear = null;
			}

			if (FromCheck != null) {
				FromCheck.Dispose ();
				FromCheck = null;
			}

			if (FromCheckText != null) {
				FromCheckText.Dispose ();
				FromCheckText = null;
			}

			if (FromHelp != null) {
				FromHelp.Dispose ();
				FromHelp = null;
			}

			if (MainFilter != null) {
				MainFilter.Dispose ();
				MainFilter = null;
			}

			if (OutputRadio1 != null) {
				OutputRadio1.Dispose ();
				OutputRadio1 = null;
			}

			if (OutputRadio2 != null) {
				OutputRadio2.Dispose ();
				OutputRadio2 = null;
			}

			if (PageFormat != null) {
				PageFormat.Dispose ();
				PageFormat = null;
			}

			if (PageRange != null) {
				PageRange.Dispose ();
				PageRange = null;
			}

			if (PageRangeHelp != null) {
				PageRangeHelp.Dispose ();
				PageRangeHelp = null;
			}

			if (PageSelectionRadio1 != null) {
				PageSelectionRadio1.Dispose ();
				PageSelectionRadio1 = null;
			}

			if (PageSelectionRadio2 != null) {
				PageSelectionRadio2.Dispose ();
				PageSelectionRadio2 = null;
			}

			if (PageSelectionRadio3 != null) {
				PageSelectionRadio3.Dispose ();
				PageSelectionRadio3 = null;
			}

			if (PSR3Label != null) {
				PSR3Label.Dispose ();
				PSR3Label = null;
			}

			if (PSR3Stepper != null) {
				PSR3Stepper.Dispose ();
				PSR3Stepper = null;
			}

			if (PSR3Text != null) {
				PSR3Text.Dispose ();
				PSR3Text = null;
			}

			if (SDate != null) {
				SDate.Dispose ();
				SDate = null;
			}

			if (SDLabel != null) {
				SDLabel.Dispose ();
				SDLabel = null;
			}

			if (SizeCheck != null) {
				SizeCheck.Dispose ();
				SizeCheck = null;
			}

			if (SizeCheckPopup != null) {
				SizeCheckPopup.Dispose ();
				SizeCheckPopup = null;
			}

			if (SizeCheckText != null) {
				SizeCheckText.Dispose ();
				SizeCheckText = null;
			}

			if (SMonth != null) {
				SMonth.Dispose ();
				SMonth = null;
			}

			if (SubCheck != null) {
				SubCheck.Dispose ();
				SubCheck = null;
			}

			if (SubCheckText != null) {
				SubCheckText.Dispose ();
				SubCheckText = null;
			}

			if (SYear != null) {
				SYear.Dispose ();
				SYear = null;
			}

			if (ToCheck != null) {
				ToCheck.Dispose ();
				ToCheck = null;
			}

			if (ToCheckText != null) {
				ToCheckText.Dispose ();
				ToCheckText = null;
			}

			if (ToHelp != null) {
				ToHelp.Dispose ();
				ToHelp = null;
			}

			if (PSR3Text1 != null) {
				PSR3Text1.Dispose ();
				PSR3Text1 = null;
			}
		}
	}
}
#pragma warning restore 1591
