using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Carries the state of the wizard's buttons that a step asks for. The fields are set once at
    /// construction.
    /// </summary>
    public class WizardStateEventArgs : EventArgs
    {
        private readonly bool canGoBack;
        private readonly bool canProceed;
        private readonly bool canCancel;
        private readonly bool isCompletionStep;

        public WizardStateEventArgs(bool canGoBack, bool canProceed, bool canCancel, bool isCompletionStep)
        {
            this.canGoBack = canGoBack;
            this.canProceed = canProceed;
            this.canCancel = canCancel;
            this.isCompletionStep = isCompletionStep;
        }

        public bool CanGoBack
        {
            get { return canGoBack; }
        }

        public bool CanProceed
        {
            get { return canProceed; }
        }

        public bool CanCancel
        {
            get { return canCancel; }
        }

        public bool IsCompletionStep
        {
            get { return isCompletionStep; }
        }
    }
}
