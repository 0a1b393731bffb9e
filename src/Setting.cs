/*
 * Dialog that chooses where the server takes its images from and writes that choice into a Server
 * object. With the first option, Apply only sets signofburn to 0. With the second, the user picks
 * a template from the templets folder, and the native Template.dll loads it and reports one entry
 * per image. Each entry becomes a row of checkbox, read-only path box and browse button, and Apply
 * copies each checked row's path, name, packed flags, offsets and file length into the Server
 * arrays. Every use of the native library runs TemplateLoad, then TemplateGetInfo by index, then
 * TemplateRelease.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IUW
{
    public class Setting : Form
    {
        /// <summary>
        /// Receives one template entry by value from TemplateGetInfo; the sequential layout must
        /// match the native side field for field. Name is a fixed 1024-element buffer padded with
        /// NUL, so callers keep only the text before the first '\0'.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ImageDesc
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public char[] Name;
            public int Mask;
            public int MaxSize;
            public ulong Offset;
            public int Device;
            public int Type;
            public int Essential;
        };

        #region Template.dll
        private const string Template = "Template.dll";
        /// <summary>
        /// Returns the number of entries in the template at Path; this form treats 0 or less as
        /// unusable.
        /// </summary>
        [DllImport(Template, EntryPoint = "TemplateLoad")]
        static extern int TemplateLoad(string Path);

        /// <summary>
        /// Fills Img with entry Number, counted from 0, of the loaded template.
        /// </summary>
        [DllImport(Template, EntryPoint = "TemplateGetInfo")]
        static extern int TemplateGetInfo(ref ImageDesc Img, int Number);

        [DllImport(Template, EntryPoint = "TemplateRelease")]
        static extern void TemplateRelease();
        #endregion

        private string[] imagePath = new string[20];
        private IUW myIUW;
        private Server SystemServer;
        /// <summary>
        /// Entry count from the last template load in comboBox1_SelectedIndexChanged; Apply walks
        /// this many rows.
        /// </summary>
        private int count;
        /// <summary>
        /// Full path of the selected .ixl template, handed to Server.setPath on Apply.
        /// </summary>
        private string typePath;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox2;
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private GroupBox groupBox1;
        private ComboBox comboBox1;
        private Label label3;
        private Button button15;
        private Button button14;
        private GroupBox groupBox3;
        /// <summary>
        /// Row controls indexed by entry number; the 20 slots match the 0 to 19 range that GetNum
        /// maps.
        /// </summary>
        private CheckBox[] CBS = new CheckBox[20];
        private TextBox[] TBS = new TextBox[20];
        private Button[] BTS = new Button[20];

        public Setting(IUW f, Server S)
        {
            myIUW = f;
            SystemServer = S;

            InitializeComponent();
            // InitializeComponent leaves radioButton1 checked and groupBox1 disabled; checking
            // radioButton2 here fires radioButton1_CheckedChanged, which enables the template
            // group.
            if (S.signofburn == 0)
            {
                radioButton1.Checked = true;
            }
            else
            {
                radioButton2.Checked = true;
            }

            // Each file in templets appears as "android:" plus its name with ".ixl" removed, so
            // abc.ixl shows as android:abc; the selection handler splits on ':' to rebuild the
            // path.
            string[] files = Directory.GetFiles(myIUW.Get_Path() + "\\templets");
       
            foreach (string i in files)
            {
                string j = Path.GetFileName(i);
                j = "android:" + j;
                j = j.Replace(".ixl", "");
                comboBox1.Items.Add(j);
            }
        }

        private void button15_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it was opened with ShowDialog, and the
            // Server is left unchanged.
            DialogResult = DialogResult.Cancel;
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // The template group is usable only while the second option is chosen.
            if (radioButton1.Checked)
            {
                groupBox1.Enabled = false;
            }
            else
            {
                groupBox1.Enabled = true;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Disposing a child removes it from the collection, so the loop runs backwards to keep
            // the indices valid.
            for (int i = groupBox3.Controls.Count - 1; i >= 0; i--)
                groupBox3.Controls[i].Dispose();
            groupBox3.Controls.Clear();
            // Takes the part after the ':' that the constructor added.
            string[] file_info = comboBox1.Text.Split(':');
            typePath = myIUW.Get_Path() + "\\templets\\" + file_info[1] + ".ixl";
            count = TemplateLoad(typePath);
            if (count > 0)
            {
                ImageDesc t = new ImageDesc();
                for (int i = 0; i < count; i++)
                {
                    TemplateGetInfo(ref t, i);
                    string res = new String(t.Name);
                    string[] name = res.Split('\0');
                    CheckBox CB = new CheckBox();
                    CB.Name = "checkBox" + i.ToString();
                    CB.Text = name[0];
                    // An entry named "0" gets a checkbox that cannot be ticked, so its path box
                    // and button stay disabled.
                    if (name[0] == "0")
                    {
                        CB.Enabled = false;
                    }
                    else
                    {
                        CB.Enabled = true;
                    }
                    // Rows are 22 pixels apart; entry 2, for example, sits at y 58 for the
                    // checkbox and y 59 for the box and button.
                    CB.Location = new Point(12, 14 + 22 * i);
                    CB.CheckedChanged += new EventHandler(C_ChangeCheck);
                    CBS[i] = CB;
                    this.groupBox3.Controls.Add(CB);

                    TextBox TB = new TextBox();
                    TB.Name = "textBox" + i.ToString();
                    TB.Width = 246;
                    TB.Height = 21;
                    TB.Location = new Point(141, 15 + 22 * i);
                    TB.ReadOnly = true;
                    TB.BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Control);
                    TB.Enabled = false;
                    TBS[i] = TB;
                    this.groupBox3.Controls.Add(TB);

                    Button B = new Button();
                    B.Name = "button" + i.ToString();
                    B.Text = "...";
                    B.Width = 31;
                    B.Height = 20;
                    B.Location = new Point(393, 15 + 22 * i);
                    B.Click += new EventHandler(b_Click);
                    B.Enabled = false;
                    BTS[i] = B;
                    this.groupBox3.Controls.Add(B);
                }
            }
            else
            {
                // A count of 0 or less leaves the group empty and shows a warning.
                MessageBox_OK messageBox_OK = new MessageBox_OK("The templet is unusable!", 3);
                messageBox_OK.ShowDialog();
            }
            // Release runs on both branches, after every entry has been read.
            TemplateRelease();
        }

        private void b_Click(object sender, EventArgs e)
        {
            // The clicked button's name suffix gives the row. For example, "button3" split on 'n'
            // ends in "3".
            Control C = (Control)sender;
            string name = C.Name;
            string[] temp = name.Split('n');
            int num = GetNum(temp[temp.Length - 1]);
            OpenFileDialog O = new OpenFileDialog();
            if (O.ShowDialog() == DialogResult.OK)
            {
                string filename = O.FileName;
                TBS[num].Text = filename;
            }
        }

        private void C_ChangeCheck(object sender, EventArgs e)
        {
            // The row comes from the suffix after the 'x' in the name, so checkBox3 gives row 3.
            Control C = (Control)sender;
            string name = C.Name;
            string[] temp = name.Split('x');
            int num = GetNum(temp[temp.Length - 1]);
            // Ticking a row makes its path box look editable and enables its browse button; the
            // box stays read-only, so paths come only from b_Click.
            if (CBS[num].Checked)
            {
                TBS[num].Enabled = true;
                TBS[num].BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Window);
                BTS[num].Enabled = true;
            }
            else
            {
                TBS[num].Enabled = false;
                TBS[num].BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Control);
                BTS[num].Enabled = false;
            }
        }

        /// <summary>
        /// Walks down from C through the child under the mouse pointer at each level and returns
        /// the deepest control found there.
        /// </summary>
        private Control GetControl(Control C)
        {
            Control temp = C.GetChildAtPoint(C.PointToClient(System.Windows.Forms.Cursor.Position));
            if (temp == null)
                return C;
            else
                return GetControl(temp);
        }

        /// <summary>
        /// Maps "0" through "19" to a row index. Any other text gives -1.
        /// </summary>
        private int GetNum(string name)
        {
            switch (name)
            {
                case "0": return 0;
                case "1": return 1;
                case "2": return 2;
                case "3": return 3;
                case "4": return 4;
                case "5": return 5;
                case "6": return 6;
                case "7": return 7;
                case "8": return 8;
                case "9": return 9;
                case "10": return 10;
                case "11": return 11;
                case "12": return 12;
                case "13": return 13;
                case "14": return 14;
                case "15": return 15;
                case "16": return 16;
                case "17": return 17;
                case "18": return 18;
                case "19": return 19;
                default: return -1;
            }

        }

        private void button14_Click(object sender, EventArgs e)
        {
           
            // The first option needs no template, so Apply just clears signofburn and closes.
            if (radioButton1.Checked)
            {
                SystemServer.signofburn = 0;
            }
            else
            {
                if (comboBox1.Text == null || comboBox1.Text.Length <= 0)
                {
                    MessageBox_OK M = new MessageBox_OK("Select the target device type before applying!", 3);
                    M.ShowDialog();
                    return;
                }
                // Each checked row must have a path: check_dir turns false if any checked row is
                // blank, and choose counts the checked rows.
                bool check_dir = true;
                int choose = 0;
                for (int i = 0; i < count; i++)
                {
                    if (CBS[i].Checked == true)
                    {
                        choose++;
                        if (TBS[i].Text == null || TBS[i].Text.Length == 0)
                        {
                            check_dir = false;
                        }
                    }
                }
                if (choose == 0)
                {
                    MessageBox_OK M = new MessageBox_OK("No image has been selected!", 3);
                    M.ShowDialog();
                    return;
                }
                if (check_dir == true)
                {
                    SystemServer.signofburn = 1;
                    SystemServer.setPath = typePath;
                    // The template is loaded again because comboBox1_SelectedIndexChanged released
                    // it; the loop below reads the entries through this load.
                    SystemServer.setCount = TemplateLoad(typePath);
                    SystemServer.setTotallength = 0;
                    ImageDesc t = new ImageDesc();
                    for (int i = 0; i < count; i++)
                    {
                        TemplateGetInfo(ref t, i);
                        string res = new String(t.Name);
                        string[] name = res.Split('\0');
                        if (CBS[i].Checked == true)
                        {
                            SystemServer.setImage[i] = TBS[i].Text;
                            SystemServer.setname[i] = name[0];
                            // Packs Type into bit 24 and up, and the two low bits of Mask into
                            // bits 30 and 31; Type 3 with Mask 1 gives 0x03000000 | 0x40000000 =
                            // 0x43000000.
                            SystemServer.setsec[i] = (uint)(t.Type << 24) | (uint)(t.Mask << 30 & 0xff000000);
                            // For types below 10, setin0 gets the low 32 bits of Offset, and
                            // setin1 gets Offset bits 32 to 47 in its low half.
                            if (t.Type < 10)
                            {
                                switch (t.Type)
                                {
                                    case 2:
                                        // Device goes in the high half; for example, Offset
                                        // 0x100002000 with Device 5 gives setin1 0x00050001 and
                                        // setin0 0x00002000.
                                        SystemServer.setin1[i] = (uint)(t.Offset >> 32 & 0xffff) | (uint)(t.Device << 16);
                                        break;
                                    case 3:
                                    case 4:
                                    case 5: 
                                        // Types 3 to 5 take the high 16 bits of MaxSize as the
                                        // high half; other types below 10 leave setin1 as it was.
                                        SystemServer.setin1[i] = (uint)(t.Offset >> 32 & 0xffff) | (uint)(t.MaxSize & 0xffff0000);
                                        break;
                                }

                                SystemServer.setin0[i] = (uint)(t.Offset & 0xffffffff);
                            }
                            else
                            {
                                SystemServer.setin0[i] = SystemServer.setin1[i] = 0;
                            }

                            FileInfo fi = new FileInfo(TBS[i].Text);
                            // The size is read from disk at Apply time. A missing file throws.
                            SystemServer.setlen[i] = Convert.ToUInt64(fi.Length);
                            // setTotallength sums the lengths of all checked images; it was set to
                            // zero before the loop.
                            SystemServer.setTotallength += fi.Length;

                        }
                        else
                        {
                            // An empty path marks an unchecked row, and its other Server entries
                            // are not written.
                            SystemServer.setImage[i] = String.Empty;
                        }
                    }
                    TemplateRelease();
                }
                else
                {
                    // signofburn has not been changed yet, and the form stays open so the user can
                    // fill in the missing paths.
                    MessageBox_OK M = new MessageBox_OK("Some images have no directory!", 3);
                    M.ShowDialog();
                    return;
                }

            }
            // Only a successful Apply reaches this point; each validation failure returns first
            // and leaves the form open.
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
            this.groupBox2 = new GroupBox();
            this.radioButton2 = new RadioButton();
            this.radioButton1 = new RadioButton();
            this.groupBox1 = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.comboBox1 = new ComboBox();
            this.label3 = new Label();
            this.button15 = new Button();
            this.button14 = new Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            this.groupBox2.Controls.Add(this.radioButton2);
            this.groupBox2.Controls.Add(this.radioButton1);
            this.groupBox2.Location = new Point(21, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(450, 85);
            this.groupBox2.TabIndex = 51;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Choose server type";

            this.radioButton2.AutoSize = true;
            this.radioButton2.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioButton2.Location = new Point(17, 50);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new Size(317, 16);
            this.radioButton2.TabIndex = 5;
            this.radioButton2.Text = "Provide images from the following list separately";
            this.radioButton2.UseVisualStyleBackColor = true;

            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioButton1.Location = new Point(17, 28);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new Size(215, 16);
            this.radioButton1.TabIndex = 4;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Provide images from current  IUS";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new EventHandler(this.radioButton1_CheckedChanged);

            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new Point(21, 105);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(450, 407);
            this.groupBox1.TabIndex = 50;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Choose device type";

            this.groupBox3.Location = new Point(1, 63);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(447, 345);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;

            this.comboBox1.BackColor = SystemColors.Window;
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(12, 37);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(334, 20);
            this.comboBox1.TabIndex = 9;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);

            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(9, 17);
            this.label3.Name = "label3";
            this.label3.Size = new Size(161, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "Select target device type:";

            this.button15.Location = new Point(358, 529);
            this.button15.Name = "button15";
            this.button15.Size = new Size(96, 22);
            this.button15.TabIndex = 49;
            this.button15.Text = "Cancel";
            this.button15.UseVisualStyleBackColor = true;
            this.button15.Click += new EventHandler(this.button15_Click);

            this.button14.Location = new Point(238, 529);
            this.button14.Name = "button14";
            this.button14.Size = new Size(99, 22);
            this.button14.TabIndex = 48;
            this.button14.Text = "Apply";
            this.button14.UseVisualStyleBackColor = true;
            this.button14.Click += new EventHandler(this.button14_Click);

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(495, 566);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button15);
            this.Controls.Add(this.button14);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(503, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(503, 600);
            this.Name = "Setting";
            this.Text = "Server Settings - IUW";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
