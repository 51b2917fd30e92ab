using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Wizard step that requests the expansion when shown. It works as the step that inspects a
    /// backup file: its requests are that step's, under the names of an expansion. Its coordinator
    /// also resets the progress display through InitializeUIState before each run.
    /// </summary>
    public class XdbArchiveExpansionStep : XdbArchiveInspectionStep
    {
        public event EventHandler NeedPerformExpansion
        {
            add { this.NeedPerformInspection += value; }
            remove { this.NeedPerformInspection -= value; }
        }

        public event EventHandler ExpansionAborted
        {
            add { this.InspectionAborted += value; }
            remove { this.InspectionAborted -= value; }
        }

        public XdbArchiveExpansionStep()
        {
            this.Name = "XdbArchiveExpansionStep";
            this.Subtitle = "Expanding the specified backup file. Please wait...";
            this.Title = "Backup File Expansion";
        }

        public void InitializeUIState()
        {
            ((ProgressReportControl) this.ProgressListener).InitializeUIState();
        }
    }
}
