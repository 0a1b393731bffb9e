/*
 * Keeps a list of image files (name, byte size, full path) in a WinForms window and lets the menu
 * build, load and save that list as a file with one path a line. New clears the list and writes an
 * empty NEW_SUB.ius beside the program. Open replaces the list with the chosen file's lines. Add
 * image appends one file and, only while single is 1, rewrites NEW_SUB.ius. Every add goes through
 * AddImage, which refreshes countForall and sizeForall from the whole list. Close and Settings
 * hand this window to modal dialogs, Settings also its server, and those dialogs read and change
 * the public fields.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IUW
{
    /// <summary>
    /// The main window: lists the images of the current IUS. An .ius file holds one image's full
    /// path a line. single tells how the work began: 0 images added with nothing begun, 1 File >
    /// New (kept in the working file NEW_SUB.ius), 2 File > Open.
    /// </summary>
    public class IUW : Form
    {
        public string openPath = string.Empty;
        public string IUS_PATH;
        public string nameNow = "";
        /// <summary>
        /// Set only by AddImage as the sum of the Size column, so it always matches the whole list:
        /// a 100 and a 200 byte image give 300.
        /// </summary>
        public long sizeForall;
        public int countForall;
        public int CommandForall;
        public string hardware = "";
        public string software = "";
        public int single;
        public int singleofclose;
        public int singleofshow;
        public int disk_num;
        /// <summary>
        /// Made once with the window and passed to every Setting dialog, so applied settings last
        /// as long as the window does.
        /// </summary>
        public Server server = new Server();
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem addImageToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem serverToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ListView listView1;

        public IUW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The folder that holds IUW.exe, where the working files and templets\ live.
        /// </summary>
        public string Get_Path()
        {
            // GetDirectoryName gives no trailing separator, which is why callers join names with
            // "\\".
            return Path.GetDirectoryName(typeof(IUW).Assembly.Location);
        }

        public void Clear_Item()
        {
            listView1.Items.Clear();
        }

        /// <summary>
        /// Writes the listed images to file, one full path a line.
        /// </summary>
        public void DirSave(string file)
        {
            // Column 2 holds FileInfo.FullName from AddImage. An empty list writes an empty file,
            // and New relies on this to start NEW_SUB.ius blank.
            string[] lines = new string[listView1.Items.Count];
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = listView1.Items[i].SubItems[2].Text;
            }
            File.WriteAllLines(file, lines);
        }

        /// <summary>
        /// saveOne, saveTwo and saveThree all write exactly what DirSave writes.
        /// </summary>
        public void saveOne(string file)
        {
            DirSave(file);
        }

        public void saveTwo(string file)
        {
            DirSave(file);
        }

        public void saveThree(string file)
        {
            DirSave(file);
        }

        private void AddImage(string file)
        {
            FileInfo fi = new FileInfo(file);
            // FileInfo.Length throws FileNotFoundException for a missing file, so no row is added
            // for it.
            listView1.Items.Add(new ListViewItem(new string[] { fi.Name, fi.Length.ToString(), fi.FullName }));
            countForall = listView1.Items.Count;
            // The total is summed again from the Size texts after every add rather than increased
            // by the new file's size.
            sizeForall = 0;
            foreach (ListViewItem item in listView1.Items)
                sizeForall += long.Parse(item.SubItems[1].Text);
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clearing first means the following DirSave replaces any earlier NEW_SUB.ius with an
            // empty file.
            Clear_Item();
            single = 1;
            nameNow = "NEW_SUB";
            Text = "IUW 2.0 - " + nameNow;
            DirSave(Get_Path() + "\\NEW_SUB.ius");
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog f = new OpenFileDialog();
            f.Filter = "(*.ius)|*.ius";
            if (f.ShowDialog() == DialogResult.OK)
            {
                Clear_Item();
                // Each line is taken as one path, and the list keeps the file's order.
                foreach (string line in File.ReadAllLines(f.FileName))
                {
                    AddImage(line);
                }
                // Both fields get the full path. The title shows only the file name with
                // extension, e.g. "IUW 2.0 - two.ius", while New shows "NEW_SUB".
                openPath = IUS_PATH = f.FileName;
                nameNow = Path.GetFileName(f.FileName);
                single = 2;
                Text = "IUW 2.0 - " + nameNow;
            }
        }

        private void addImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog f = new OpenFileDialog();
            if (f.ShowDialog() == DialogResult.OK)
            {
                AddImage(f.FileName);
                // After an Open, added images live only in the list; only a New session keeps its
                // working file in step with the list.
                if (single == 1)
                    DirSave(Get_Path() + "\\NEW_SUB.ius");
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog blocks until it closes and gets this window, so it can read and reset the
            // fields above.
            new CloseT(this).ShowDialog();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new Setting(this, server).ShowDialog();
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.newToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.addImageToolStripMenuItem = new ToolStripMenuItem();
            this.closeToolStripMenuItem = new ToolStripMenuItem();
            this.serverToolStripMenuItem = new ToolStripMenuItem();
            this.settingsToolStripMenuItem = new ToolStripMenuItem();
            this.listView1 = new ListView();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();

            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.serverToolStripMenuItem });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(640, 24);

            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.newToolStripMenuItem, this.openToolStripMenuItem, this.addImageToolStripMenuItem, this.closeToolStripMenuItem });
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";

            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new EventHandler(this.newToolStripMenuItem_Click);

            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);

            this.addImageToolStripMenuItem.Name = "addImageToolStripMenuItem";
            this.addImageToolStripMenuItem.Text = "&Add image...";
            this.addImageToolStripMenuItem.Click += new EventHandler(this.addImageToolStripMenuItem_Click);

            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new EventHandler(this.closeToolStripMenuItem_Click);

            this.serverToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.settingsToolStripMenuItem });
            this.serverToolStripMenuItem.Name = "serverToolStripMenuItem";
            this.serverToolStripMenuItem.Text = "&Server";

            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Text = "&Settings...";
            this.settingsToolStripMenuItem.Click += new EventHandler(this.settingsToolStripMenuItem_Click);

            this.listView1.Columns.Add("File name", 160);
            this.listView1.Columns.Add("Size", 90);
            this.listView1.Columns.Add("Path", 370);
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.Name = "listView1";
            this.listView1.View = View.Details;

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(640, 400);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "IUW";
            this.Text = "IUW 2.0";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
