using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Agilent.B1500.StaDaemon
{
	public partial class DatabaseReplacementStep
	{
		private Label statusLabel;
		private CheckBox deleteOldDatabaseCheckBox;
		private Label deleteOldDatabaseLabel;

		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.statusLabel = new System.Windows.Forms.Label();
			this.deleteOldDatabaseCheckBox = new System.Windows.Forms.CheckBox();
			this.deleteOldDatabaseLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new System.Drawing.Point(40, 104);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(520, 64);
			this.statusLabel.TabIndex = 3;
			this.statusLabel.Text = "Replacing the database. Please wait...";
			// 
			// deleteOldDatabaseCheckBox
			// 
			this.deleteOldDatabaseCheckBox.Checked = true;
			this.deleteOldDatabaseCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.deleteOldDatabaseCheckBox.Location = new System.Drawing.Point(40, 256);
			this.deleteOldDatabaseCheckBox.Name = "deleteOldDatabaseCheckBox";
			this.deleteOldDatabaseCheckBox.Size = new System.Drawing.Size(512, 24);
			this.deleteOldDatabaseCheckBox.TabIndex = 4;
			this.deleteOldDatabaseCheckBox.Text = "Delete old EasyEXPERT database contents";
			this.deleteOldDatabaseCheckBox.Visible = false;
			// 
			// deleteOldDatabaseLabel
			// 
			this.deleteOldDatabaseLabel.Location = new System.Drawing.Point(40, 224);
			this.deleteOldDatabaseLabel.Name = "deleteOldDatabaseLabel";
			this.deleteOldDatabaseLabel.Size = new System.Drawing.Size(512, 32);
			this.deleteOldDatabaseLabel.TabIndex = 5;
			this.deleteOldDatabaseLabel.Text = "If you want to keep the old database contents, uncheck the checkbox below and clic" +
				"k [Next].";
			this.deleteOldDatabaseLabel.Visible = false;
			// 
			// DatabaseReplacementStep
			// 
			this.Controls.Add(this.deleteOldDatabaseLabel);
			this.Controls.Add(this.deleteOldDatabaseCheckBox);
			this.Controls.Add(this.statusLabel);
			this.Name = "DatabaseReplacementStep";
			this.Subtitle = "The EasyEXPERT Databse is replaced with the specified backup.";
			this.Title = "Replacing Database";
			this.Controls.SetChildIndex(this.statusLabel, 0);
			this.Controls.SetChildIndex(this.deleteOldDatabaseCheckBox, 0);
			this.Controls.SetChildIndex(this.deleteOldDatabaseLabel, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
