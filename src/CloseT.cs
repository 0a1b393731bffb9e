/*
 * Asks whether to save changes before closing, and acts on the state of the owning IUW window
 * according to the answer. Yes opens a save dialog and, once a file is picked, resets the window's
 * title and counters and calls one of four save methods chosen by myIUW.single. No discards the
 * work: it moves the NEW_SUB.ius scratch file over untitled.ius in the program folder, clears the
 * window's items and resets its state. Cancel only closes the prompt.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IUW
{
    public class CloseT : Form
    {
        private IUW myIUW;
        private System.ComponentModel.IContainer components;
        private Button button3;
        private Button button2;
        private Button button1;
        private Label label1;

        /// <summary>
        /// Keeps the window whose state the buttons reset; the Yes and No handlers dereference it,
        /// so it must not be null.
        /// </summary>
        public CloseT(IUW f)
        {
            myIUW = f;
            InitializeComponent();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
            SaveFileDialog f = new SaveFileDialog();
            f.Filter = "(*.ius)|*.ius";
            f.AddExtension = true;
            f.DefaultExt = ".ius";
            f.FilterIndex = 1;
            f.RestoreDirectory = true;
            f.Title = "保存";
            // The reset and the save run only on OK, so cancelling the save dialog leaves the IUW
            // state untouched.
            if(f.ShowDialog() == DialogResult.OK)
            {
                myIUW.Text = "IUW 2.0";
                myIUW.openPath = string.Empty;
                myIUW.singleofclose = 0;
                myIUW.singleofshow = 0;
                myIUW.nameNow = "";
                myIUW.sizeForall = 0;
                myIUW.countForall = 0;
                myIUW.CommandForall = 0;
                myIUW.hardware = "";
                myIUW.software = "";
                // Picks the save routine; a single value outside 0 to 3 still resets the state but
                // saves nothing.
                switch (myIUW.single)
                {
                    case 0:
                        myIUW.DirSave(f.FileName);
                        break;
                    case 1:
                        // Mode 1 removes the NEW_SUB.ius scratch file before saveOne writes the
                        // chosen file.
                        FileInfo fi1 = new FileInfo(myIUW.Get_Path() + "\\NEW_SUB.ius");
                        if (fi1.Exists)
                            File.Delete(myIUW.Get_Path() + "\\NEW_SUB.ius");
                        myIUW.saveOne(f.FileName);
                        break;
                    case 2:
                        myIUW.saveTwo(f.FileName);
                        break;
                    case 3:
                        myIUW.saveThree(f.FileName);
                        break;
                }
                Close();
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // untitled.ius is deleted first because File.Move throws when the destination already
            // exists.
            FileInfo file1 = new FileInfo(myIUW.Get_Path() + "\\untitled.ius");
            if (file1.Exists)
                File.Delete(myIUW.Get_Path() + "\\untitled.ius");
            FileInfo file2 = new FileInfo(myIUW.Get_Path() + "\\NEW_SUB.ius");
            if (file2.Exists)
                File.Move(myIUW.Get_Path() + "\\NEW_SUB.ius", myIUW.Get_Path() + "\\untitled.ius");

            myIUW.nameNow = "";
            myIUW.openPath = string.Empty;
            myIUW.sizeForall = 0;
            myIUW.countForall = 0;
            myIUW.CommandForall = 0;
            myIUW.hardware = "";
            myIUW.software = "";
            myIUW.Text = "IUW 2.0";
            myIUW.Clear_Item();
            myIUW.IUS_PATH = null;
            // With single at -1, a later Yes matches no case of the save switch.
            myIUW.single = -1;
            myIUW.disk_num = -1;
            myIUW.singleofclose = 0;
            Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button3 = new Button();
            this.button2 = new Button();
            this.button1 = new Button();
            this.label1 = new Label();
            this.SuspendLayout();

            this.button3.Location = new Point(265, 74);
            this.button3.Name = "button3";
            this.button3.Size = new Size(78, 24);
            this.button3.TabIndex = 9;
            this.button3.Text = "&Cancel";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);

            this.button2.Location = new Point(173, 74);
            this.button2.Name = "button2";
            this.button2.Size = new Size(78, 24);
            this.button2.TabIndex = 8;
            this.button2.Text = "&No";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);

            this.button1.Location = new Point(81, 74);
            this.button1.Name = "button1";
            this.button1.Size = new Size(78, 24);
            this.button1.TabIndex = 7;
            this.button1.Text = "&Yes";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);

            this.label1.AutoSize = true;
            this.label1.Location = new Point(78, 36);
            this.label1.Name = "label1";
            this.label1.Size = new Size(281, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "File has been chagned, save it before closing?";

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(425, 113);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "CloseT";
            this.Text = "Close - IUW";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
