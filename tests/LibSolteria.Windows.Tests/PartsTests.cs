/*
 * Checks three library parts directly: BusyPanel's status form, AssemblyLoader's reuse of loaded
 * module assemblies, and WindowConfig's filtering of the window definitions.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace LibSolteria.Windows.Tests
{
    public class PartsTests
    {
        [Fact]
        public void BusyPanelShowsAStatusAndHideClearsIt()
        {
            // The busy form is made on a thread of its own; until it exists, Status reads "".
            for (int tries = 0; BusyPanel.Status != "Working" && tries < 100; tries++)
            {
                // The set is repeated every 20 ms until it reads back, up to 100 tries.
                BusyPanel.Status = "Working";
                Thread.Sleep(20);
            }

            // Exactly one BusyForm must be open, visible and showing the status in its only label.
            BusyForm form = Application.OpenForms.OfType<BusyForm>().Single();
            Assert.True(form.Visible);
            Assert.Equal("Working", form.Controls.OfType<Label>().Single().Text);

            // Hide must empty the status and hide the form, matching BusyForm's rule that an empty
            // status hides it.
            BusyPanel.Hide();
            Assert.Equal("", BusyPanel.Status);
            Assert.False(form.Visible);
        }

        [Fact]
        public void AssemblyLoaderLoadsAPathOnce()
        {
            string notes = Helper.AppPathWithSlash("Modules") + "Notes.dll";

            Assert.NotNull(AssemblyLoader.Def.GetAssembly(notes));
            // Repeated loads of one path return the same Assembly object, while a path with no
            // file returns null rather than throwing.
            Assert.Same(AssemblyLoader.Def.GetAssembly(notes), AssemblyLoader.Def.GetAssembly(notes));
            Assert.Null(AssemblyLoader.Def.GetAssembly(Helper.AppPathWithSlash("Modules") + "Missing.dll"));
        }

        [Fact]
        public void WindowConfigLeavesOutInactiveModulesAndMissingIcons()
        {
            XmlNodeList windows = WindowConfig.Def.GetActiveWindowDefs();

            // Only active modules' windows come back, in file order. InfoDialog names no icon, so
            // its icon lookup returns null.
            Assert.Equal(new[] { "TextWindow", "InfoDialog" }, windows.Cast<XmlNode>().Select(window => Helper.GetChild(window, "@form")));
            Assert.Null(WindowConfig.Def.GetIconByFormName("Notes.InfoDialog"));
        }
    }
}
