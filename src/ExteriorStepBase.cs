/*
 * Base page for wizard pages that have a left-docked watermark picture and title, description and
 * instruction labels. Its four properties read and write those controls directly, so derived pages
 * and the designer can set the texts and the image.
 */
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	public class ExteriorStepBase : WizardStep
	{
		private System.Windows.Forms.PictureBox watermark;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label instructionLabel;
		private System.ComponentModel.Container components = null;

		public ExteriorStepBase()
		{
			InitializeComponent();
		}

        [Browsable(true)]
		public string Title
		{
			get
			{
				// Each property is a live view of a label or the picture box, so there is no
				// separate stored value to keep in step.
				return titleLabel.Text;
			}
			set
			{
				titleLabel.Text = value;
			}
		}

        [Browsable(true)]
		public string Description
		{
			get
			{
				return descriptionLabel.Text;
			}
			set
			{
				descriptionLabel.Text = value;
			}
		}
		
        [Browsable(true)]
        public string Instruction
		{
			get
			{
				return instructionLabel.Text;
			}
			set
			{
				instructionLabel.Text = value;
			}
		}
		     
		[Browsable(true)]
		public Image WaterMark
		{
			get
			{
				return watermark.Image;
			}
			set
			{
				watermark.Image = value;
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

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(ExteriorStepBase));
			this.instructionLabel = new System.Windows.Forms.Label();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.watermark = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// instructionLabel
			// 
			this.instructionLabel.Location = new System.Drawing.Point(204, 257);
			this.instructionLabel.Name = "instructionLabel";
			this.instructionLabel.Size = new System.Drawing.Size(319, 21);
			this.instructionLabel.TabIndex = 6;
			this.instructionLabel.Text = "Click [Next] to continue.";
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(208, 77);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(331, 171);
			this.descriptionLabel.TabIndex = 5;
			this.descriptionLabel.Text = "This wizard guide you through the installation of ...";
			// 
			// titleLabel
			// 
			this.titleLabel.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(204, 14);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(340, 41);
			this.titleLabel.TabIndex = 4;
			this.titleLabel.Text = "Welcome to Wizard";
			// 
			// watermark
			// 
			this.watermark.Dock = System.Windows.Forms.DockStyle.Left;
			this.watermark.Image = ((System.Drawing.Image)(resources.GetObject("watermark.Image")));
			this.watermark.Location = new System.Drawing.Point(0, 0);
			this.watermark.Name = "watermark";
			this.watermark.Size = new System.Drawing.Size(164, 294);
			this.watermark.TabIndex = 7;
			this.watermark.TabStop = false;
			// 
			// ExteriorStepBase
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.watermark);
			this.Controls.Add(this.instructionLabel);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.titleLabel);
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ExteriorStepBase";
			this.Size = new System.Drawing.Size(583, 294);
			this.ResumeLayout(false);

		}
	}
}
