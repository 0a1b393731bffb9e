using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

// The tests share the program folder's files and one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IUW.Tests
{
    /// <summary>
    /// Each test has a shown window of its own and a folder for its image files.
    /// </summary>
    public abstract class WindowTests : IDisposable
    {
        protected readonly IUW window = new IUW();
        protected readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected WindowTests()
        {
            Directory.CreateDirectory(dir);
            window.Show();
        }

        public virtual void Dispose()
        {
            window.Dispose();
            Directory.Delete(dir, true);
        }

        protected string Image(string name, long size)
        {
            string path = Path.Combine(dir, name);
            using (FileStream f = File.Create(path))
                f.SetLength(size);
            return path;
        }
    }

    /// <summary>
    /// Clicks a menu item of the window and answers the modal dialogs it opens: each step waits, on
    /// a WinForms timer, for the topmost form of its name and acts on it.
    /// </summary>
    static class Dialogs
    {
        public static void Menu(IUW window, string item, params (string form, Action<Form> act)[] steps)
        {
            Exception error = null;
            int next = 0, ticks = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    if (++ticks > 150 && error == null)
                        error = new TimeoutException("no form for step " + next);
                    if (error != null)
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                            f.Close();
                        return;
                    }
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (next < steps.Length && top != null && (top.Name == steps[next].form || top.GetType().Name == steps[next].form))
                    {
                        // Run from the message loop, not the tick: a timer does not tick while its
                        // handler waits in a dialog that a step opens.
                        Action<Form> act = steps[next++].act;
                        top.BeginInvoke((Action)(() =>
                        {
                            try { act(top); }
                            catch (Exception x) { error = error ?? x; }
                        }));
                    }
                };
                timer.Start();
                ((MenuStrip)window.Controls["menuStrip1"]).Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).First(i => i.Name == item).PerformClick();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            Assert.Equal(steps.Length, next);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Puts the mouse cursor over c, as a click with the mouse would.
        /// </summary>
        public static void PointAt(Control c)
        {
            Cursor.Position = c.PointToScreen(new Point(c.Width / 2, c.Height / 2));
        }

        public static void Press(Form form, string button)
        {
            Button b = Find<Button>(form, button);
            PointAt(b);
            b.PerformClick();
        }

        public static (string, Action<Form>) Press(string form, string button)
        {
            return (form, f => Press(f, button));
        }

        /// <summary>
        /// Answers an open or save dialog with path: its second ComboBox is the file name box.
        /// </summary>
        public static (string, Action<Form>) PickFile(string path)
        {
            return ("DialogForm", f =>
            {
                f.Controls.OfType<ComboBox>().ElementAt(1).Text = path;
                f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            });
        }
    }
}
