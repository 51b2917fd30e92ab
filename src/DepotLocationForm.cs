/*
 * Modal dialog for choosing the database folder. The path box is read-only, so the path changes
 * only through Browse or the Path property. Load, OK and Cancel do nothing themselves: they raise
 * Loaded, Committed and Canceled, and the subscriber decides what happens and closes the dialog
 * through HideDialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Form for the EasyEXPERT database path setting.
	/// </summary>
	public class DepotLocationForm : System.Windows.Forms.Form, IDepotLocationSetupUI
	{
		private System.Windows.Forms.FolderBrowserDialog depotLocationFolderBrowserDialog;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.GroupBox moveToGroupBox;
		private System.Windows.Forms.Label depotPathLabel;
		private System.Windows.Forms.TextBox depotPathTextBox;
		private System.Windows.Forms.Button depotPathBrowseButton;
		/// <summary>
		/// The constructor sets this and the next two delegates to a no-op handler, so raising them
		/// never meets null.
		/// </summary>
		private EventHandler m_Loaded;
		private EventHandler m_Committed;
		private EventHandler m_Canceled;
        private System.ComponentModel.Container components = null;

		#region Constructor

		public DepotLocationForm()
		{
			InitializeComponent();

			m_Loaded = new EventHandler(Fallback);
			m_Committed = new EventHandler(Fallback);
			m_Canceled = new EventHandler(Fallback);
			depotPathTextBox.Text = string.Empty;
		}

		#endregion

		#region IDepotLocationSetupUI Members

		public event EventHandler Loaded
		{
			add {m_Loaded += value;}
			remove {m_Loaded -= value;}
		}

		public event EventHandler Committed
		{
			add {m_Committed += value;}
			remove {m_Committed -= value;}
		}

		public event EventHandler Canceled
		{
			add {m_Canceled += value;}
			remove {m_Canceled -= value;}
		}

		public string Path
		{
			get {return this.depotPathTextBox.Text;}
			// The setter trims its value; for example, " C:\Data " becomes "C:\Data", and null
			// becomes empty.
			set {this.depotPathTextBox.Text
				= (value == null)? string.Empty: value.Trim();}
		}

		/// <summary>
		/// Explicit interface member that forwards to Form.ShowDialog.
		/// </summary>
		DialogResult IDepotLocationSetupUI.ShowDialog()
		{
			return this.ShowDialog();
		}

		#endregion

		#region Dispose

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
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DepotLocationForm));
			this.depotLocationFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.moveToGroupBox = new System.Windows.Forms.GroupBox();
			this.depotPathTextBox = new System.Windows.Forms.TextBox();
			this.depotPathBrowseButton = new System.Windows.Forms.Button();
			this.depotPathLabel = new System.Windows.Forms.Label();
			this.moveToGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buttonOK.Location = new System.Drawing.Point(216, 120);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buttonCancel.Location = new System.Drawing.Point(296, 120);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// moveToGroupBox
			// 
			this.moveToGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.moveToGroupBox.Controls.Add(this.depotPathLabel);
			this.moveToGroupBox.Controls.Add(this.depotPathBrowseButton);
			this.moveToGroupBox.Controls.Add(this.depotPathTextBox);
			this.moveToGroupBox.Location = new System.Drawing.Point(16, 16);
			this.moveToGroupBox.Name = "moveToGroupBox";
			this.moveToGroupBox.Size = new System.Drawing.Size(352, 88);
			this.moveToGroupBox.TabIndex = 2;
			this.moveToGroupBox.TabStop = false;
			this.moveToGroupBox.Text = "Move To";
			// 
			// depotPathTextBox
			// 
			this.depotPathTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.depotPathTextBox.Location = new System.Drawing.Point(24, 48);
			this.depotPathTextBox.Name = "depotPathTextBox";
			this.depotPathTextBox.ReadOnly = true;
			this.depotPathTextBox.Size = new System.Drawing.Size(248, 22);
			this.depotPathTextBox.TabIndex = 0;
			this.depotPathTextBox.Text = "";
			// 
			// depotPathBrowseButton
			// 
			this.depotPathBrowseButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.depotPathBrowseButton.Location = new System.Drawing.Point(280, 48);
			this.depotPathBrowseButton.Name = "depotPathBrowseButton";
			this.depotPathBrowseButton.Size = new System.Drawing.Size(64, 23);
			this.depotPathBrowseButton.TabIndex = 1;
			this.depotPathBrowseButton.Text = "Browse...";
			this.depotPathBrowseButton.Click += new System.EventHandler(this.depotPathBrowseButton_Click);
			// 
			// depotPathLabel
			// 
			this.depotPathLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.depotPathLabel.Location = new System.Drawing.Point(24, 24);
			this.depotPathLabel.Name = "depotPathLabel";
			this.depotPathLabel.Size = new System.Drawing.Size(248, 16);
			this.depotPathLabel.TabIndex = 2;
			this.depotPathLabel.Text = "EasyEXPERT Database Path:";
			this.depotPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DepotLocationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(384, 165);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.moveToGroupBox,
																		  this.buttonCancel,
																		  this.buttonOK});
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(1024, 192);
			this.MinimumSize = new System.Drawing.Size(392, 192);
			this.Name = "DepotLocationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "EasyEXPERT Database";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.DepotLocationForm_Load);
			this.moveToGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Method

		public void HideDialog()
		{
			// Setting DialogResult on a modal form closes it, and ShowDialog then returns OK
			// whichever event led here.
			this.DialogResult = DialogResult.OK;
		}

		#endregion

		#region Event Handler

		private void DepotLocationForm_Load(object sender, System.EventArgs e)
		{
			m_Loaded(this, EventArgs.Empty);
		}

		private void depotPathBrowseButton_Click(object sender, System.EventArgs e)
		{
			// The folder browser opens at the current path, and the text is left unchanged if the
			// user does not press OK.
			this.depotLocationFolderBrowserDialog.SelectedPath = this.depotPathTextBox.Text;

			if(this.depotLocationFolderBrowserDialog.ShowDialog()
				== DialogResult.OK)
			{
				this.depotPathTextBox.Text
					= this.depotLocationFolderBrowserDialog.SelectedPath;
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The buttons set no DialogResult, so pressing OK closes the dialog only if a handler
			// calls HideDialog.
			m_Committed(this, EventArgs.Empty);
		}
	
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			m_Canceled(this, EventArgs.Empty);
		}

		#endregion

		#region Fallback

		private static void Fallback(object sender, EventArgs args)
		{
			// noop
		}

		#endregion
	}
}
