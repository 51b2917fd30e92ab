/*
 * Puts the given text into a read-only, scrollable multiline box and closes on the Close button or
 * Esc; it hands back no result, since the button carries no DialogResult.
 */
using System;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Modeless window that shows the instructions for expanding an archive by hand, so the user
    /// can follow them while working in another program. Close ends it.
    /// </summary>
    public class InstructionForm : Form
    {
        private TextBox instructionTextBox;
        private Button closeButton;
        private System.ComponentModel.Container components = null;

        public InstructionForm(string text)
        {
            InitializeComponent();
            // The text box exists only once InitializeComponent has run.
            instructionTextBox.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Also reached by Esc, because closeButton is the form's CancelButton.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The text box has TabStop false, so tabbing skips it and keyboard focus rests on Close.
        /// </summary>
        private void InitializeComponent()
        {
            this.instructionTextBox = new System.Windows.Forms.TextBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // instructionTextBox
            // 
            this.instructionTextBox.Location = new System.Drawing.Point(12, 12);
            this.instructionTextBox.Multiline = true;
            this.instructionTextBox.Name = "instructionTextBox";
            this.instructionTextBox.ReadOnly = true;
            this.instructionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.instructionTextBox.Size = new System.Drawing.Size(400, 240);
            this.instructionTextBox.TabIndex = 1;
            this.instructionTextBox.TabStop = false;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(337, 264);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // InstructionForm
            // 
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(424, 299);
            this.Controls.Add(this.instructionTextBox);
            this.Controls.Add(this.closeButton);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstructionForm";
            this.Text = "Instructions";
            this.ResumeLayout(false);
        }
    }
}
