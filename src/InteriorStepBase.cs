/*
 * Title and Subtitle store nothing themselves but read and write the text of two labels in a
 * header panel docked at the top; InitializeComponent runs in the base constructor, so a subclass
 * constructor can set them right away.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Base of the wizard steps between the welcome and the completion steps: a header band at the
	/// top shows the title and the subtitle, and the controls of a subclass lie below it.
	/// </summary>
	public class InteriorStepBase : WizardStep
	{
		private System.Windows.Forms.Panel headerPanel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label subtitleLabel;
		private System.ComponentModel.Container components = null;

		public InteriorStepBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Browsable lets the designer show and set it in a subclass's property grid.
		/// </summary>
		[Browsable(true)]
		public string Title
		{
			get
			{
				return titleLabel.Text;
			}
			set
			{
				titleLabel.Text = value;
			}
		}

		[Browsable(true)]
		public string Subtitle
		{
			get
			{
				return subtitleLabel.Text;
			}
			set
			{
				subtitleLabel.Text = value;
			}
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
		/// The header takes 64 of the step's 294 pixels of height, leaving 230 below it for a
		/// subclass's controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.headerPanel = new System.Windows.Forms.Panel();
			this.titleLabel = new System.Windows.Forms.Label();
			this.subtitleLabel = new System.Windows.Forms.Label();
			this.headerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(20, 10);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(540, 18);
			this.titleLabel.TabIndex = 0;
			// 
			// subtitleLabel
			// 
			this.subtitleLabel.Location = new System.Drawing.Point(36, 30);
			this.subtitleLabel.Name = "subtitleLabel";
			this.subtitleLabel.Size = new System.Drawing.Size(524, 30);
			this.subtitleLabel.TabIndex = 1;
			// 
			// headerPanel
			// 
			this.headerPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.headerPanel.Controls.Add(this.titleLabel);
			this.headerPanel.Controls.Add(this.subtitleLabel);
			this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.headerPanel.Location = new System.Drawing.Point(0, 0);
			this.headerPanel.Name = "headerPanel";
			this.headerPanel.Size = new System.Drawing.Size(583, 64);
			this.headerPanel.TabIndex = 0;
			// 
			// InteriorStepBase
			// 
			this.Controls.Add(this.headerPanel);
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "InteriorStepBase";
			this.Size = new System.Drawing.Size(583, 294);
			this.headerPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
