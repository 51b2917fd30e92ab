namespace Agilent.B1500.StaDaemon
{
	using System.ComponentModel;
	using System.Resources;
	using System.Drawing;
	using System.Windows.Forms;
	
	/// <summary>
	/// Represents a step of the restoration wizard to tell successful completion of restoration.
	/// </summary>
	public class RestorationCompletionStep : ExteriorStepBase
	{
		private Container components;
		
		/// <summary>
		/// Initializes a new instance of <see cref="RestorationCompletionStep"/>.
		/// </summary>
		public RestorationCompletionStep()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// This method overrides <see cref="ExteriorStepBase.OnActivate"/>.
		/// </summary>
		protected override void OnActivate()
		{
			// The restore has finished, so only Finish is offered.
			SetWizardState(false, true, false, true);
		}
		
		/// <summary>
		/// This method overrides <see cref="UserControl.Dispose"/>.
		/// </summary>
		/// <param name="disposing">Whether this method is called from framework.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.Description = "You have successfully completed " 
				+ "the restoration of the EasyEXPERT database.";
			this.Instruction = "To close this wizard, click [Finish].";
			this.Name = "RestorationCompletionStep";
			this.Title = "Completing the EasyEXPERT Database Restoration Wizard";
			ResourceManager resources = new ResourceManager(typeof(RestorationCompletionStep));
			this.WaterMark = ((Image)(resources.GetObject("$this.WaterMark")));
		}
	}
}
