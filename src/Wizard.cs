/*
 * Form that hosts one WizardStep at a time in a panel and drives it with Back, Next, Cancel and
 * Finish buttons. SetStep shows a step, moves the state subscription to it and activates it; the
 * step then reports which buttons apply through that event. Page changes and button states are
 * applied on the form's thread, and are posted with BeginInvoke when requested from another
 * thread. Back and Next follow the links between steps unless the step's own handler has already
 * switched pages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
    public class Wizard : Form
    {
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel stepPanel;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button finishButton;

        /// <summary>
        /// The step currently shown; only this step's state event is subscribed.
        /// </summary>
        private WizardStep currentStep;

        public Wizard()
        {
            InitializeComponent();

            this.currentStep = null;
        }

        public void SetStep(WizardStep step)
        {
            BeginSetStep(step);
        }

        public void SetState(bool canGoBack, bool canProceed, bool canCancel, bool isCompletionStep)
        {
            BeginSetState(canGoBack, canProceed, canCancel, isCompletionStep);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            if (currentStep != null)
            {
                WizardStep backForwardStep = currentStep;
                // The link is read before Back runs, so it is the one in effect when the button
                // was clicked.
                WizardStep previousStep = backForwardStep.PreviousStep;
                
                backForwardStep.Back();

                // If the step's handler has already set a different page, the wizard doesn't also
                // follow the link.
                if (currentStep != backForwardStep)
                {
                    return;
                }

                // A step with no previous link leaves the page unchanged.
                if (previousStep != null)
                {
                    BeginSetStep(previousStep);
                }
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            if (currentStep != null)
            {
                WizardStep backForwardStep = currentStep;
                WizardStep nextStep = backForwardStep.NextStep;

                backForwardStep.Next();

                if (currentStep != backForwardStep)
                {
                    return;
                }

                if (nextStep != null)
                {
                    BeginSetStep(nextStep);
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Cancel and Finish do the same thing: they close the form without calling the current
            // step.
            Close();
        }

        private void finishButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BeginSetStep(WizardStep step)
        {
            if (InvokeRequired)
            {
                // This is posted asynchronously, so SetStep returns to a worker thread before the
                // page changes; an ArgumentNullException for a null step is then raised on the
                // form's thread, not in the caller.
                BeginInvoke(new SetStepDelegate(SetStepCore), new object[] { step });
            }
            else
            {
                SetStepCore(step);
            }
        }

        private void SetStepCore(WizardStep step)
        {
            if (step == null)
            {
                throw new ArgumentNullException();
            }

            if (currentStep != null)
            {
                // Unsubscribing the old step stops a page that is no longer shown from changing
                // the buttons. Removal works with a new delegate because delegates with the same
                // method and target compare equal.
                currentStep.NeedSetWizardState -= new WizardStateEventHandler(currentStep_NeedSetWizardState);
            }

            currentStep = step;
            currentStep.NeedSetWizardState += new WizardStateEventHandler(currentStep_NeedSetWizardState);
            
            ShowCurrentStep();
        }

        private void ShowCurrentStep()
        {
            SuspendLayout();

            if (stepPanel.Controls.Count > 0)
            {
                // The old step is removed from the panel but not disposed.
                stepPanel.Controls.Clear();
            }

            currentStep.Dock = DockStyle.Fill;
            stepPanel.Controls.Add(currentStep);
            ResumeLayout();
            
            // The step is activated after it is added, so its OnActivate sets the buttons for a
            // page that is already in place.
            currentStep.Activate();
        }

        private void currentStep_NeedSetWizardState(object sender, WizardStateEventArgs e)
        {
            BeginSetState(e.CanGoBack, e.CanProceed, e.CanCancel, e.IsCompletionStep);
        }

        private void BeginSetState(bool canGoBack, bool canProceed, bool canCancel, bool isCompletionStep)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SetStateDelegate(SetStateCore), new object[] { canGoBack, canProceed, canCancel, isCompletionStep });
            }
            else
            {
                SetStateCore(canGoBack, canProceed, canCancel, isCompletionStep);
            }
        }

        private delegate void SetStateDelegate(bool canGoBack, bool canProceed, bool canCancel, bool isCompletionStep);

        private void SetStateCore(bool canGoBack, bool canProceed, bool canCancel, bool isCompletionStep)
        {
            backButton.Enabled = canGoBack;
            cancelButton.Enabled = canCancel;

            // Next and Finish share one position: the completion flag decides which one is
            // visible, and canProceed enables that one. For example, (false, true, false, true)
            // hides Next and enables Finish.
            if (isCompletionStep)
            {
                nextButton.Visible = false;
                finishButton.Visible = true;
                finishButton.Enabled = canProceed;
            }
            else
            {
                nextButton.Visible = true;
                finishButton.Visible = false;
                nextButton.Enabled = canProceed;
            }
        }

		private void InitializeComponent()
		{
            this.backButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.stepPanel = new System.Windows.Forms.Panel();
            this.finishButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // backButton
            // 
            this.backButton.Location = new System.Drawing.Point(295, 307);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(88, 21);
            this.backButton.TabIndex = 1;
            this.backButton.Text = "<&Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Location = new System.Drawing.Point(383, 307);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(88, 21);
            this.nextButton.TabIndex = 2;
            this.nextButton.Text = "&Next>";
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(483, 307);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(88, 21);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // stepPanel
            // 
            this.stepPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.stepPanel.Location = new System.Drawing.Point(-1, 0);
            this.stepPanel.Name = "stepPanel";
            this.stepPanel.Size = new System.Drawing.Size(583, 294);
            this.stepPanel.TabIndex = 0;
            // 
            // finishButton
            // 
            this.finishButton.Location = new System.Drawing.Point(383, 307);
            this.finishButton.Name = "finishButton";
            this.finishButton.Size = new System.Drawing.Size(88, 21);
            this.finishButton.TabIndex = 2;
            this.finishButton.Text = "&Finish";
            this.finishButton.Visible = false;
            this.finishButton.Click += new System.EventHandler(this.finishButton_Click);
            // 
            // Wizard
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(581, 335);
            this.ControlBox = false;
            this.Controls.Add(this.finishButton);
            this.Controls.Add(this.stepPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.backButton);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Wizard";
            this.Text = "EasyEXPERT Database Maintenance Wizard";
            this.ResumeLayout(false);

		}

        private delegate void SetStepDelegate(WizardStep step);
    }
}
