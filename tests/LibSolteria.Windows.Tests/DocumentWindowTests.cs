/*
 * Exercises DocumentWindow's saving, dirty tracking, closing, tool-strip merging and tab text
 * through FileWindow and EntityWindow from Ui, which record what is done to them. Each test docks
 * a window in the shared panel and drives any modal prompts with Ui.Answer pressing a fixed
 * button. It then checks the prompt text, the recorded calls and Ui.FilesUsed. Each test that
 * keeps a window open at its end closes it with Ui.Discard, so the next test starts without
 * leftovers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace LibSolteria.Windows.Tests
{
    public class DocumentWindowTests
    {
        /// <summary>
        /// Runs one Save of the given type, with button as the answer to every modal form. The
        /// result is captured inside the lambda because Answer returns only the forms it saw.
        /// </summary>
        private static DialogResult Save(ISaveableFile window, SaveAsType type, DialogResult button, out List<Form> shown)
        {
            DialogResult result = DialogResult.None;
            shown = Ui.Answer(button, () => result = window.Save(new SaveAsMode(type)));
            return result;
        }

        [Fact]
        public void NewFileOpensTheTemplateUnnamedAndTheFirstSaveAsksForAName()
        {
            // The template exists with text, while target is only a path, the name the file dialog
            // will hand back.
            string template = Ui.TempFile("template"), target = Ui.TempFile();
            FileWindow window = new FileWindow();
            window.NameToGive = target;

            // NewFile keeps the template path as Key but leaves the window unnamed, so both the
            // caption and the tab show the given title.
            Assert.True(window.NewFile(template, Ui.Strip, Ui.Panel, "New note"));
            Assert.False(window.IsNamed);
            Assert.Equal(template, window.Key);
            Assert.Equal("New note", window.Text);
            Assert.Equal("New note", window.TabText);

            List<Form> shown;
            // Even ForceQuiet must ask for a name on an unnamed window: the calls are "ask" and
            // then the save to target, and no message box appears.
            Assert.Equal(DialogResult.Yes, Save(window, SaveAsType.ForceQuiet, DialogResult.OK, out shown));
            Assert.Empty(shown);
            Assert.Equal(new[] { "ask", "save " + target }, window.Calls);
            Ui.Discard(window);
        }

        [Fact]
        public void IsDirtyMarksTheTabAndRaisesOnlyOnChange()
        {
            FileWindow window = Ui.Docked(new FileWindow(), "dirty.txt");
            List<bool> changes = new List<bool>();
            WindowEventBroker.BooleanDelegate record = delegate(object sender, bool dirty) { if (sender == window) changes.Add(dirty); };
            WindowEventBroker.Host.DirtyPropertyChanged += record;

            window.IsDirty = true;
            // A second true is no change, so the recorded list ends up as just true, false.
            window.IsDirty = true;
            // A dirty tab carries a trailing asterisk, which is removed once the window is clean.
            Assert.Equal("dirty.txt*", window.TabText);
            window.IsDirty = false;
            Assert.Equal("dirty.txt", window.TabText);

            WindowEventBroker.Host.DirtyPropertyChanged -= record;
            Assert.Equal(new[] { true, false }, changes);
            Ui.Discard(window);
        }

        [Fact]
        public void SaveAsksToSaveAChangedFile()
        {
            string path = Ui.TempFile();
            FileWindow window = Ui.Docked(new FileWindow(), path);
            List<Form> shown;

            window.IsDirty = true;
            // Yes saves, clears IsDirty and reports the path once through FileUsed.
            Assert.Equal(DialogResult.Yes, Save(window, SaveAsType.IfDirtyThenConfirm, DialogResult.Yes, out shown));
            Assert.Equal("Save changes to text\n" + path + "?", Ui.MessageText(shown.Single()));
            Assert.Equal(new[] { "save " + path }, window.Calls);
            Assert.False(window.IsDirty);
            Assert.Equal(new[] { path }, Ui.FilesUsed);

            // A clean window is not saved.
            Assert.Equal(DialogResult.Yes, Save(window, SaveAsType.IfDirtyThenConfirm, DialogResult.Yes, out shown));
            Assert.Empty(shown);
            Assert.Single(window.Calls);

            window.IsDirty = true;
            // No leaves the window dirty; Cancel returns Cancel; neither answer adds a DoSave
            // call.
            Assert.Equal(DialogResult.No, Save(window, SaveAsType.IfDirtyThenConfirm, DialogResult.No, out shown));
            Assert.True(window.IsDirty);
            Assert.Equal(DialogResult.Cancel, Save(window, SaveAsType.IfDirtyThenConfirm, DialogResult.Cancel, out shown));
            Assert.Single(window.Calls);
            Ui.Discard(window);
        }

        [Fact]
        public void SaveModesAskForANameOrSaveQuietly()
        {
            string path = Ui.TempFile();
            FileWindow window = Ui.Docked(new FileWindow(), path);
            List<Form> shown;

            // With the file dialog cancelled, both SaveAs and Template ask and then stop with
            // Cancel, showing no message box and writing nothing.
            window.FileDialogResult = DialogResult.Cancel;
            Assert.Equal(DialogResult.Cancel, Save(window, SaveAsType.SaveAs, DialogResult.Yes, out shown));
            Assert.Equal(DialogResult.Cancel, Save(window, SaveAsType.Template, DialogResult.Yes, out shown));
            Assert.Empty(shown);
            Assert.Equal(new[] { "ask", "ask" }, window.Calls);

            window.Calls.Clear();
            // ForceQuiet on a named window saves under its own path without asking, even though
            // the window is clean.
            Assert.Equal(DialogResult.Yes, Save(window, SaveAsType.ForceQuiet, DialogResult.Yes, out shown));
            Assert.Empty(shown);
            Assert.Equal(new[] { "save " + path }, window.Calls);

            // A DoSave that returns false must leave IsDirty set.
            window.SaveWorks = false;
            window.IsDirty = true;
            Save(window, SaveAsType.ForceQuiet, DialogResult.Yes, out shown);
            Assert.True(window.IsDirty);
            Ui.Discard(window);
        }

        [Fact]
        public void SaveOfADatabaseEntityNamesItAndSavesWithoutAFile()
        {
            EntityWindow named = Ui.Docked(new EntityWindow(), "customer-7");
            EntityWindow unnamed = Ui.Docked(new EntityWindow(), "customer-8", false);
            named.IsDirty = true;
            unnamed.IsDirty = true;

            // The prompt lowercases EntityType and names the entity: "Customer" and "Customer 7"
            // give "Save changes to customer\nCustomer 7?". Yes calls DoSave once and reports the
            // entity name through FileUsed.
            Form prompt = Ui.Answer(DialogResult.Yes, () => ((ISaveableDatabaseEntity)named).Save(new SaveAsMode(SaveAsType.IfDirtyThenConfirm))).Single();
            Assert.Equal("Save changes to customer\nCustomer 7?", Ui.MessageText(prompt));
            Assert.Equal(1, named.Saves);
            Assert.False(named.IsDirty);
            Assert.Equal(new[] { "Customer 7" }, Ui.FilesUsed);

            // With the same EntityName, the window docked with fileFlag false counts as unnamed,
            // so the prompt reads "(unnamed)"; No saves nothing.
            prompt = Ui.Answer(DialogResult.No, () => ((ISaveableDatabaseEntity)unnamed).Save(new SaveAsMode(SaveAsType.IfDirtyThenConfirm))).Single();
            Assert.Equal("Save changes to customer\n(unnamed)?", Ui.MessageText(prompt));
            Assert.Equal(0, unnamed.Saves);
            Ui.Discard(named, unnamed);
        }

        [Fact]
        public void ClosingAChangedWindowAsksToSave()
        {
            FileWindow window = Ui.Docked(new FileWindow(), Ui.TempFile());
            window.IsDirty = true;

            // Cancel at the close prompt keeps the window undisposed and still in the panel.
            Assert.Single(Ui.Answer(DialogResult.Cancel, window.Close));
            Assert.False(window.IsDisposed);
            Assert.Contains(window, Ui.Panel.Contents);

            // A save that fails keeps the window open.
            window.SaveWorks = false;
            // Yes with a failing DoSave also keeps the window open.
            Assert.Single(Ui.Answer(DialogResult.Yes, window.Close));
            Assert.False(window.IsDisposed);

            // No closes without saving, so the single recorded call is the failed save from the
            // Yes answer.
            Assert.Single(Ui.Answer(DialogResult.No, window.Close));
            Assert.True(window.IsDisposed);
            Assert.DoesNotContain(window, Ui.Panel.Contents);
            Assert.Single(window.Calls);
        }

        [Fact]
        public void ActivationMergesTheWindowsToolStripIntoTheParents()
        {
            string path = Ui.TempFile("merge");
            Ui.Open(path);
            DocumentWindow window = Ui.Document(path);
            int parentItems = Ui.Strip.Items.Count;

            ((IDockContent)window).OnActivated(EventArgs.Empty);
            // Activation merges the window's own items, such as TextWindow's Save As, into
            // Ui.Strip; deactivation takes them out again.
            Assert.Contains(Ui.Strip.Items.Cast<ToolStripItem>(), item => item.Text == "Save As");
            ((IDockContent)window).OnDeactivate(EventArgs.Empty);
            Assert.Equal(parentItems, Ui.Strip.Items.Count);

            ((IDockContent)window).OnActivated(EventArgs.Empty);
            // Closing a window while it is active also removes its merged items, restoring the
            // strip's earlier count.
            Ui.Discard(window);
            Assert.Equal(parentItems, Ui.Strip.Items.Count);
        }

        [Fact]
        public void SetTabTextShowsTheShortNameOfAPath()
        {
            FileWindow window = Ui.Docked(new FileWindow(), "tab.txt");

            // The short name is taken after either separator, so backslash and forward-slash paths
            // both yield the bare file name.
            window.SetTabText(@"C:\folder\back.txt");
            Assert.Equal("back.txt", window.TabText);
            window.SetTabText("/folder/forward.txt");
            Assert.Equal("forward.txt", window.TabText);

            window.IsDirty = true;
            window.SetTabText("/folder/abcdefghijklmnopqrstuvwxyz.txt");
            // A long name is shortened before the dirty mark: 26 letters plus ".txt" become the
            // first 19 letters, "...", then "txt", then "*".
            Assert.Equal("abcdefghijklmnopqrs...txt*", window.TabText);
            Ui.Discard(window);
        }
    }
}
