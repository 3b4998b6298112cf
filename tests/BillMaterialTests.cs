/*
 * Builds a priced two-sheet project through the host's dialogs and commands, runs the bill of
 * material with its sheet breakdown and project total switched on or off, and compares the rows
 * written to the BillOfMaterial sheet. Project types each priced line through Row, BreakDown
 * answers the bill's options dialog, and Lines flattens the result so one assertion can check it.
 * Every expected extension is quantity times unit price, and the combined lists add these up.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static MagiaTests.Dialogs;

namespace MagiaTests
{
    public class BillMaterialTests
    {
        // A named project from the template: sheet Estimate with a row before its subtitles Lighting and Power
        // and a row with its own prices but no code; sheet Site with no subtitle.
        private static Session Project(string sMode, string sNewProject, string sNewSheet, string sName = "Smith Hall")
        {
            Session s = new Session(sMode, true);
            // The project name dialog is answered first, then the save dialog.
            Answer(Press("OK", "txtProjectName", sName), File(Path.Combine(s.sData, sName + ".xlsx"), "Save"));
            // Row 7 sits above the first subtitle, so its conduit is expected only in the combined
            // lists.
            s.Run("click " + sNewProject, "select Estimate!A7");
            Row(s, 7, "10", "110.25", "1.85", "0.06");
            s.Run("set A8 Lighting");
            Row(s, 9, "4", "310.5", "118.5", "1.5");
            Row(s, 10, "2", "210.15", "14.6", "0.65");
            s.Run("set A11 Power");
            Row(s, 12, "6", "220.2", "12.4", "0.6");
            Row(s, 13, "3", "310.5", "118.5", "1.5");
            s.Run("set A14 1", "set B14 Permit", "set G14 150", "set I14 2");
            Answer(Press("OK", "txtSheetName", "Site work", "txtTabName", "Site"));
            s.Run("click " + sNewSheet);
            Row(s, 7, "5", "220.2", "12.4", "0.6");
            Row(s, 8, "2", "410.2", "385", "6");
            return s;
        }

        private static void Row(Session s, int n, string sQuant, string sCode, string sMatUnit, string sLabUnit)
        {
            // Example: Row(s, 9, "4", "310.5", "118.5", "1.5") gives G9 =A9*E9, which is 474, and
            // I9 =A9*H9, which is 6.
            s.Run("set A" + n + " " + sQuant, "set C" + n + " " + sCode, "set E" + n + " " + sMatUnit, "set H" + n + " " + sLabUnit,
                "set G" + n + " =A" + n + "*E" + n, "set I" + n + " =A" + n + "*H" + n);
        }

        private static Action<Form> BreakDown(bool bSheets, bool bTotal)
        {
            // Single throws unless exactly one control matches, so a renamed box fails the test.
            return f =>
            {
                ((CheckBox)f.Controls.Find("chkBreakDown", true).Single()).Checked = bSheets;
                ((CheckBox)f.Controls.Find("chkProjectTotal", true).Single()).Checked = bTotal;
                Press("OK")(f);
            };
        }

        // Rows nFrom to nTo of the sheet: quantity|description|mat ext|lab ext, or the label alone.
        private static string[] Lines(Session s, string sSheet, int nFrom, int nTo)
        {
            // Range takes a start and a count, so 8 to 35 reads 28 rows. Empty cells convert to an
            // empty string and are dropped, so a blank row gives "" and a heading row gives only
            // its label.
            return Enumerable.Range(nFrom, nTo - nFrom + 1).Select(r => string.Join("|",
                new[] { "A", "B", "E", "F" }.Select(c => Convert.ToString(s.Value(c + r, sSheet))).Where(v => v != ""))).ToArray();
        }

        [Theory]
        [InlineData("ribbon", "NewProject", "NewSheet", "BillMaterial")]
        [InlineData("menu", "New Project", "New Sheet", "Bill of Material...")]
        public void BillOfMaterialPricesEachSubtitleSheetAndTheProject(string sMode, string sNewProject, string sNewSheet, string sBillMat)
        {
            Session s = Project(sMode, sNewProject, sNewSheet);
            Answer(BreakDown(true, true));
            s.Run("click " + sBillMat);
            // Worked sums: the Lighting troffers, 4 x 118.5 = 474, and the Power troffers, 3 x
            // 118.5 = 355.5, combine to 7 at 829.5. Site's duplexes, 5 x 12.4 = 62, join Power's
            // 74.4 to give 11 at 136.4 in the project list. The Permit row is listed under Power,
            // ahead of its coded rows, and appears in neither combined list.
            Assert.Equal(new[] {
                "Estimate", "",
                "Lighting", "4|2x4 LED troffer, 40W|474|6", "2|Single pole switch, 20A, with box and plate|29.2|1.3", "",
                "Power", "1|Permit|150|2", "6|Duplex receptacle, 20A, with box and plate|74.4|3.6", "3|2x4 LED troffer, 40W|355.5|4.5", "",
                "All Estimate Combined", "10|3/4\" EMT conduit with couplings and straps|18.5|0.6", "7|2x4 LED troffer, 40W|829.5|10.5",
                "2|Single pole switch, 20A, with box and plate|29.2|1.3", "6|Duplex receptacle, 20A, with box and plate|74.4|3.6", "",
                "Site", "5|Duplex receptacle, 20A, with box and plate|62|3", "2|Panelboard, 100A, 24 circuit|770|12", "",
                "All Smith Hall Combined", "10|3/4\" EMT conduit with couplings and straps|18.5|0.6", "7|2x4 LED troffer, 40W|829.5|10.5",
                "2|Single pole switch, 20A, with box and plate|29.2|1.3", "11|Duplex receptacle, 20A, with box and plate|136.4|6.6",
                "2|Panelboard, 100A, 24 circuit|770|12", "" }, Lines(s, "BillOfMaterial", 8, 35));
            // Column C carries one more value per line: row 15, the codeless Permit row, shows
            // User Value, and row 20, the conduit in the first combined list, shows a code string.
            Assert.Equal("User Value|078621000125", s.Value("C15", "BillOfMaterial") + "|" + s.Value("C20", "BillOfMaterial"));
        }

        [Fact]
        public void ProjectTotalAloneGivesOneCombinedListAndAWorkbookWithoutMagiaSheetsGivesNone()
        {
            Session s = Project("ribbon", "NewProject", "NewSheet");
            // Only the project total is asked for, so no sheet or subtitle lists are written, yet
            // the codeless Permit row is still written on its own, ahead of the combined list.
            Answer(BreakDown(false, true));
            s.Run("click BillMaterial");
            Assert.Equal(new[] { "1|Permit|150|2", "", "All Smith Hall Combined", "10|3/4\" EMT conduit with couplings and straps|18.5|0.6",
                "7|2x4 LED troffer, 40W|829.5|10.5", "2|Single pole switch, 20A, with box and plate|29.2|1.3",
                "11|Duplex receptacle, 20A, with box and plate|136.4|6.6", "2|Panelboard, 100A, 24 circuit|770|12", "" },
                Lines(s, "BillOfMaterial", 7, 15));

            // Cancelled: no sheet stays.
            Answer(Press("Cancel"), Press("OK"));
            s.Run("click BillMaterial");
            // The bill sheet from the first run is still there, and no second one is added.
            Assert.Equal("Estimate Site Hidden BillOfMaterial", string.Join(" ", s.App.ActiveWorkbook.Sheets.Cast<Microsoft.Office.Interop.Excel.Worksheet>().Select(w => w.Name)));

            s.Run("new");
            Answer(Press("OK"));
            s.Run("click BillMaterial");
            // This message is closed by the single OK answer, and the sheet count checked next
            // shows that nothing was added to the plain workbook.
            Assert.StartsWith("Magia Bill Of Material: Workbook Book2 does not contain any valid Magia Worksheets.", Seen.Single());
            Assert.Equal(1, s.App.ActiveWorkbook.Sheets.Count);
        }

        [Fact]
        public void OnlyRowsWithAQuantityAndACatalogCodeOrTheirOwnPricesCount()
        {
            Session s = Project("ribbon", "NewProject", "NewSheet");
            // Site's rows 7 and 8 lose their quantities to a zero and a text value. Row 9 has a
            // quantity and only a labour extension, and row 10 has a quantity and nothing else.
            s.Run("select Site!A1", "set A7 0", "set A8 two", "set A9 3", "set B9 Labour only", "set I9 40",
                "set A10 4", "set B10 Unpriced");
            Row(s, 11, "1", "410.2", "385", "6");
            Row(s, 12, "2", "999.5", "10", "1");
            Answer(BreakDown(true, false));
            s.Run("click BillMaterial");
            // Rows 7, 8, 10 and 12 drop out. What is left is the labour-only row, 3 at 0 and 40,
            // and 1 panelboard at 385 and 6.
            Assert.Equal(new[] { "Site", "3|Labour only|0|40", "1|Panelboard, 100A, 24 circuit|385|6", "" }, Lines(s, "BillOfMaterial", 25, 28));
        }

        [Fact]
        public void RepeatedOrNumericNamesAndWideSheetsArePricedAndEachRunWritesItsRecordsFromTheStart()
        {
            // Project 24117, sheet Site renamed 24117 with 2026 in A1, a note in column AB and a subtitle Lighting as on Estimate.
            Session s = Project("ribbon", "NewProject", "NewSheet", "24117");
            s.App.ActiveWorkbook.Sheets["Site"].Name = "24117";
            s.Run("select 24117!A1", "set A1 2026", "set AB3 note", "set A9 Lighting");
            Row(s, 10, "1", "410.2", "385", "6");
            Answer(BreakDown(true, true));
            s.Run("click BillMaterial");
            // The sheet and the project share the name 24117, so both combined headings read the
            // same. The sheet list adds the panelboard under Lighting to the two rows above that
            // subtitle: 2 + 1 = 3, at 3 x 385 = 1155.
            Assert.Equal(new[] { "24117", "", "Lighting", "1|Panelboard, 100A, 24 circuit|385|6", "",
                "All 24117 Combined", "5|Duplex receptacle, 20A, with box and plate|62|3", "3|Panelboard, 100A, 24 circuit|1155|18", "",
                "All 24117 Combined", "10|3/4\" EMT conduit with couplings and straps|18.5|0.6", "7|2x4 LED troffer, 40W|829.5|10.5",
                "2|Single pole switch, 20A, with box and plate|29.2|1.3", "11|Duplex receptacle, 20A, with box and plate|136.4|6.6",
                "3|Panelboard, 100A, 24 circuit|1155|18", "" }, Lines(s, "BillOfMaterial", 25, 40));

            // A second run writes its records on the hidden sheet from the same row as the first.
            s.App.ActiveWorkbook.Sheets["BillOfMaterial"].Delete();
            Answer(BreakDown(true, true));
            s.Run("click BillMaterial");
            // Single fails if START appears on more than one printed line, so a second marker at
            // another row would fail here.
            Assert.Equal("  B20 = START BILL OF MATERIAL", s.Run("print Hidden").Split('\n').Single(l => l.Contains("START")));
        }
    }
}
