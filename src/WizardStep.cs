/*
 * Base control for one wizard page. Steps form a doubly linked chain through PreviousStep and
 * NextStep. Activate, Back and Next run their hooks on the control's own thread. A step requests
 * button states from the hosting wizard through the NeedSetWizardState event.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
    public class WizardStep : UserControl
    {
        private System.ComponentModel.Container components = null;
        private WizardStep previousStep;
        private WizardStep nextStep;

        public WizardStep()
        {
            previousStep = null;
            nextStep = null;
        }

        public WizardStep PreviousStep
        {
            get
            {
                return previousStep;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                previousStep = value;
                // Setting one side also sets the other: a.PreviousStep = b makes b.NextStep point
                // to a. The former neighbour's link is left as it was.
                previousStep.nextStep = this;
            }
        }

        public WizardStep NextStep
        {
            get
            {
                return nextStep;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                nextStep = value;
                nextStep.previousStep = this;
            }
        }

        public void Activate()
        {
            if (InvokeRequired)
            {
                // From another thread the hook is posted and the call returns before it has run;
                // Back and Next work the same way.
                BeginInvoke(new MethodInvoker(OnActivate));
            }
            else
            {
                OnActivate();
            }
        }

        public void Back()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(OnBack));
            }
            else
            {
                OnBack();
            }
        }

        public void Next()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(OnNext));
            }
            else
            {
                OnNext();
            }
        }

        /// <summary>
        /// These hooks are empty by default; derived pages override them.
        /// </summary>
        protected virtual void OnActivate() { }

        protected virtual void OnBack() { }

        protected virtual void OnNext() { }

        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        private WizardStateEventHandler wizardStateEvent;
        public event WizardStateEventHandler NeedSetWizardState
        {
            // The synchronized accessors lock on the instance while they change the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                wizardStateEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                wizardStateEvent -= value;
            }
        }
        protected void SetWizardState(bool canGoBack, bool canProceed, bool canCancel, bool isCompletionStep)
        {
            // With no subscriber, as for a step that no wizard has shown yet, the request is
            // dropped.
            if (wizardStateEvent != null)
            {
                wizardStateEvent(this, new WizardStateEventArgs(canGoBack, canProceed, canCancel, isCompletionStep));
            }
        }
    }
}
