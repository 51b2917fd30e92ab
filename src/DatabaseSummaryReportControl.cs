/*
 * Shows a database location in a read-only text box and lists its workspaces in a details-view
 * list, one row per workspace. SetDatabaseSummary may be called from any thread. It hands the work
 * to the UI thread when needed, and the core method rebuilds the whole list on each call.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Shows the workspaces contained in a database.
	/// </summary>
	public class DatabaseSummaryReportControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Lets BeginInvoke run SetDatabaseSummaryCore on the UI thread.
		/// </summary>
		private delegate void SetDatabaseSummaryDelegate(
			string path, DatabaseInspector.WorkspaceInfo[] infoList);

		#region  Windows Form Designer
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox locationTextBox;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ListView workspaceInfoListView;
		private System.Windows.Forms.ColumnHeader nameColumnHeader;
		private System.Windows.Forms.ColumnHeader creatorColumnHeader;
		private System.Windows.Forms.ColumnHeader IsPrivateColumnHeader;
		private System.Windows.Forms.ColumnHeader idColumnHeader;
		private System.Windows.Forms.Label workspacesLabel;
		private System.ComponentModel.Container components = null;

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
		#endregion

		#region Constructor
		public DatabaseSummaryReportControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Method
		public void SetDatabaseSummary(string path, DatabaseInspector.WorkspaceInfo[] workspaces)
		{
			if(this.InvokeRequired)
			{
				SetDatabaseSummaryDelegate caller
					= new SetDatabaseSummaryDelegate(this.SetDatabaseSummaryCore);

				// BeginInvoke does not wait, so the caller returns before the control has been
				// updated.
				this.BeginInvoke(caller, new object[]{path, workspaces});
				return;
			}

			SetDatabaseSummaryCore(path, workspaces);
		}

		private void SetDatabaseSummaryCore(string path, DatabaseInspector.WorkspaceInfo[] workspaces)
		{
			// A null path shows as empty text rather than failing.
			this.locationTextBox.Text = ((path == null)? string.Empty: path);

			// BeginUpdate and EndUpdate suppress redrawing while the list is cleared and refilled.
			this.workspaceInfoListView.BeginUpdate();
			this.workspaceInfoListView.Items.Clear();

			// Old rows are always cleared first, so a null array leaves the list empty.
			if(workspaces != null)
			{
				for(int i = 0; i < workspaces.Length; i++)
				{
					// Cell order matches the column order (name, creator, private, id), and the
					// private flag is shown as "yes" or "no".
					ListViewItem item = new ListViewItem
						(new string[]{
								workspaces[i].Name, workspaces[i].Creator,
								(workspaces[i].IsPrivate)? "yes": "no", workspaces[i].Id});

					this.workspaceInfoListView.Items.Add(item);
				}
			}

			this.workspaceInfoListView.EndUpdate();
		}

		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseSummaryReportControl));
			this.panel1 = new System.Windows.Forms.Panel();
			this.locationTextBox = new System.Windows.Forms.TextBox();
			this.titleLabel = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.workspacesLabel = new System.Windows.Forms.Label();
			this.workspaceInfoListView = new System.Windows.Forms.ListView();
			this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.creatorColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.IsPrivateColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.idColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.locationTextBox);
			this.panel1.Controls.Add(this.titleLabel);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// locationTextBox
			// 
			resources.ApplyResources(this.locationTextBox, "locationTextBox");
			this.locationTextBox.Name = "locationTextBox";
			this.locationTextBox.ReadOnly = true;
			// 
			// titleLabel
			// 
			resources.ApplyResources(this.titleLabel, "titleLabel");
			this.titleLabel.Name = "titleLabel";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.workspaceInfoListView);
			this.panel2.Controls.Add(this.workspacesLabel);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// workspacesLabel
			// 
			resources.ApplyResources(this.workspacesLabel, "workspacesLabel");
			this.workspacesLabel.Name = "workspacesLabel";
			// 
			// workspaceInfoListView
			// 
			this.workspaceInfoListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									 this.nameColumnHeader,
																									 this.creatorColumnHeader,
																									 this.IsPrivateColumnHeader,
																									 this.idColumnHeader});
			resources.ApplyResources(this.workspaceInfoListView, "workspaceInfoListView");
			this.workspaceInfoListView.GridLines = true;
			this.workspaceInfoListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.workspaceInfoListView.MultiSelect = false;
			this.workspaceInfoListView.Name = "workspaceInfoListView";
			this.workspaceInfoListView.TabStop = false;
			this.workspaceInfoListView.UseCompatibleStateImageBehavior = false;
			this.workspaceInfoListView.View = System.Windows.Forms.View.Details;
			// 
			// nameColumnHeader
			// 
			resources.ApplyResources(this.nameColumnHeader, "nameColumnHeader");
			// 
			// creatorColumnHeader
			// 
			resources.ApplyResources(this.creatorColumnHeader, "creatorColumnHeader");
			// 
			// IsPrivateColumnHeader
			// 
			resources.ApplyResources(this.IsPrivateColumnHeader, "IsPrivateColumnHeader");
			// 
			// idColumnHeader
			// 
			resources.ApplyResources(this.idColumnHeader, "idColumnHeader");
			// 
			// DatabaseSummaryReportControl
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			resources.ApplyResources(this, "$this");
			this.Name = "DatabaseSummaryReportControl";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
