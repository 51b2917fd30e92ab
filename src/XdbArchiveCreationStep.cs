using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Wizard step that requests the creation of the backup file when shown. It works as the step
    /// that inspects a backup file: its requests are that step's, under the names of a creation.
    /// </summary>
    public class XdbArchiveCreationStep : XdbArchiveInspectionStep
    {
        public event EventHandler NeedBeginCreation
        {
            add { this.NeedPerformInspection += value; }
            remove { this.NeedPerformInspection -= value; }
        }

        public event EventHandler CreationAborted
        {
            add { this.InspectionAborted += value; }
            remove { this.InspectionAborted -= value; }
        }

        public XdbArchiveCreationStep()
        {
            this.Name = "XdbArchiveCreationStep";
            this.Subtitle = "Creating the backup file of the database. Please wait...";
            this.Title = "Backup File Creation";
        }
    }
}
