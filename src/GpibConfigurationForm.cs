/*
 * Modal dialog for choosing online GPIB mode, with a VISA interface and device address, or offline
 * mode, with an instrument model. The caller fills the drop-down lists through the Set...List
 * methods, then reads and writes the selections through properties. OK raises Committed, sets the
 * dialog result and hides the form, then raises StaDaemonConfigCommitted; Cancel only sets the
 * result and hides it.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	public class GpibConfigurationForm : Form, IStaDaemonConfigSetupUI, IGpibConfigurationSetupUI, IStaServiceOptionSetupUI, IModelInfoSetupUI
	{
		/// <summary>
		/// The constructor gives each backing event a no-op handler, so raising it with no
		/// subscribers cannot throw.
		/// </summary>
		private event EventHandler  loaded;
		private event EventHandler committed;
		private event EventHandler  configCommitted; // To snchronize with "data service" API of STA Service.

		private Button buttonOK;
		private Button buttonCancel;
		private Container components;
		private RadioButton offlineRadioButton;
		private RadioButton onlineRadioButton;
		private GroupBox onlineGroupBox;
		private ComboBox interfaceNameComboBox;
		private Label interfaceNameLabel;
		private GroupBox gpibCommunicationGroupBox;
		private Label deviceAddressLabel;
		private ComboBox deviceAddressComboBox;
		private GroupBox offlineGroupBox;

		private Label modelNameLabel;
		private ComboBox modelNameComboBox;
		
		public event EventHandler Loaded {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { loaded += value; } 
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { loaded -= value; } 
		}

		public event EventHandler Committed {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { committed += value; } 
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { committed -= value; } 
		}
		
		public event EventHandler StaDaemonConfigCommitted {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { configCommitted += value; } 
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { configCommitted -= value; } 
		}

		/// <summary>
		/// Interface subscribers attach to the later event, not to the public Committed, so they
		/// run only after the form has hidden.
		/// </summary>
		event EventHandler IStaDaemonConfigSetupUI.Committed {
			add { this.configCommitted += value; }
			remove { this.configCommitted -= value; }
		}

		public GpibConfigurationForm()
		{
			InitializeComponent();
			this.loaded += new EventHandler(Fallback);
			this.committed += new EventHandler(Fallback);
			this.configCommitted += new EventHandler(Fallback);

			// Sets default values in case user leaves any values as unchanged.
			this.offlineRadioButton.Checked = true;
		}

		public string InterfaceName {
			get {
				if (this.interfaceNameComboBox.Items.Count > 0) {
					if (this.interfaceNameComboBox.SelectedIndex.ToString () != null) { 
						return this.interfaceNameComboBox.SelectedItem.ToString().Trim();
					}
				}
				return String.Empty;
			}
			set {
				if (this.interfaceNameComboBox.Items.Count > 0) {
					int index = this.interfaceNameComboBox.Items.IndexOf(value);
					// A name that is not in the list selects the first item instead; with an empty
					// list the setter does nothing.
					this.interfaceNameComboBox.SelectedIndex = index == -1 ? 0 : index;
				}
			}
		}

		public int DeviceAddress {
			get {
				if (this.deviceAddressComboBox.Items.Count > 0) {
					// SetDeviceAddressList stores the items as decimal strings, so they parse back
					// to int.
					return Int32.Parse(this.deviceAddressComboBox.SelectedItem.ToString());
				} else {
					return 0;
				}
			}
			set {
				if (this.deviceAddressComboBox.Items.Count > 0) {
					// The lookup uses the string form because the list holds strings; an unknown
					// address selects the first item.
					int index = this.deviceAddressComboBox.Items.IndexOf(value.ToString());
					this.deviceAddressComboBox.SelectedIndex = index == -1 ? 0 : index;
				}
			}
		}

		public LineState LineState {
			get {
				return
					this.onlineRadioButton.Checked ?
					LineState.Online :
					LineState.Offline;
			}
			set {
				// A value whose radio button is disabled is ignored, and the current choice stays.
				if (value == LineState.Online && this.onlineRadioButton.Enabled) {
					this.onlineRadioButton.Checked = true;
				} else if (value == LineState.Offline && this.offlineRadioButton.Enabled) {
					this.offlineRadioButton.Checked = true;
				}
			}
		}
		
		public string ModelName {
			get {
				object val = modelNameComboBox.SelectedItem;
				if (val != null) {
					return val.ToString();
				}
				return String.Empty;
			}
			set {
				int index = modelNameComboBox.Items.IndexOf(value);
				// Unlike the other two setters, an unknown model leaves the selection unchanged.
				if (index < 0) return;
				modelNameComboBox.SelectedIndex = index;
			}
		}
		
		public bool OnlineConfigEnabled
		{
			get { return onlineRadioButton.Enabled; }
			set {
				onlineRadioButton.Enabled = value;
				// Disabling online forces Offline to be checked; enabling leaves the current check
				// as it is.
				offlineRadioButton.Checked = offlineRadioButton.Checked || !value;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.gpibCommunicationGroupBox = new System.Windows.Forms.GroupBox();
			this.offlineRadioButton = new System.Windows.Forms.RadioButton();
			this.offlineGroupBox = new System.Windows.Forms.GroupBox();
			this.modelNameComboBox = new System.Windows.Forms.ComboBox();
			this.modelNameLabel = new System.Windows.Forms.Label();
			this.onlineRadioButton = new System.Windows.Forms.RadioButton();
			this.onlineGroupBox = new System.Windows.Forms.GroupBox();
			this.deviceAddressLabel = new System.Windows.Forms.Label();
			this.interfaceNameLabel = new System.Windows.Forms.Label();
			this.deviceAddressComboBox = new System.Windows.Forms.ComboBox();
			this.interfaceNameComboBox = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.gpibCommunicationGroupBox.SuspendLayout();
			this.offlineGroupBox.SuspendLayout();
			this.onlineGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// gpibCommunicationGroupBox
			// 
			this.gpibCommunicationGroupBox.Controls.Add(this.offlineRadioButton);
			this.gpibCommunicationGroupBox.Controls.Add(this.offlineGroupBox);
			this.gpibCommunicationGroupBox.Controls.Add(this.onlineRadioButton);
			this.gpibCommunicationGroupBox.Controls.Add(this.onlineGroupBox);
			this.gpibCommunicationGroupBox.Font = new System.Drawing.Font("Tahoma", 9F);
			this.gpibCommunicationGroupBox.Location = new System.Drawing.Point(16, 16);
			this.gpibCommunicationGroupBox.Name = "gpibCommunicationGroupBox";
			this.gpibCommunicationGroupBox.Size = new System.Drawing.Size(272, 192);
			this.gpibCommunicationGroupBox.TabIndex = 0;
			this.gpibCommunicationGroupBox.TabStop = false;
			this.gpibCommunicationGroupBox.Text = "GPIB Communication";
			// 
			// offlineRadioButton
			// 
			this.offlineRadioButton.AutoSize = true;
			this.offlineRadioButton.Font = new System.Drawing.Font("Tahoma", 9F);
			this.offlineRadioButton.Location = new System.Drawing.Point(24, 128);
			this.offlineRadioButton.Name = "offlineRadioButton";
			this.offlineRadioButton.Size = new System.Drawing.Size(60, 18);
			this.offlineRadioButton.TabIndex = 0;
			this.offlineRadioButton.Text = "Offline";
			// 
			// offlineGroupBox
			// 
			this.offlineGroupBox.Controls.Add(this.modelNameComboBox);
			this.offlineGroupBox.Controls.Add(this.modelNameLabel);
			this.offlineGroupBox.Location = new System.Drawing.Point(48, 128);
			this.offlineGroupBox.Name = "offlineGroupBox";
			this.offlineGroupBox.Size = new System.Drawing.Size(216, 56);
			this.offlineGroupBox.TabIndex = 2;
			this.offlineGroupBox.TabStop = false;
			// 
			// modelNameComboBox
			// 
			this.modelNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.modelNameComboBox.Location = new System.Drawing.Point(128, 24);
			this.modelNameComboBox.Name = "modelNameComboBox";
			this.modelNameComboBox.Size = new System.Drawing.Size(80, 22);
			this.modelNameComboBox.TabIndex = 4;
			// 
			// modelNameLabel
			// 
			this.modelNameLabel.Font = new System.Drawing.Font("Tahoma", 9F);
			this.modelNameLabel.Location = new System.Drawing.Point(8, 24);
			this.modelNameLabel.Name = "modelNameLabel";
			this.modelNameLabel.Size = new System.Drawing.Size(112, 24);
			this.modelNameLabel.TabIndex = 3;
			this.modelNameLabel.Text = "Model:";
			this.modelNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// onlineRadioButton
			// 
			this.onlineRadioButton.AutoSize = true;
			this.onlineRadioButton.Font = new System.Drawing.Font("Tahoma", 9F);
			this.onlineRadioButton.Location = new System.Drawing.Point(24, 32);
			this.onlineRadioButton.Name = "onlineRadioButton";
			this.onlineRadioButton.Size = new System.Drawing.Size(59, 18);
			this.onlineRadioButton.TabIndex = 1;
			this.onlineRadioButton.Text = "Online";
			this.onlineRadioButton.CheckedChanged += new System.EventHandler(this.OnlineRadioButton_CheckedChanged);
			this.onlineRadioButton.EnabledChanged += new System.EventHandler(this.onlineRadioButton_EnabledChanged);
			// 
			// onlineGroupBox
			// 
			this.onlineGroupBox.Controls.Add(this.deviceAddressLabel);
			this.onlineGroupBox.Controls.Add(this.interfaceNameLabel);
			this.onlineGroupBox.Controls.Add(this.deviceAddressComboBox);
			this.onlineGroupBox.Controls.Add(this.interfaceNameComboBox);
			this.onlineGroupBox.Location = new System.Drawing.Point(48, 32);
			this.onlineGroupBox.Name = "onlineGroupBox";
			this.onlineGroupBox.Size = new System.Drawing.Size(216, 88);
			this.onlineGroupBox.TabIndex = 0;
			this.onlineGroupBox.TabStop = false;
			// 
			// deviceAddressLabel
			// 
			this.deviceAddressLabel.Font = new System.Drawing.Font("Tahoma", 9F);
			this.deviceAddressLabel.Location = new System.Drawing.Point(8, 56);
			this.deviceAddressLabel.Name = "deviceAddressLabel";
			this.deviceAddressLabel.Size = new System.Drawing.Size(112, 24);
			this.deviceAddressLabel.TabIndex = 3;
			this.deviceAddressLabel.Text = "GPIB address:";
			this.deviceAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// interfaceNameLabel
			// 
			this.interfaceNameLabel.Font = new System.Drawing.Font("Tahoma", 9F);
			this.interfaceNameLabel.Location = new System.Drawing.Point(8, 24);
			this.interfaceNameLabel.Name = "interfaceNameLabel";
			this.interfaceNameLabel.Size = new System.Drawing.Size(112, 24);
			this.interfaceNameLabel.TabIndex = 2;
			this.interfaceNameLabel.Text = "VISA interface ID:";
			this.interfaceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// deviceAddressComboBox
			// 
			this.deviceAddressComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deviceAddressComboBox.Location = new System.Drawing.Point(128, 56);
			this.deviceAddressComboBox.Name = "deviceAddressComboBox";
			this.deviceAddressComboBox.Size = new System.Drawing.Size(80, 22);
			this.deviceAddressComboBox.TabIndex = 3;
			// 
			// interfaceNameComboBox
			// 
			this.interfaceNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.interfaceNameComboBox.Location = new System.Drawing.Point(128, 24);
			this.interfaceNameComboBox.Name = "interfaceNameComboBox";
			this.interfaceNameComboBox.Size = new System.Drawing.Size(80, 22);
			this.interfaceNameComboBox.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.Font = new System.Drawing.Font("Tahoma", 9F);
			this.buttonOK.Location = new System.Drawing.Point(136, 224);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Font = new System.Drawing.Font("Tahoma", 9F);
			this.buttonCancel.Location = new System.Drawing.Point(216, 224);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// GpibConfigurationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(306, 256);
			this.ControlBox = false;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.gpibCommunicationGroupBox);
			this.Font = new System.Drawing.Font("Tahoma", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximumSize = new System.Drawing.Size(312, 288);
			this.MinimumSize = new System.Drawing.Size(312, 288);
			this.Name = "GpibConfigurationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Execution Mode";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.GpibConfigurationForm_Load);
			this.gpibCommunicationGroupBox.ResumeLayout(false);
			this.gpibCommunicationGroupBox.PerformLayout();
			this.offlineGroupBox.ResumeLayout(false);
			this.onlineGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void UpdateLineState()
		{
			// Called on load and on every Online change; checking Offline unchecks Online in the
			// same group, so watching one button covers both.
			this.onlineGroupBox.Enabled = this.onlineRadioButton.Checked;
			this.offlineGroupBox.Enabled = this.offlineRadioButton.Checked;
		}

		public void SetInterfaceNameList(string[] interfaceNameList)
		{
			// A null list leaves the items as they are; null entries are skipped, the rest are
			// trimmed, and the first item is selected if there is any.
			if (interfaceNameList != null) {
				this.interfaceNameComboBox.Items.Clear();
				foreach (string item in interfaceNameList) {
					if (item != null) {
						this.interfaceNameComboBox.Items.Add(item.Trim());
					}
				}
				if (this.interfaceNameComboBox.Items.Count > 0) {
					this.interfaceNameComboBox.SelectedIndex = 0;
				}
			}
		}

		public void SetDeviceAddressList(int[] deviceAddressList)
		{
			if (deviceAddressList != null) {
				this.deviceAddressComboBox.Items.Clear();
				foreach (int item in deviceAddressList) {
					this.deviceAddressComboBox.Items.Add(item.ToString());
				}
				if (this.deviceAddressComboBox.Items.Count > 0) {
					this.deviceAddressComboBox.SelectedIndex = 0;
				}
			}
		}

		public void SetModelNameList(string[] models)
		{
			// Unlike the other two list setters, null here clears the list and leaves nothing
			// selected.
			if (models == null) models = new string[0];
			modelNameComboBox.Items.Clear();
			for (int i = 0; i < models.Length; ++i)
				modelNameComboBox.Items.Add(models[i]);
			modelNameComboBox.SelectedIndex = modelNameComboBox.Items.Count > 0 ? 0 : -1;
		}
		
		private void GpibConfigurationForm_Load(object sender, EventArgs args)
		{
			this.UpdateLineState();
			// Enable states are set first, so Loaded subscribers see group boxes that match the
			// radio buttons.
			this.loaded(this, EventArgs.Empty);
		}

		private void OnlineRadioButton_CheckedChanged(object sender, EventArgs args)
		{
			this.UpdateLineState();
		}

		private void ButtonOK_Click(object sender, EventArgs args)
		{
			Cursor current = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// Committed handlers run under the wait cursor while the dialog is still shown; the
			// config event waits until the form is hidden and the cursor is restored.
			this.committed(this, EventArgs.Empty);
			// A dialog result lets Mono re-enable the windows that ShowDialog disabled; hiding
			// alone leaves them disabled there.
			this.DialogResult = DialogResult.OK;
			this.Hide();
			Cursor.Current = current;
			this.configCommitted(this, EventArgs.Empty);
		}

		private void ButtonCancel_Click(object sender, EventArgs args)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Hide();
		}

		private static void Fallback(object sender, EventArgs args)
		{
			// Do nothing.
		}

		private void onlineRadioButton_EnabledChanged(object sender, EventArgs e)
		{
			if (onlineRadioButton.Enabled)
				onlineRadioButton.Text = "Online";
			else
				onlineRadioButton.Text = "Online" + "(Agilent IO Library is required)";
		}

		#region IGpibConfigurationSetupUI Members

		DialogResult IGpibConfigurationSetupUI.ShowDialog()
		{
			// Routes the interface call to Form.ShowDialog, which returns once OK or Cancel sets
			// DialogResult.
			return this.ShowDialog();
		}

		#endregion
	}
}
