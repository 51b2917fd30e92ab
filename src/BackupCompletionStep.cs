/*
 * Last page of the backup wizard: it shows a completion text and a watermark from resources.
 */
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	public class BackupCompletionStep : ExteriorStepBase
	{
		private System.ComponentModel.Container components = null;

		public BackupCompletionStep()
		{
			InitializeComponent();
		}

		protected override void OnActivate()
		{
			// Back and cancel are disabled; the completion flag makes the wizard show an enabled
			// Finish button in place of Next.
			SetWizardState(false, true, false, true);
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
			ResourceManager resources = new ResourceManager(typeof(BackupCompletionStep));
			this.Description = "You have successfully completed the creation of a backup for the EasyEXPERT database.";
			this.Instruction = "To close this wizard, click [Finish].";
			this.Name = "BackupCompletionStep";
			this.Title = "Completing the EasyEXPERT Database Backup Creation Wizard";
			this.WaterMark = ((System.Drawing.Image)(resources.GetObject("$this.WaterMark")));
		}
	}
}
