/*
 * Drives WindowFactory.Def through Ui as the host would, against the configured Notes module. The
 * tests cover opening a file by extension, opening a form by name, bringing an open document
 * forward, reporting a key no module handles, and reusing one dialog per name. Ui.Open answers any
 * message box with OK and returns its texts, so an empty list means no error was shown.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace LibSolteria.Windows.Tests
{
    public class WindowFactoryTests
    {
        [Fact]
        public void ActivateWindowOpensAFileInTheModuleWindowForItsExtension()
        {
            string path = Ui.TempFile("hello");
            Ui.FilesUsed.Clear();

            Assert.Empty(Ui.Open(path));

            DocumentWindow window = Ui.Document(path);
            // An existing text file opens in Notes.TextWindow, docked as a document. It is loaded,
            // named by its path, tabbed by its short name and reported once through FileUsed.
            Assert.Equal("Notes.TextWindow", window.GetType().FullName);
            Assert.Equal(DockState.Document, window.DockState);
            Assert.Equal("hello", window.Controls.OfType<TextBox>().Single().Text);
            Assert.Equal(path, window.FileName);
            Assert.True(window.IsNamed);
            Assert.Equal(Path.GetFileName(path), window.TabText);
            // TextWindow.ico is blank; a form's default icon is not.
            Assert.Equal(0, window.Icon.ToBitmap().GetPixel(8, 8).A);
            Assert.Equal(new[] { path }, Ui.FilesUsed);
            Ui.Discard(window);
        }

        [Fact]
        public void ActivateWindowOpensAFormByNameUnnamed()
        {
            Ui.FilesUsed.Clear();

            // A key naming a form, here with "|x" after it, opens that form with no file: the
            // window stays unnamed and FileUsed is not raised.
            Assert.Empty(Ui.Open("Notes.TextWindow|x"));

            DocumentWindow window = Ui.Document("Notes.TextWindow|x");
            Assert.Equal("Notes.TextWindow", window.GetType().FullName);
            Assert.False(window.IsNamed);
            Assert.Empty(Ui.FilesUsed);
            Ui.Discard(window);
        }

        [Fact]
        public void ActivateWindowBringsAnOpenDocumentForwardUntilItCloses()
        {
            string first = Ui.TempFile("1"), second = Ui.TempFile("2");
            Ui.Open(first);
            DocumentWindow window = Ui.Document(first);
            Ui.Open(second);
            // Opening the second file leaves the first docked but no longer the active content of
            // its pane.
            Assert.NotSame(window, window.Pane.ActiveContent);

            // Opening the first path again brings the existing window forward instead of creating
            // a second one.
            Assert.Empty(Ui.Open(first));
            Assert.Same(window, window.Pane.ActiveContent);
            Assert.Same(window, Ui.Document(first));

            // A Save As ends in DoSave with the new name, which changes the window's Key.
            Assert.True(((ISaveableFile)window).DoSave(Ui.TempFile()));
            // The window is clean, so closing it shows no prompt. Reopening the first path then
            // makes a new window, since no open window has that Key any more.
            Assert.Empty(Ui.Answer(DialogResult.No, window.Close));
            Assert.Empty(Ui.Open(first));
            Assert.NotSame(window, Ui.Document(first));
            Ui.Discard(Ui.Document(first), Ui.Document(second));
        }

        [Fact]
        public void ActivateWindowReportsAKeyThatNoModuleHandles()
        {
            int open = Ui.Panel.Contents.Count;

            // A key with no handling module yields exactly one message naming the key, and no
            // window is docked.
            Assert.Equal(new[] { "Couldn't get assembly for [.nomodule]" }, Ui.Open(".nomodule"));
            Assert.Equal(open, Ui.Panel.Contents.Count);
        }

        [Fact]
        public void ShowDialogShowsOneModalInstancePerDialogName()
        {
            // The first call creates Notes.InfoDialog and shows it modally with "first" in its
            // label.
            Form dialog = Ui.Answer(DialogResult.OK, () => WindowFactory.Def.ShowDialog("Notes.InfoDialog", "first")).Single();
            Assert.Equal("Notes.InfoDialog", dialog.GetType().FullName);
            Assert.Contains(dialog.Controls.OfType<Label>(), label => label.Text == "first");

            // A second call reuses the same instance, now showing the new target.
            Assert.Same(dialog, Ui.Answer(DialogResult.OK, () => WindowFactory.Def.ShowDialog("Notes.InfoDialog", "second")).Single());
            Assert.Contains(dialog.Controls.OfType<Label>(), label => label.Text == "second");

            // An unknown dialog name shows one error message instead of a dialog.
            Form message = Ui.Answer(DialogResult.OK, () => WindowFactory.Def.ShowDialog("Notes.Unknown", "x")).Single();
            Assert.Equal("Couldn't get assembly for [Notes.Unknown]", Ui.MessageText(message));
        }
    }
}
