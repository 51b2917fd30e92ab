/*
 * Shows an exception and its whole chain of inner exceptions as read-only text, with message IDs
 * for localized exceptions. SetError may be called from any thread and passes the work to the
 * control's UI thread.
 */
using System;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    public class ErrorReportControl : UserControl
    {
        private TextBox messageTextBox;
        private System.ComponentModel.Container components = null;

        public ErrorReportControl()
        {
            InitializeComponent();
        }

        public void SetError(Exception e)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke returns at once, so a null argument throws on the UI thread rather
                // than in the caller.
                BeginInvoke(new SetErrorDelegate(SetErrorCore), new object[] { e });
            }
            else
            {
                SetErrorCore(e);
            }
        }

        private void SetErrorCore(Exception e)
        {
            if (e == null) throw new ArgumentNullException();

            messageTextBox.Text = CatenateAllMessages(e);
        }

        /// <summary>
        /// Messages are separated by a blank line, skipped while the text is still empty. Example:
        /// a localized exception wrapping an IOException gives its ID line and text, a blank line,
        /// then the IOException message.
        /// </summary>
        private static string CatenateAllMessages(Exception e)
        {
            string text = FormatMessage(e);
            while (e.InnerException != null)
            {
                e = e.InnerException;
                if (text != string.Empty) text += Environment.NewLine + Environment.NewLine;
                text += FormatMessage(e);
            }
            return text;
        }

        /// <summary>
        /// When reading the ID throws InvalidNlsMessageKeyException, the text is still shown, with
        /// "not assigned" in place of the number; other exceptions show their plain Message.
        /// </summary>
        private static string FormatMessage(Exception e)
        {
            string result = string.Empty;
            if (e is NlsException)
            {
                NlsException ne = (NlsException)e;
                try
                {
                    result = "Message ID: " + ne.NlsMessage.Id.ToString() + Environment.NewLine + ne.NlsMessage.Value;
                }
                catch (InvalidNlsMessageKeyException)
                {
                    result = "Message ID: not assigned" + Environment.NewLine + ne.NlsMessage.Value;
                }
            }
            else
            {
                result = e.Message;
            }
            return result;
        }

        /// <summary>
        /// Releases the designer's component container when disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // messageTextBox
            // 
            this.messageTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.messageTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageTextBox.Location = new System.Drawing.Point(0, 0);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.messageTextBox.Size = new System.Drawing.Size(312, 120);
            this.messageTextBox.TabIndex = 0;
            this.messageTextBox.TabStop = false;
            this.messageTextBox.Text = "(exception message here)";
            // 
            // ErrorReportControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.messageTextBox);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ErrorReportControl";
            this.Size = new System.Drawing.Size(312, 120);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Signature BeginInvoke uses to call SetErrorCore with the exception.
        /// </summary>
        private delegate void SetErrorDelegate(Exception e);
    }
} // Agilent.B1500.StaDaemon
