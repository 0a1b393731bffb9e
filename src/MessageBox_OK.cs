/*
 * Shows a message with an icon and an OK button. The constructor fills the label and picks the
 * icon before display. OK, also the AcceptButton so Enter works, closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IUW
{
    /// <summary>
    /// Shows a message with an OK button that closes it. kind picks the icon: 3, for a refused
    /// action, is the warning icon; any other kind the information icon.
    /// </summary>
    public class MessageBox_OK : Form
    {
        private PictureBox pictureBox1;
        private Label label1;
        private Button button1;

        public MessageBox_OK(string message, int kind)
        {
            InitializeComponent();
            label1.Text = message;
            pictureBox1.Image = (kind == 3 ? SystemIcons.Warning : SystemIcons.Information).ToBitmap();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.button1 = new Button();
            this.SuspendLayout();

            this.pictureBox1.Location = new Point(20, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(32, 32);

            this.label1.AutoSize = true;
            this.label1.Location = new Point(66, 30);
            this.label1.Name = "label1";

            this.button1.Location = new Point(160, 70);
            this.button1.Name = "button1";
            this.button1.Size = new Size(78, 24);
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);

            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(398, 106);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBox_OK";
            this.Text = "IUW";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
