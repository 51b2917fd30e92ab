/*
 * A wizard page where the user picks an .xdb backup file through a file dialog. The read-only text
 * box holds the choice, and its contents decide whether the user can proceed: only while the text
 * is non-empty. Moving on with Next raises PathSelected with that text.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class XdbArchivePathSelectionStep : InteriorStepBase
    {
        /// <summary>
        /// Raised only from OnNext; the null check covers a page that has no subscriber.
        /// </summary>
        private PathEventHandler pathSelected;
        private System.Windows.Forms.TextBox pathTextBox;
        private System.Windows.Forms.Label pathLabel;
        private System.Windows.Forms.Button browseButton;
        private System.ComponentModel.IContainer components;

        public event PathEventHandler PathSelected
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.pathSelected += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.pathSelected -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public XdbArchivePathSelectionStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets a baseline wizard state, then JudgeUserCanProceed at once overrides the second flag
        /// from the current path.
        /// </summary>
        protected override void OnActivate()
        {
            this.SetWizardState(true, false, true, false);
            this.JudgeUserCanProceed();
        }

        protected override void OnNext()
        {
            if( this.pathSelected != null )
            {
                // The text comes from the read-only box, so in the shown code it is either empty
                // or a file name returned by the dialog.
                this.pathSelected( this, new PathEventArgs( this.pathTextBox.Text ));
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.pathLabel = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // pathTextBox
            this.pathTextBox.Location = new System.Drawing.Point(128, 88);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.ReadOnly = true;
            this.pathTextBox.Size = new System.Drawing.Size(288, 22);
            this.pathTextBox.TabIndex = 3;
            this.pathTextBox.TabStop = false;
            this.pathTextBox.Text = "";
            this.pathTextBox.TextChanged += new System.EventHandler(this.pathTextBox_TextChanged);

            // pathLabel
            this.pathLabel.Location = new System.Drawing.Point(24, 88);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.TabIndex = 4;
            this.pathLabel.Text = "Path:";

            // browseButton
            this.browseButton.Location = new System.Drawing.Point(424, 88);
            this.browseButton.Name = "browseButton";
            this.browseButton.TabIndex = 5;
            this.browseButton.Text = "&Browse...";
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);

            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.pathLabel);
            this.Controls.Add(this.pathTextBox);
            
            // XdbArchivePathSelectionStep
            this.Name = "XdbArchivePathSelectionStep";
            this.Subtitle = "Please specify the path to your XDB backup file.";
            this.Title = "Select XDB Backup File";

            this.Controls.SetChildIndex(this.pathTextBox, 0);
            this.Controls.SetChildIndex(this.pathLabel, 0);
            this.Controls.SetChildIndex(this.browseButton, 0);
            this.ResumeLayout(false);
        }
        #endregion

        private void browseButton_Click(
            object sender, System.EventArgs e)
        {
            // The filter limits the list to *.xdb files; RestoreDirectory puts the current
            // directory back to its earlier value when the dialog closes.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "EasyEXPERT Database Backup File (*.xdb)|*.xdb";
            dialog.RestoreDirectory = true;

            // A cancel leaves the previous path in place; accepting updates the text box, whose
            // TextChanged re-evaluates whether the user can proceed.
            if( dialog.ShowDialog(this) == DialogResult.OK )
            {
                this.pathTextBox.Text = dialog.FileName;
            }
        }

        private void JudgeUserCanProceed()
        {
            string path = this.pathTextBox.Text;

            // Example: empty text has length 0, giving allow false; after a file is chosen, any
            // non-empty name gives allow true.
            bool allow = path.Length > 0;
            this.SetWizardState(true, allow, true, false);
        }

        /// <summary>
        /// In the shown code only the browse dialog changes the text, so this runs after a
        /// successful browse.
        /// </summary>
        private void pathTextBox_TextChanged(object sender, System.EventArgs e)
        {
            this.JudgeUserCanProceed();
        }
    }
}
