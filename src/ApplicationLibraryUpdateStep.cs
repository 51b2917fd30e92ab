/*
 * Wizard page shown while the application library is updated. On activation it disables every
 * wizard button and raises NeedUpdateApplicationLibrary, so that subscribers can do the work.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	public class ApplicationLibraryUpdateStep : InteriorStepBase
	{
		private System.Windows.Forms.Label statusLabel;

		private System.ComponentModel.IContainer components;

		public ApplicationLibraryUpdateStep()
		{
			InitializeComponent();

			// Subscribing an empty handler keeps the delegate non-null, so OnActivate can raise
			// the event without a null check.
			NeedUpdateApplicationLibrary += new EventHandler(Fallback);
		}

        private EventHandler needUpdateApplicationLibrary;
		public event EventHandler NeedUpdateApplicationLibrary
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				needUpdateApplicationLibrary += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				needUpdateApplicationLibrary -= value;
			}
		}

		protected override void OnActivate()
		{
			// All four flags are false: back, next and cancel are disabled, and this is not a
			// completion page.
			SetWizardState(false, false, false, false);

			needUpdateApplicationLibrary(this, EventArgs.Empty);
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
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new System.Drawing.Point(40, 96);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(512, 23);
            this.statusLabel.TabIndex = 3;
            this.statusLabel.Text = "Now updating the EasyEXPERT Application Library. Please wait...";
            // 
            // ApplicationLibraryUpdateStep
            // 
            this.Controls.Add(this.statusLabel);
            this.Name = "ApplicationLibraryUpdateStep";
            this.Subtitle = "Updating the EasyEXPERET Application Library.";
            this.Title = "Application Library Update";
            this.Controls.SetChildIndex(this.statusLabel, 0);
            this.ResumeLayout(false);
		}

		void Fallback(object sender, EventArgs e)
		{
		}
	}
}
