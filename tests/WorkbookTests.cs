/*
 * Drives the sheet, options and project commands through their dialogs and inspects the result.
 * Live state is read through Value and Enabled, and layout is read from a saved copy opened with
 * ClosedXML. Saved writes the active workbook under a new name in the data folder, so each check
 * sees the state after the commands have run. Options are checked by restarting the host on the
 * same data folder.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Xunit;
using static MagiaTests.Dialogs;

namespace MagiaTests
{
    public class WorkbookTests
    {
        private static XLWorkbook Saved(Session s)
        {
            string sFile = Path.Combine(s.sData, Guid.NewGuid().ToString("N") + ".xlsx");
            // A GUID file name keeps each save from clashing with earlier files in the folder.
            s.Run("save " + sFile);
            return new XLWorkbook(sFile);
        }

        [Theory]
        [InlineData("ribbon", "NewSheet")]
        [InlineData("menu", "New Sheet")]
        public void NewSheetAddsAFormattedMagiaSheetAndTheHiddenSheetOnce(string sMode, string sNewSheet)
        {
            Session s = new Session(sMode);
            using (Answer(Press("OK", "txtSheetName", "Lighting")))
                s.Run("click " + sNewSheet);    // no workbook: nothing is asked or added
            Assert.Empty(Seen);
            s.Run("new", "set B3 24117");
            Answer(Press("OK", "txtSheetName", "Lighting", "txtTabName", "Light"));
            s.Run("click " + sNewSheet, "select Sheet1!A1");
            Answer(Press("OK", "txtSheetName", "Power", "txtTabName", "Power"));
            s.Run("click " + sNewSheet);
            using (XLWorkbook wb = Saved(s))
            {
                // Sheet1 is active when Power is made, and Power lands right after it, ahead of
                // Light; Hidden is added once and comes last.
                Assert.Equal("Sheet1 Power Light Hidden", string.Join(" ", wb.Worksheets.Select(w => w.Name)));
                IXLWorksheet ws = wb.Worksheet("Light");
                // B3 repeats the 24117 typed into Sheet1!B3 before the sheet was made.
                Assert.Equal("ELECTRICAL PRICING SHEET|Lighting|PROJECT:|24117|DATE:|Magia02",
                    string.Join("|", new[] { "A1", "B2", "A3", "B3", "A4", "A6" }.Select(c => ws.Cell(c).GetString())));
                Assert.Equal("Quantity|Description|Assembly|Unit|Mat Unit|Mat Unit|Mat Ext|Lab Unit|Lab Ext",
                    string.Join("|", ws.Range("A5:I5").Cells().Select(c => c.GetString())));
                Assert.True(ws.Row(6).IsHidden);
                Assert.Equal("A7*E7 A7*H7", ws.Cell("G7").FormulaA1 + " " + ws.Cell("I7").FormulaA1);
                // Column B takes the Col1 width, 55 by default, and columns C and F are hidden.
                Assert.Equal("14 55 hidden 8 14 hidden 14 14 14", string.Join(" ", Enumerable.Range(1, 9).Select(c =>
                    ws.Column(c).IsHidden ? "hidden" : Convert.ToString(ws.Column(c).Width))));
                // The view is split below the hidden row 6.
                Assert.Equal(6, ws.SheetView.SplitRow);
                IXLWorksheet hidden = wb.Worksheet("Hidden");
                Assert.Equal(XLWorksheetVisibility.Hidden, hidden.Visibility);
                Assert.Equal("Magia02", hidden.Cell("A1").GetString());
            }
        }

        [Fact]
        public void NewSheetRefusesAnEmptySheetNameOrATabTheWorkbookHas()
        {
            Session s = new Session("ribbon");
            s.Run("new");
            // Five answers in order: OK on the empty form, OK on the warning, a tab named sheet1,
            // OK on the clash warning, then Cancel.
            Answer(Press("OK"), Press("OK"), Press("OK", "txtSheetName", "Lighting", "txtTabName", "sheet1"), Press("OK"), Press("Cancel"));
            s.Run("click NewSheet");
            Assert.Equal(5, Seen.Count);
            Assert.Equal("Magia: Please enter a sheet name.", Seen[1]);
            // sheet1 clashes with Sheet1, so the name check ignores case. The count of 1 shows
            // that nothing was added, not even Hidden.
            Assert.StartsWith("Magia: The workbook already has a sheet named 'sheet1'.", Seen[3]);
            Assert.Equal(1, s.App.ActiveWorkbook.Sheets.Count);
        }

        [Theory]
        [InlineData("ribbon", "MagiaOptions", "NewSheet")]
        [InlineData("menu", "Options...", "New Sheet")]
        public void OptionsPersistInSheetXmlAndShapeTheNextSheet(string sMode, string sOptions, string sNewSheet)
        {
            Session s = new Session(sMode);
            Answer(Press("OK", "txtSheetTitle", "JOB PRICING", "txtCol1", "40", "txtCol3", "0", "txtTemplate", ""));
            s.Run("click " + sOptions);
            string sXml = System.IO.File.ReadAllText(Path.Combine(s.sData, "Sheet.xml"));
            Assert.Contains("<Line Name=\"Sheet Title\" Value=\"JOB PRICING\" Type=\"string\" />", sXml);
            Assert.Contains("<Line Name=\"Col1\" Value=\"40\" Type=\"integer\" />", sXml);
            // The empty template field still leaves MagiaT.xltx in the settings.
            Assert.Contains("<Line Name=\"Template\" Value=\"MagiaT.xltx\" Type=\"string\" />", sXml);

            // Restarting on the same folder shows that the next sheet's title and widths come from
            // the saved settings.
            s.Start(sMode);
            s.Run("new");
            Answer(Press("OK", "txtSheetName", "Lighting"));
            s.Run("click " + sNewSheet);
            using (XLWorkbook wb = Saved(s))
            {
                IXLWorksheet ws = wb.Worksheet(2);
                Assert.Equal("JOB PRICING", ws.Cell("A1").GetString());
                Assert.Equal(40, ws.Column(2).Width);
                // Col3 set to 0 hides column D.
                Assert.True(ws.Column(4).IsHidden);
            }
        }

        [Theory]
        [InlineData("ribbon", "NewProject", "BillMaterial")]
        [InlineData("menu", "New Project", "Bill of Material...")]
        public void NewProjectOpensTheTemplateAndNamesTheProjectOrOffersOptions(string sMode, string sNewProject, string sBillMat)
        {
            Session s = new Session(sMode, true);
            string sFile = Path.Combine(s.sData, "Smith Hall.xlsx");
            Answer(Press("OK", "txtProjectName", "Smith Hall"), File(sFile, "Save"));
            s.Run("click " + sNewProject);
            Assert.Equal("Smith Hall.xlsx", s.App.ActiveWorkbook.Name);
            Assert.True(System.IO.File.Exists(sFile));
            // Estimate B3 and Hidden A2 get the project name, and B4 gets today's short date in
            // the current culture.
            Assert.Equal(new object[] { "Smith Hall", DateTime.Now.ToShortDateString(), "Smith Hall" },
                new[] { s.Value("B3", "Estimate"), s.Value("B4", "Estimate"), s.Value("A2", "Hidden") });
            Assert.True(s.Enabled(sBillMat));

            System.IO.File.Delete(Path.Combine(s.sData, "MagiaT.xltx"));
            // With the template gone, Yes on the first dialog leads to the Options dialog, which
            // Cancel closes, and no workbook is added.
            Answer(Press("Yes"), Press("Cancel"));
            s.Run("click " + sNewProject);
            Assert.StartsWith("Options: ", Seen[1]);
            Assert.Equal(1, s.App.Workbooks.Cast<object>().Count());
        }

        [Fact]
        public void OpeningOrActivatingAMagiaWorkbookEnablesBillOfMaterialAndOpenPicksAFile()
        {
            Session s = new Session("menu", true);
            string sProject = Path.Combine(s.sData, "Smith Hall.xlsx"), sPlain = Path.Combine(s.sData, "plain.xlsx");
            Answer(Press("OK", "txtProjectName", "Smith Hall"), File(sProject, "Save"));
            s.Run("click New Project", "save " + sProject, "new", "save " + sPlain, "open " + sPlain);
            Assert.False(s.Enabled("Bill of Material..."));
            s.Run("activate Smith Hall.xlsx");
            Assert.True(s.Enabled("Bill of Material..."));

            s.Run("open " + sPlain);
            // Only the file dialog appears, so the unused Cancel answer is dropped when the using
            // block disposes the timer.
            using (Answer(File(sProject, "Open"), Press("Cancel")))
                s.Run("click Open...");
            Assert.Single(Seen);
            Assert.Equal(5, s.App.Workbooks.Cast<object>().Count());
            Assert.Equal("Smith Hall.xlsx", s.App.ActiveWorkbook.Name);
            Assert.True(s.Enabled("Bill of Material..."));
        }
    }
}
