/*
 * Drives Server > Settings... and checks what Apply (button14) leaves in the window's Server.
 * radioButton1 selects the current IUS. radioButton2 enables groupBox1, where comboBox1 picks a
 * template, e.g. "android:tablet" for templets\tablet.ixl, and each row N has checkBoxN, textBoxN
 * and buttonN ("..."). Each refusal appears as a MessageBox_OK that leaves the dialog open.
 * Temporary templates are written into the shared templets folder and removed in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static IUW.Tests.Dialogs;

namespace IUW.Tests
{
    /// <summary>
    /// Server > Settings..., with the window's Server and the shipped templets\tablet.ixl.
    /// </summary>
    public class SettingTests : WindowTests
    {
        private void Settings(params (string, Action<Form>)[] steps)
        {
            Menu(window, "settingsToolStripMenuItem", steps);
        }

        /// <summary>
        /// Checks a row and clicks its "..." as the keyboard does, with the mouse cursor left over
        /// Apply.
        /// </summary>
        private static void Check(Form f, int row, bool browse = false)
        {
            PointAt(f.Controls["button14"]);
            Find<CheckBox>(f, "checkBox" + row).Checked = true;
            if (browse)
                Find<Button>(f, "button" + row).PerformClick();
        }

        private static (string, Action<Form>) Refusal(string message)
        {
            // Checks the exact message text and presses OK, which hands control back to the
            // Setting dialog for the next step.
            return ("MessageBox_OK", f =>
            {
                Assert.Equal(message, Find<Label>(f, "label1").Text);
                Press(f, "button1");
            });
        }

        [Fact]
        public void CurrentIusApplySetsSignofburnZero()
        {
            // Starting from 1 shows that Apply with the current IUS writes 0. The dialog opens
            // with radioButton2 checked because of it.
            window.server.signofburn = 1;
            Settings(("Setting", f =>
            {
                Assert.True(Find<RadioButton>(f, "radioButton2").Checked);
                Find<RadioButton>(f, "radioButton1").Checked = true;
                Assert.False(Find<GroupBox>(f, "groupBox1").Enabled);
                Press(f, "button14");
            }));

            Assert.Equal(0, window.server.signofburn);
        }

        [Fact]
        public void DeviceTemplateApplyFillsTheServerFromTheCheckedRows()
        {
            // system is 5 GiB (5 × 2^30 bytes), beyond the uint range, so it checks that setlen
            // and setTotallength keep the full size.
            string boot = Image("boot.img", 100), kernel = Image("kernel.img", 200), system = Image("system.img", 5L << 30);

            // Applied twice, the second time from the reopened dialog.
            for (int pass = 0; pass < 2; pass++)
                Settings(("Setting", f =>
                {
                    // Pass 0 starts with signofburn 0 and radioButton2 unchecked. Pass 1 follows
                    // an Apply that set it to 1, so the dialog opens with it checked.
                    Assert.Equal(pass == 1, Find<RadioButton>(f, "radioButton2").Checked);
                    Find<RadioButton>(f, "radioButton2").Checked = true;
                    Assert.True(Find<GroupBox>(f, "groupBox1").Enabled);
                    Find<ComboBox>(f, "comboBox1").SelectedItem = "android:tablet";
                    // Row 2 of this template is shown disabled and stays unchecked, which leaves
                    // setImage[2] as "" and setname[2] null.
                    Assert.Equal("0", Find<CheckBox>(f, "checkBox2").Text);
                    Assert.False(Find<CheckBox>(f, "checkBox2").Enabled);
                    foreach (int row in new[] { 0, 1, 3 })
                    {
                        // Each "..." opens a file dialog, answered in row order by the PickFile
                        // steps for boot, kernel and system.
                        Check(f, row, true);
                        Assert.True(Find<TextBox>(f, "textBox" + row).Enabled && Find<Button>(f, "button" + row).Enabled);
                    }
                    Assert.Equal(kernel, Find<TextBox>(f, "textBox1").Text);
                    Press(f, "button14");
                }), PickFile(boot), PickFile(kernel), PickFile(system));

            Server s = window.server;
            // setCount is 4, the template's row count, though only three rows were checked.
            Assert.Equal((1, window.Get_Path() + "\\templets\\tablet.ixl", 4), (s.signofburn, s.setPath, s.setCount));
            Assert.Equal(new[] { boot, kernel, "", system }, s.setImage.Take(4));
            Assert.Equal(new[] { "boot", "kernel", null, "system" }, s.setname.Take(4));
            Assert.Equal(new uint[] { 0x42000000, 0x03000000, 0, 0x8A000000 }, s.setsec.Take(4));
            Assert.Equal(new uint[] { 0x10003, 0x800001, 0, 0 }, s.setin1.Take(4));
            Assert.Equal(new uint[] { 0x4000, 0x200000, 0, 0 }, s.setin0.Take(4));
            Assert.Equal(new ulong[] { 100, 200, 0, 5UL << 30 }, s.setlen.Take(4));
            // 100 + 200 + 5368709120 = 5368709420 bytes.
            Assert.Equal((5L << 30) + 300, s.setTotallength);
        }

        [Fact]
        public void RowsUpToTwentyTakeTheirFiles()
        {
            string many = Path.Combine(window.Get_Path(), "templets", "many.ixl"), image = Image("image.img", 10);
            // Twenty rows, as many as the Server arrays hold, each with 10 in the sixth field.
            File.WriteAllLines(many, Enumerable.Range(0, 20).Select(i => "image" + i + " 0 0 0 0 10 0"));
            try
            {
                Settings(("Setting", f =>
                {
                    Find<RadioButton>(f, "radioButton2").Checked = true;
                    Find<ComboBox>(f, "comboBox1").SelectedItem = "android:many";
                    // Row 19 is the last index of the 20-element arrays.
                    Check(f, 19, true);
                    // Row 14's "..." is a button14 too: Apply is the form's own.
                    ((Button)f.Controls["button14"]).PerformClick();
                }), PickFile(image));
            }
            finally
            {
                File.Delete(many);
            }

            Assert.Equal((image, 10UL), (window.server.setImage[19], window.server.setlen[19]));
        }

        [Fact]
        public void RefusalsKeepTheDialogOpenAndTheServerUnchanged()
        {
            // An empty template, used to get "The templet is unusable!" when it is selected.
            string empty = Path.Combine(window.Get_Path(), "templets", "empty.ixl");
            File.WriteAllText(empty, "");
            try
            {
                Settings(("Setting", f =>
                {
                    Find<RadioButton>(f, "radioButton2").Checked = true;
                    // Apply with no template gives the first refusal, with a template but no row
                    // checked the second, and with a checked row that has no file the third.
                    // Selecting the empty template gives the fourth without any Apply.
                    Press(f, "button14");
                    Find<ComboBox>(f, "comboBox1").SelectedItem = "android:tablet";
                    Press(f, "button14");
                    Check(f, 0);
                    Press(f, "button14");
                    Find<ComboBox>(f, "comboBox1").SelectedItem = "android:empty";
                    Assert.True(f.Visible);
                    // button15 closes the dialog without applying, which lets Menu return.
                    Press(f, "button15");
                }),
                    Refusal("Select the target device type before applying!"),
                    Refusal("No image has been selected!"),
                    Refusal("Some images have no directory!"),
                    Refusal("The templet is unusable!"));
            }
            finally
            {
                File.Delete(empty);
            }

            Server s = window.server;
            // No refusal wrote anything, so the Server still has its default values.
            Assert.Equal((0, null, 0, null), (s.signofburn, s.setPath, s.setCount, s.setImage[0]));
        }
    }
}
