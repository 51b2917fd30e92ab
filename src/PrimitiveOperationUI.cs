/*
 * Small fixed-size modal dialog with a label, a progress bar that stays hidden until
 * EnableProgress, and a cancel button whose click is raised as Canceled. Its public methods may be
 * called from worker threads; each routes to a private setter on the UI thread. The bar starts
 * with a maximum of 1000 and only ever shows values between 0 and its maximum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;


namespace Agilent.B1500.StaDaemon
{
	public class PrimitiveOperationUI : Form
	{
		public event EventHandler Canceled
		{
			add
			{
				this.onCanceled += value;
			}
			remove
			{
				this.onCanceled -= value;
			}
		}

		public PrimitiveOperationUI(string title)
		{
			InitializeComponent();

			// Checked after InitializeComponent, so a null title throws only after the controls
			// are built.
			AssertNotNull(title);
			this.Text = title.Trim();	// Setting empty string is allowed.
			// No-op handler, so a click raises Canceled without a null check.
			this.onCanceled += new EventHandler(Fallback);
		}

		protected override void Dispose(bool disposing) 
		{
			// Clean up any resources being used.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrimitiveOperationUI));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.primitiveOperationProgressBar = new System.Windows.Forms.ProgressBar();
			this.primitiveOperationLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonCancel.Location = new System.Drawing.Point(128, 64);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// primitiveOperationProgressBar
			// 
			this.primitiveOperationProgressBar.Location = new System.Drawing.Point(16, 40);
			this.primitiveOperationProgressBar.Maximum = 1000;
			this.primitiveOperationProgressBar.Name = "primitiveOperationProgressBar";
			this.primitiveOperationProgressBar.Size = new System.Drawing.Size(304, 8);
			this.primitiveOperationProgressBar.Step = 1;
			this.primitiveOperationProgressBar.TabIndex = 1;
			this.primitiveOperationProgressBar.Visible = false;
			// 
			// primitiveOperationLabel
			// 
			this.primitiveOperationLabel.Location = new System.Drawing.Point(16, 16);
			this.primitiveOperationLabel.Name = "primitiveOperationLabel";
			this.primitiveOperationLabel.Size = new System.Drawing.Size(304, 16);
			this.primitiveOperationLabel.TabIndex = 2;
			this.primitiveOperationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PrimitiveOperationUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(338, 103);
			this.ControlBox = false;
			this.Controls.Add(this.primitiveOperationLabel);
			this.Controls.Add(this.primitiveOperationProgressBar);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(344, 128);
			this.MinimumSize = new System.Drawing.Size(344, 128);
			this.Name = "PrimitiveOperationUI";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "EasyEXPERT Database Copying";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Each public method marshals onto the form's UI thread with Invoke when called from
		/// another thread, so worker threads may call them directly. The dialog is closed, not
		/// hidden: a hidden modal dialog leaves the forms it disabled disabled under Mono.
		/// </summary>
		public void HideDialog()
		{
			if (this.InvokeRequired)
			{
				// Invoke blocks the calling thread until the UI thread has run the method.
				this.Invoke(new MethodInvoker(this.Close));
				return;
			}
			this.Close();
		}

		public void Initialize()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.RecallDefault));
				return;
			}
			this.RecallDefault();
		}

		public void DisableCancelOperation()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.DisableCancelButton));
				return;
			}
			this.DisableCancelButton();
		}

		public void EnableProgress(int progressCompleteValue)
		{
			if (this.InvokeRequired)
			{
				// IntInvoker carries the int argument, which MethodInvoker cannot.
				this.Invoke(new PrimitiveOperationUI.IntInvoker(this.EnableProgressBar), new object[]{progressCompleteValue});
				return;
			}
			this.EnableProgressBar(progressCompleteValue);
		}

		public void SetDescription(string description)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PrimitiveOperationUI.StringInvoker(this.SetText), new object[]{description});
				return;
			}
			this.SetText(description);
		}

		public void SetProgress(int progress)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new PrimitiveOperationUI.IntInvoker(this.SetProgressValue), new object[]{progress});
				return;
			}
			this.SetProgressValue(progress);
		}

		private void RecallDefault()
		{
			this.buttonCancel.Enabled					= true;
			// Undoes an earlier DisableCancelOperation and clears previous progress.
			this.primitiveOperationProgressBar.Value	= 0;
		}

		private void DisableCancelButton()
		{
			this.buttonCancel.Enabled = false;
		}

		private void EnableProgressBar(int progressCompleteValue)
		{
			// A negative completion value becomes 0, so -5 gives a Maximum of 0.
			this.primitiveOperationProgressBar.Maximum		= (progressCompleteValue >= 0 ? progressCompleteValue : 0);
			this.primitiveOperationProgressBar.Value		= 0;
			this.primitiveOperationProgressBar.Visible		= true;
		}

		private void SetText(string text)
		{
			// Null leaves the current label unchanged.
			if (text != null)	// Setting empty string is allowed.
			{
				this.primitiveOperationLabel.Text = text.Trim();
			}
		}

		private void SetProgressValue(int progress)
		{
			// Negative values are ignored and values above Maximum are clamped. With Maximum 1000,
			// a progress of 1200 shows as 1000, and -1 leaves the bar as it was.
			if (progress >= 0)
			{
				this.primitiveOperationProgressBar.Value
					= (this.primitiveOperationProgressBar.Maximum >= progress ? progress : this.primitiveOperationProgressBar.Maximum);
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.onCanceled(this, EventArgs.Empty);
		}

		private static void AssertNotNull(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException();
			}
		}

		private static void Fallback(object sender, EventArgs args)
		{
		}

		private event EventHandler onCanceled;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ProgressBar primitiveOperationProgressBar;
		private System.Windows.Forms.Label primitiveOperationLabel;

		/// <summary>
		/// Delegates for Invoke calls that need one argument.
		/// </summary>
		private delegate void IntInvoker(int value);
		private delegate void StringInvoker(string text);
	}
}
