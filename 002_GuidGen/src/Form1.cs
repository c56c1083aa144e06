/*
 * Shows a fresh uppercase GUID in a read-only text box; both the form's Load event and the
 * button's Click call one generator method, so a value appears before any click.
 */
using System;
using System.Windows.Forms;

namespace GuidGen
{
    public class Form1 : Form
    {
        public Form1()
        {
            this.Text = "GUIDの生成";
            // Load fires only when the form is first shown, after the controls below exist.
            Load += Form1_Load;
            // Suspending layout defers layout passes until ResumeLayout.
            this.SuspendLayout();
            textBox1 = new TextBox();
            textBox1.Name = "textBox1";
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.Font = new System.Drawing.Font("ＭＳ ゴシック", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            textBox1.Location = new System.Drawing.Point(0, 0);
            textBox1.Size = new System.Drawing.Size(349, 22);
            textBox1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            textBox1.MaxLength = 100;
            // Read-only blocks editing but still allows selecting and copying the value.
            textBox1.ReadOnly = true;
            textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            textBox1.TabIndex = 0;
            button1 = new Button();
            button1.Name = "button1";
            button1.Text = "再生成";
            button1.Location = new System.Drawing.Point(274, 22);
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 1;
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            this.ClientSize = new System.Drawing.Size(350, 45);
            this.Controls.Add(textBox1);
            this.Controls.Add(button1);
            this.ResumeLayout();
        }
        private void GenAndInputGuid()
        {
            // Guid.ToString() with no format gives 32 lowercase hex digits in five
            // hyphen-separated groups (36 characters, under MaxLength); ToUpper turns a-f into
            // A-F.
            textBox1.Text = Guid.NewGuid().ToString().ToUpper();
        }
        TextBox textBox1;
        Button button1;

        private void button1_Click(object sender, EventArgs e)
        {
            GenAndInputGuid();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            GenAndInputGuid();
        }
    }
}
