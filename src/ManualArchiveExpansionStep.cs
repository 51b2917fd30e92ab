/*
 * A wizard page that shows a read-only folder path and lets the user pick another folder or open
 * an instructions window. It does not act on these choices itself: it raises PathSet,
 * NeedInstructions and UserProceeded, and a listener answers through Path, Alert,
 * ShowInstructions, HideInstructions and AllowUserToProceed. Path access and button updates are
 * moved onto the UI thread when needed. While the instructions window is open, the change and view
 * buttons are disabled and wizard navigation is held back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for ManualArchiveExpansionStep.
	/// </summary>
	public class ManualArchiveExpansionStep : InteriorStepBase
	{
		public event PathEventHandler PathSet;

		public event EventHandler NeedInstructions;

		public event PathEventHandler UserProceeded;

		private TextBox pathTextBox;
		private Label pathLabel;
		private System.Windows.Forms.Button changeButton;
		private System.Windows.Forms.Label pathChangeLabel;
		private System.Windows.Forms.Label instructionLabel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button viewButton;
		
		private InstructionForm instructionForm;
		private bool allowUserToProceed;
		
		public ManualArchiveExpansionStep()
		{
			this.instructionForm = null;
			this.allowUserToProceed = false;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


		#region Wizard Step implementation

		/* Called when the step is activated.
		 * 
		 * Option:
		 *    - PREVIOUS:
		 *    - NEXT: allowUserToProceed
		 *    - FINISH:
		 * Read-only Edit:
		 *        pathTextBox
		*/
		protected override void OnActivate()
		{
			// Next follows allowUserToProceed, which a listener may have set while the page was
			// inactive. Raising PathSet with the current text lets a listener react to the shown
			// path each time the page appears.
			this.SetWizardState(true, this.allowUserToProceed, true, false);

			if (this.PathSet != null)
			{
                this.PathSet(this, new PathEventArgs(this.pathTextBox.Text));
			}
		}
		
		protected override void OnNext()
		{
			if (this.UserProceeded != null)
			{
                this.UserProceeded(this, new PathEventArgs(this.pathTextBox.Text));
			}
		}
		#endregion Wizard Step implementation


		#region Business interface
		public string Path
		{
			get
			{
				// Off the UI thread this reads through Invoke, which waits, so the caller gets the
				// text as it is now.
				return this.BeginGetPath();
			}
			
			set
			{
				// Off the UI thread the set is queued with BeginInvoke, so it returns before the
				// text changes.
				this.BeginSetPath(value);
			}
		}
		
		public void Alert(string suggestedPath, Exception e)
		{
			// The error dialog is modal and closes before the suggested path is applied.
			using (ErrorReportDialog dlg = new ErrorReportDialog(e))
			{
				dlg.ShowDialog(this);
			}
			
			this.BeginSetPath(suggestedPath);
		}

		public void ShowInstructions(string instructionFormat)
		{
			// Only one instructions window exists at a time. A second call while one is open does
			// nothing, so the text keeps the path it was built with.
			if (this.instructionForm == null)
			{
                string text = string.Format(instructionFormat, this.pathTextBox.Text);
                this.instructionForm = new InstructionForm(text);
				// The Closed handler clears the field and re-enables the buttons, whether the user
				// closes the window or HideInstructions does.
				this.instructionForm.Closed  += this.instructionForm_Closed;
				this.instructionForm.Show();
				
				this.BeginEnableButtons(false);
			}
		}

		public void HideInstructions()
		{
			if (this.instructionForm != null)
			{
				this.instructionForm.Close();
				this.instructionForm = null;
			}
		}

		public void AllowUserToProceed(bool allow)
		{
			this.allowUserToProceed = allow;
			// While instructions are open, the new value is only stored. EnableButtonsCore applies
			// it when the window closes.
			if (this.instructionForm == null)
			{
				this.SetWizardState(true, allow, true, false);
			}
		}

		#endregion Business interface


		#region Event handler

		private void instructionForm_Closed(object sender, EventArgs e)
		{
			this.instructionForm = null;
			this.BeginEnableButtons(true);
		}
		
		#endregion Event handler


		#region UI thread						
		// Delegates used for asynchronous invocation
		private delegate void EnableButtonsDelegate(bool enable);
		
		private void BeginEnableButtons(bool enable)
		{
			if (this.InvokeRequired)
			{
                this.BeginInvoke(new EnableButtonsDelegate(this.EnableButtonsCore), new object[] { enable });
			}
			else
			{
                this.EnableButtonsCore(enable);
			}
		}

		private void EnableButtonsCore(bool enable)
		{
            // Next is enabled only when the buttons are enabled and proceeding is allowed.
            bool userProceed = enable && this.allowUserToProceed;
			bool instructionShowing = (this.instructionForm != null);
			
			this.changeButton.Enabled = enable;
			this.viewButton.Enabled = enable;
			// Example: when the window is shown, enable is false and the form is set, so all four
			// states are false. When it closes, the form is null and enable is true, giving true,
			// allowUserToProceed, true, false.
			this.SetWizardState(!instructionShowing, userProceed, !instructionShowing, false);
		}
		
		private delegate string GetPathDelegate();
		
		private string BeginGetPath()
		{
			if (this.InvokeRequired)
			{
                return (string)this.Invoke(new GetPathDelegate(this.GetPathCore), null);
			}
			else
			{
                return this.GetPathCore();
			}
		}

		private string GetPathCore()
		{
			return this.pathTextBox.Text;
		}

        private delegate void SetPathDelegate(string path);
			
		private void BeginSetPath(string path)
		{
			if (this.InvokeRequired)
			{
                this.BeginInvoke(new SetPathDelegate(this.SetPathCore), new object[] { path });
			}
			else
			{
                this.SetPathCore(path);
			}
		}
		
		private void SetPathCore(string path)
		{
            this.pathTextBox.Text = path;
			// Setting the path reapplies the wizard state, including any pending change to
			// allowUserToProceed, unless instructions are showing; then it applies when the
			// form closes.
			if (this.instructionForm == null)
			{
				this.SetWizardState(true, this.allowUserToProceed, true, false);
			}
		}		
		#endregion UI thread

		
		#region Event handler
		
		private void changeButton_Click(object sender, EventArgs e)
		{
			// The chosen folder is not written to the text box here. It is only reported through
			// PathSet, and the box changes only if a listener sets Path.
			if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
                if (this.PathSet != null)
				{
                    this.PathSet(this, new PathEventArgs(this.folderBrowserDialog.SelectedPath));
				}
			}
		}
				
		private void viewButton_Click(object sender, EventArgs e)
		{
			if (this.NeedInstructions != null)
			{
                this.NeedInstructions(this, EventArgs.Empty);
            }
		}
		#endregion Event handler



		#region Manually coded

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null) 
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.pathLabel = new System.Windows.Forms.Label();
            this.changeButton = new System.Windows.Forms.Button();
            this.pathChangeLabel = new System.Windows.Forms.Label();
            this.instructionLabel = new System.Windows.Forms.Label();
            this.viewButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // pathTextBox
            // 
            this.pathTextBox.Location = new System.Drawing.Point(128, 112);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.ReadOnly = true;
            this.pathTextBox.Size = new System.Drawing.Size(336, 22);
            this.pathTextBox.TabIndex = 3;
            this.pathTextBox.TabStop = false;
            this.pathTextBox.Text = "";
            // 
            // pathLabel
            // 
            this.pathLabel.Location = new System.Drawing.Point(32, 112);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.Size = new System.Drawing.Size(80, 23);
            this.pathLabel.TabIndex = 4;
            this.pathLabel.Text = "Path:";
            // 
            // changeButton
            // 
            this.changeButton.Location = new System.Drawing.Point(472, 112);
            this.changeButton.Name = "changeButton";
            this.changeButton.TabIndex = 5;
            this.changeButton.Text = "&Change...";
            this.changeButton.Click += new System.EventHandler(this.changeButton_Click);
            // 
            // pathChangeLabel
            // 
            this.pathChangeLabel.Location = new System.Drawing.Point(32, 80);
            this.pathChangeLabel.Name = "pathChangeLabel";
            this.pathChangeLabel.Size = new System.Drawing.Size(512, 23);
            this.pathChangeLabel.TabIndex = 6;
            this.pathChangeLabel.Text = "You need expand the archive into the folder shown below.";
            // 
            // instructionLabel
            // 
            this.instructionLabel.Location = new System.Drawing.Point(32, 184);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Size = new System.Drawing.Size(512, 23);
            this.instructionLabel.TabIndex = 7;
            this.instructionLabel.Text = "Click the button below to view instructions. After you expanded the archive, clic" +
                "k [Next].";
            // 
            // viewButton
            // 
            this.viewButton.Location = new System.Drawing.Point(32, 208);
            this.viewButton.Name = "viewButton";
            this.viewButton.Size = new System.Drawing.Size(144, 23);
            this.viewButton.TabIndex = 8;
            this.viewButton.Text = "&View instructions...";
            this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
            // 
            // ManualArchiveExpansionStep
            // 
            this.Controls.Add(this.viewButton);
            this.Controls.Add(this.instructionLabel);
            this.Controls.Add(this.pathChangeLabel);
            this.Controls.Add(this.changeButton);
            this.Controls.Add(this.pathLabel);
            this.Controls.Add(this.pathTextBox);
            this.Name = "ManualArchiveExpansionStep";
            this.Subtitle = "Please follow the instructions below. ";
            this.Title = "Expanding Archive Manually";
            this.Controls.SetChildIndex(this.pathTextBox, 0);
            this.Controls.SetChildIndex(this.pathLabel, 0);
            this.Controls.SetChildIndex(this.changeButton, 0);
            this.Controls.SetChildIndex(this.pathChangeLabel, 0);
            this.Controls.SetChildIndex(this.instructionLabel, 0);
            this.Controls.SetChildIndex(this.viewButton, 0);
            this.ResumeLayout(false);

		}
		#endregion Designer generated code

		#endregion Manually coded
    }
}
