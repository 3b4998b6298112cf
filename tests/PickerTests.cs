/*
 * Checks that start, show, hide and remove toggle the picker window and the enabled state of each
 * control in both ribbon and menu mode, and that a picked row is typed into the current worksheet
 * row. PickedRowRules calls the control's double-click handler directly with tab-separated
 * records, whose second to sixth fields land in B, C, D, E and H.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static MagiaTests.Dialogs;

namespace MagiaTests
{
    public class PickerTests
    {
        private static bool PickerShown
        {
            get { return Application.OpenForms.Cast<Form>().Any(f => f.Text == "Magia" && f.Visible); }
        }

        [Theory]
        [InlineData("ribbon", "StartMagia", "RemoveMagia", "ShowMagia", "HideMagia")]
        [InlineData("menu", "Start Magia", "Remove Magia", "Show Magia", "Hide Magia")]
        public void PickerTypesTheAssemblyIntoTheCurrentRowAndFollowsStartShowHideRemove(string sMode, string sStart, string sRemove, string sShow, string sHide)
        {
            Session s = new Session(sMode);
            s.Run("new", "select Sheet1!A7", "click " + sStart);
            Assert.True(PickerShown);
            // Start is compared with != true so that it may be either disabled or absent, while
            // Show must exist and be off.
            Assert.True(s.Enabled(sRemove) == true && s.Enabled(sHide) == true && s.Enabled(sStart) != true && s.Enabled(sShow) == false);
            // Pick Assembly only appears once the picker is started; after removal, Enabled
            // returns null for it.
            Assert.True(s.Enabled("Pick Assembly"));

            // Item 1 is the list's second entry, and its numbers arrive as doubles.
            Session.Pick(1);
            Assert.Equal(new object[] { "1\" EMT conduit with couplings and straps", 110.5, "FT", 2.95, 0.08 },
                new[] { "B7", "C7", "D7", "E7", "H7" }.Select(c => s.Value(c)));
            Assert.Equal("$A$8", s.App.ActiveCell.get_AddressLocal());

            s.Run("click " + sHide);
            Assert.False(PickerShown);
            Assert.True(s.Enabled(sShow) == true && s.Enabled(sHide) == false);
            s.Run("click " + sShow);
            Assert.True(PickerShown);
            // Pick Assembly brings the hidden picker back and moves the cursor to column A of the
            // current row.
            s.Run("click " + sHide, "select D12", "click Pick Assembly");
            Assert.True(PickerShown);
            Assert.Equal("$A$12", s.App.ActiveCell.get_AddressLocal());

            s.Run("click " + sRemove);
            Assert.False(PickerShown);
            Assert.Null(s.Enabled("Pick Assembly"));
            Assert.True(s.Enabled(sStart) == true && s.Enabled(sRemove) != true && s.Enabled(sHide) == false);
        }

        [Fact]
        public void PickedRowRules()
        {
            Session s = new Session("ribbon");
            DralaTix.MagiaCtrl ctrl = new DralaTix.MagiaCtrl(s.App);
            string sPicked = "110.25\t3/4\" EMT\t110.25\tFT\t1.85\t0.06";

            // No workbook open: nothing to type into.
            ctrl.Magia_DoubleClickEventHandler(sPicked, 1, 0);
            // A7 gets a quantity here so that the later checks can show it survives a pick.
            s.Run("new", "select A7", "set A7 3");

            // Too few fields, or none: nothing is typed.
            using (Answer(Press("Cancel")))
            {
                // The Cancel answer is only a guard: the empty Seen checked after the block shows
                // that none of these calls asked a question.
                ctrl.Magia_DoubleClickEventHandler("", 1, 0);
                ctrl.Magia_DoubleClickEventHandler("110.25\t3/4\" EMT\t110.25", 1, 0);
                Assert.Null(s.Value("B7"));

                // A quantity alone leaves the row empty: typed with no question.
                ctrl.Magia_DoubleClickEventHandler(sPicked, 1, 0);
            }
            Assert.Empty(Seen);
            Assert.Equal(new object[] { 3.0, "3/4\" EMT", 110.25 }, new[] { "A7", "B7", "C7" }.Select(c => s.Value(c)));

            // A row that is not empty: Cancel leaves it, OK overwrites it.
            s.Run("select A7");
            Answer(Press("Cancel"));
            ctrl.Magia_DoubleClickEventHandler("220.2\tDuplex\t220.2\tEA\t12.4\t0.6", 1, 0);
            Assert.Equal("Magia: The currently selected Excel row does not appear to be empty. \nOverwrite existing data??", Seen.Single());
            Assert.Equal(110.25, s.Value("C7"));
            Answer(Press("OK"));
            ctrl.Magia_DoubleClickEventHandler("220.2\tDuplex\t220.2\tEA\t12.4\t0.6", 1, 0);
            Assert.Equal(new object[] { "Duplex", 220.2, "EA", 12.4, 0.6 }, new[] { "B7", "C7", "D7", "E7", "H7" }.Select(c => s.Value(c)));

            // More fields than six: the first ones are typed.
            s.Run("select A7");
            Answer(Press("OK"));
            ctrl.Magia_DoubleClickEventHandler("410.2\tPanelboard\t410.2\tEA\t385\t6\t078621004102\tL410-20\tx\ty", 1, 0);
            Assert.Equal(new object[] { "Panelboard", 410.2, "EA", 385.0, 6.0 }, new[] { "B7", "C7", "D7", "E7", "H7" }.Select(c => s.Value(c)));
        }
    }
}
