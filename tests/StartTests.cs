/*
 * Starts a host in each mode and checks, through the state command, the controls that the host
 * adds. For the ribbon it also checks the default settings written to Sheet.xml in the session's
 * data folder.
 */
using System.IO;
using Xunit;

namespace MagiaTests
{
    public class StartTests
    {
        [Fact]
        public void RibbonLoadsTheMagiaGroupAndWritesDefaultSettings()
        {
            Session s = new Session("ribbon");
            // On a plain new workbook, Bill of Material is disabled while the sheet and project
            // commands are enabled.
            Assert.Equal(
                "StartMagia (Start Magia): enabled\nNewProject (New Project): enabled\nRemoveMagia (Remove Magia): disabled\n" +
                "ShowMagia (Show Magia): disabled\nHideMagia (Hide Magia): disabled\nBillMaterial (Bill of Material): disabled\n" +
                "NewSheet (New Sheet): enabled\nMagiaOptions (Options): enabled\n", s.Run("new", "state"));
            string sXml = File.ReadAllText(Path.Combine(s.sData, "Sheet.xml"));
            Assert.Contains("<Line Name=\"Col1\" Value=\"55\" Type=\"integer\" />", sXml);
            // The Path setting is the data folder that the session registered.
            Assert.Contains("<Line Name=\"Path\" Value=\"" + s.sData + "\" Type=\"string\" />", sXml);
            Assert.Contains("<Line Name=\"Template\" Value=\"MagiaT.xltx\" Type=\"string\" />", sXml);
            Assert.Contains("<Line Name=\"Sheet Title\" Value=\"ELECTRICAL PRICING SHEET\" Type=\"string\" />", sXml);
        }

        [Fact]
        public void MenuConnectsTheMagiaMenuAndRemovesItOnDisconnection()
        {
            Session s = new Session("menu");
            Assert.Equal(
                "Worksheet Menu Bar: &Magia: enabled\nWorksheet Menu Bar: &Start Magia: enabled\nWorksheet Menu Bar: S&how Magia: disabled\n" +
                "Worksheet Menu Bar: H&ide Magia: disabled\nWorksheet Menu Bar: New &Project: enabled\nWorksheet Menu Bar: &Open...: enabled\n" +
                "Worksheet Menu Bar: New &Sheet: enabled\nWorksheet Menu Bar: &Bill of Material...: disabled\nWorksheet Menu Bar: Op&tions...: enabled\n",
                s.Run("new", "state"));
            s.Host.Quit();
            // After Quit, the state command lists no controls at all.
            Assert.Equal("", s.Run("state"));
        }
    }
}
