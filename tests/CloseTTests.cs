/*
 * Drives File > Close through Dialogs.Menu after setting the window up with New, Open or Add
 * image. Each test then presses one of CloseT's three buttons, button1 for Yes, button2 for No and
 * button3 for Cancel, and answers any save dialog that follows. NEW_SUB.ius and untitled.ius live
 * in the shared program folder. They are deleted before and after each test, so no run sees a file
 * left by another; File.Delete does nothing when the file is absent.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static IUW.Tests.Dialogs;

namespace IUW.Tests
{
    /// <summary>
    /// File > Close's prompt, as the window opens it after File > New, Open and Add image.
    /// </summary>
    public class CloseTTests : WindowTests
    {
        private readonly string newSub;
        private readonly string untitled;

        public CloseTTests()
        {
            newSub = Path.Combine(window.Get_Path(), "NEW_SUB.ius");
            untitled = Path.Combine(window.Get_Path(), "untitled.ius");
            File.Delete(newSub);
            File.Delete(untitled);
        }

        public override void Dispose()
        {
            // The base disposes the window and removes the test's temporary image folder.
            base.Dispose();
            File.Delete(newSub);
            File.Delete(untitled);
        }

        private void AddImage(string path)
        {
            Menu(window, "addImageToolStripMenuItem", PickFile(path));
        }

        private void Close(string button, params (string, Action<Form>)[] then)
        {
            // The CloseT button press goes first, so later steps answer the dialogs that pressing
            // it opens, in order.
            var steps = new (string, Action<Form>)[then.Length + 1];
            steps[0] = Press("CloseT", button);
            then.CopyTo(steps, 1);
            Menu(window, "closeToolStripMenuItem", steps);
        }

        private int Listed => Find<ListView>(window, "listView1").Items.Count;

        [Fact]
        public void YesAfterNewSavesTheListedImagesAndResetsTheWindow()
        {
            string a = Image("a.img", 100), b = Image("b.img", 200), saved = Path.Combine(dir, "saved.ius");
            Menu(window, "newToolStripMenuItem");
            AddImage(a);
            AddImage(b);
            // Each Add image during a New session rewrites NEW_SUB.ius, so it holds both paths in
            // the order added.
            Assert.Equal(new[] { a, b }, File.ReadAllLines(newSub));
            Assert.Equal("IUW 2.0 - NEW_SUB", window.Text);
            Assert.Equal(2, window.countForall);
            Assert.Equal(300, window.sizeForall);
            // These fields are made nonzero so the reset checks below prove that Close cleared
            // them.
            window.CommandForall = window.singleofclose = window.singleofshow = 1;
            window.hardware = window.software = "x";

            Close("button1", PickFile(saved));

            Assert.Equal(new[] { a, b }, File.ReadAllLines(saved));
            Assert.False(File.Exists(newSub));
            Assert.Equal("IUW 2.0", window.Text);
            Assert.Equal(("", "", 0L, 0, 0), (window.nameNow, window.openPath, window.sizeForall, window.countForall, window.CommandForall));
            Assert.Equal(("", "", 0, 0), (window.hardware, window.software, window.singleofclose, window.singleofshow));
        }

        [Fact]
        public void YesWithNothingBegunSavesThroughDirSave()
        {
            string a = Image("a.img", 10), saved = Path.Combine(dir, "saved.ius");
            // No New or Open, so single stays 0.
            AddImage(a);

            Close("button1", PickFile(saved));

            Assert.Equal(new[] { a }, File.ReadAllLines(saved));
            Assert.Equal("IUW 2.0", window.Text);
        }

        [Fact]
        public void YesAfterOpenSavesTheOpenedImages()
        {
            string a = Image("a.img", 10), b = Image("b.img", 20), ius = Path.Combine(dir, "two.ius"), saved = Path.Combine(dir, "saved.ius");
            File.WriteAllLines(ius, new[] { a, b });
            Menu(window, "openToolStripMenuItem", PickFile(ius));
            // Two images of 10 and 20 bytes give countForall 2 and sizeForall 30.
            Assert.Equal(("IUW 2.0 - two.ius", ius, ius, 2, 2, 30L), (window.Text, window.openPath, window.IUS_PATH, window.single, window.countForall, window.sizeForall));

            Close("button1", PickFile(saved));

            Assert.Equal(new[] { a, b }, File.ReadAllLines(saved));
            Assert.Equal(("IUW 2.0", ""), (window.Text, window.openPath));
        }

        [Fact]
        public void NoKeepsNewSubAsUntitledAndClears()
        {
            string a = Image("a.img", 10);
            // Filled in beforehand so the test proves No replaces untitled.ius with NEW_SUB.ius's
            // lines.
            File.WriteAllText(untitled, "older");
            Menu(window, "newToolStripMenuItem");
            AddImage(a);
            // Set to 2 so the check that it becomes -1 means something.
            window.disk_num = 2;

            Close("button2");

            Assert.Equal(new[] { a }, File.ReadAllLines(untitled));
            Assert.False(File.Exists(newSub));
            Assert.Equal(0, Listed);
            Assert.Equal(("IUW 2.0", -1, null, -1), (window.Text, window.single, window.IUS_PATH, window.disk_num));
        }

        [Fact]
        public void CancelLeavesAllAsItWas()
        {
            string a = Image("a.img", 10);
            Menu(window, "newToolStripMenuItem");
            AddImage(a);

            Close("button3");

            // Cancel leaves the working file, the list and single as they were.
            Assert.Equal(new[] { a }, File.ReadAllLines(newSub));
            Assert.Equal(1, Listed);
            Assert.Equal(("IUW 2.0 - NEW_SUB", 1, 1), (window.Text, window.single, window.countForall));
        }

        [Fact]
        public void YesAfterNoSavesNothingButResets()
        {
            string a = Image("a.img", 10), saved = Path.Combine(dir, "saved.ius");
            Menu(window, "newToolStripMenuItem");
            AddImage(a);
            Close("button2");
            // After No, single is -1, so this add doesn't rewrite NEW_SUB.ius. The later Yes then
            // writes no file and only resets the counters.
            AddImage(a);

            Close("button1", PickFile(saved));

            Assert.False(File.Exists(saved));
            Assert.Equal(("IUW 2.0", 0, 0L), (window.Text, window.countForall, window.sizeForall));
        }
    }
}
