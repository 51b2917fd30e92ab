namespace Agilent.B1500.StaDaemon
{
	using System;
	
	using System.Windows.Forms;
	using System.ComponentModel;
	
	/// <summary>
	/// Represents a GUI control for reporting progress of a long-running operation.
	/// </summary>
	public class ProgressReportControl : UserControl, IProgressListener
	{	
		/// <summary>
		/// Each public setter has a matching delegate so a call from a worker thread can be queued
		/// onto the UI thread through BeginInvoke.
		/// </summary>
		private delegate void SetTitleDelegate(string title);
		
		private delegate void DescribeStatusDelegate(string status);
		
		private delegate void SetProgressDelegate(int progress, int total);
		
		private delegate void EnableProgressDelegate(bool enable);
		
		private delegate void EnableAbortRetryDelegate(bool enable);
		
		private delegate void SetAbortedDelegate(bool aborted);
		
		/// <summary>
		/// Occurs when the user requests to abort the operation.
		/// </summary>
		public event EventHandler Aborted;
		
		/// <summary>
		/// Occurs when the user requests to retry the operation.
		/// </summary>
		public event EventHandler Retried;
		
		private Container components;
		
		private ProgressBar progressBar;
		private Button abortButton;
		private Button retryButton;
		private Label statusLabel;
		private Label titleLabel;
		
		private bool aborted;
		private bool canAbortRetry;
		
		/// <summary>
		/// Initializes a new instance of <see cref="ProgressReportControl"/>.
		/// </summary>
		public ProgressReportControl()
		{
			InitializeComponent();
			
			// event handlers must be attached.
			this.Aborted += new EventHandler(Fallback);
			// Both events always carry a no-op handler, so the button handlers can raise them
			// without a null check.
			this.Retried += new EventHandler(Fallback);
			
			this.aborted = false;
			this.canAbortRetry = true;
			
			InitializeUIState();
		}
		
		/// <summary>
		/// Sets the title of this control.
		/// </summary>
		/// <param name="title">The new title.</param>
		public void SetTitle(string title)
		{
			if(this.InvokeRequired)
			{
				// BeginInvoke returns at once and does not wait, so the title may change after
				// this method has returned.
				this.BeginInvoke(new SetTitleDelegate(SetTitleCore), new object[] {title});
				
				return;
			}
			
			SetTitleCore(title);
		}
		
		/// <summary>
		/// Describes a status.
		/// </summary>
		/// <param name="status">The status description.</param>
		public void DescribeStatus(string status)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new DescribeStatusDelegate(DescribeStatusCore), new object[] {status});
				
				return;
			}
			
			DescribeStatusCore(status);
		}
		
		/// <summary>
		/// Sets the current progress of the operation.
		/// </summary>
		/// <param name="progress">The value of the current progress.</param>
		/// <param name="total">The total value of the progress.</param>
		public void SetProgress(int progress, int total)
		{
			if(this.InvokeRequired)
			{
				// The values are boxed into the argument array, and clamping happens later on the
				// UI thread.
				this.BeginInvoke(new SetProgressDelegate(SetProgressCore), new object[] {progress, total});
				
				return;
			}
			
			SetProgressCore(progress, total);
		}
		
		/// <summary>
		/// Enables or disables the display of the progress bar.
		/// </summary>
		public void EnableProgress(bool enable)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new EnableProgressDelegate(EnableProgressCore), new object[] {enable});
				
				return;
			}
			
			EnableProgressCore(enable);
		}
		
		/// <summary>
		/// Enables or disables the Abort/Retry button.
		/// </summary>
		public void EnableAbortRetry(bool enable)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new EnableAbortRetryDelegate(EnableAbortRetryCore), new object[] {enable});
				
				return;
			}
			
			EnableAbortRetryCore(enable);
		}
		
		/// <summary>
		/// Initializes the state of this control.
		/// </summary>
		public void InitializeUIState()
		{
			if(this.InvokeRequired)
			{
				// Reset is queued like the setters, so it is ordered after any update already
				// posted from another thread.
				this.BeginInvoke(new MethodInvoker(InitializeUIStateCore));
				
				return;
			}
			
			InitializeUIStateCore();
		}
		
		/// <summary>
		/// Sets the state of this control to Aborted. 
		/// If aborted is true, the Retry button is displayed instead of the Abort button.
		/// </summary>
		/// <param name="aborted">The state of this control.</param>
		public void SetAborted(bool aborted)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new SetAbortedDelegate(SetAbortedCore), new object[] {aborted});
				
				return;	
			}
			
			SetAbortedCore(aborted);
		}
		
		private void SetTitleCore(string title)
		{
			this.titleLabel.Text = (title == null) ? string.Empty : title;
		}
		
		private void DescribeStatusCore(string status)
		{
			this.statusLabel.Text = (status == null) ? string.Empty : status;
		}
		
		private void SetProgressCore(int progress, int total)
		{
			// Clamping keeps Value within 0..Maximum, which the ProgressBar requires. For example,
			// progress 15 of total 10 shows 10 of 10, and total -3 shows 0 of 0.
			if(progress < 0)
			{
				progress = 0;
			}
			
			if(total < 0)
			{
				total = 0;
			}
			
			if(progress > total)
			{
				progress = total;
			}
			
			// Maximum is set before Value so a larger new progress is not checked against the old
			// maximum.
			this.progressBar.Maximum = total;
			this.progressBar.Value = progress;
		}
		
		private void EnableProgressCore(bool enable)
		{
			this.progressBar.Visible = enable;
		}
		
		private void EnableAbortRetryCore(bool enable)
		{
			// The flag is kept so that later abort and retry clicks or SetAborted calls still
			// respect the disabled state.
			this.canAbortRetry = enable;
			
			SetAbortRetryButtonState();
		}
		
		private void SetAbortedCore(bool aborted)
		{
			this.aborted = aborted;
			
			SetAbortRetryButtonState();
		}
		
		private void InitializeUIStateCore()
		{
			this.titleLabel.Text = string.Empty;
			this.statusLabel.Text = string.Empty;
			
			// This only resets Value, leaving Maximum and the visibility of the bar as they were.
			this.progressBar.Value = 0;
			
			this.aborted = false;
			
			SetAbortRetryButtonState();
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
		
		private void abortButton_Click(object sender, EventArgs e)
		{
			// The buttons are swapped before the event is raised, so a handler that calls
			// SetAborted or EnableAbortRetry has the last word.
			this.aborted = true;
			SetAbortRetryButtonState();
			
			this.Aborted(this, EventArgs.Empty);
		}
		
		private void retryButton_Click(object sender, EventArgs e)
		{
			this.aborted = false;
			SetAbortRetryButtonState();
			
			this.Retried(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// The two buttons share one location, so at most one is shown. When abort/retry is
		/// disabled, neither is visible, whatever the aborted state.
		/// </summary>
		private void SetAbortRetryButtonState()
		{
			if(this.canAbortRetry)
			{
				if(this.aborted)
				{
					this.abortButton.Visible = false;
					this.retryButton.Visible = true;
				}
				else
				{
					this.abortButton.Visible = true;
					this.retryButton.Visible = false;
				}
			}
			else
			{
				this.abortButton.Visible = false;
				this.retryButton.Visible = false;
			}
		}
		
		private static void Fallback(object sender, EventArgs e)
		{
		}
		
		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.abortButton = new System.Windows.Forms.Button();
			this.retryButton = new System.Windows.Forms.Button();
			this.statusLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(16, 64);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(472, 23);
			this.progressBar.TabIndex = 1;
			this.progressBar.Visible = false;
			// 
			// abortButton
			// 
			this.abortButton.Location = new System.Drawing.Point(16, 96);
			this.abortButton.Name = "abortButton";
			this.abortButton.TabIndex = 2;
			this.abortButton.Text = "&Abort";
			this.abortButton.Click += new System.EventHandler(this.abortButton_Click);
			// 
			// retryButton
			// 
			this.retryButton.Location = new System.Drawing.Point(16, 96);
			this.retryButton.Name = "retryButton";
			this.retryButton.TabIndex = 3;
			this.retryButton.Text = "&Retry";
			this.retryButton.Visible = false;
			this.retryButton.Click += new System.EventHandler(this.retryButton_Click);
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusLabel.Location = new System.Drawing.Point(16, 40);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(472, 16);
			this.statusLabel.TabIndex = 4;
			this.statusLabel.Text = "(status description here)";
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.titleLabel.Location = new System.Drawing.Point(16, 8);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(472, 32);
			this.titleLabel.TabIndex = 5;
			this.titleLabel.Text = "(title here)";
			//
			// ProgressReportControl
			// 
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.retryButton);
			this.Controls.Add(this.abortButton);
			this.Controls.Add(this.progressBar);
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ProgressReportControl";
			this.Size = new System.Drawing.Size(500, 128);
			this.ResumeLayout(false);
		}
	}
}
