/*
 * Builds and wires the four wizard pages for restoring from an XDB file (path selection,
 * inspection, confirmation and expansion) and presents them to a coordinator as one
 * IXdbArchiveExpansionCoordinatorUI. Private handlers catch each page's events and re-raise them
 * from this object with itself as sender, so the coordinator sees a single source. The pages are
 * chained through NextStep, so the wizard moves on from FirstStep by itself, while Confirm jumps
 * straight to the confirmation page. ProgressListener tracks whichever page last asked for work,
 * starting with the inspection page.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Windows.Forms;

    public class XdbArchiveExpansionStepCollection :
        IXdbArchiveExpansionCoordinatorUI
    {
        /// <summary>
        /// Backing delegates for the public events; the constructor seeds five of them with no-op
        /// handlers so the forwarding methods below can invoke them without a null check.
        /// </summary>
        private PathEventHandler pathSelected;
        private EventHandler needPerformInspection;
        private EventHandler inspectionAborted;
        private EventHandler needSelectBackupType;
        private EventHandler needPerformExpansion;
        private EventHandler expansionAborted;

        /// <summary>
        /// Read only by Confirm, to jump the wizard to the confirmation page.
        /// </summary>
        private Wizard wizard;

        // steps
        private XdbArchivePathSelectionStep pathSelectionStep;
        private XdbArchiveInspectionStep inspectionStep;
        private RestorationConfirmationStep confirmationStep;
        private XdbArchiveExpansionStep expansionStep;

        // current step's IProgressListener
        private IProgressListener progressListener;

        /// <summary>
        /// Subscriptions are added and removed while holding a lock on this object, the same
        /// pattern the other five events use.
        /// </summary>
        public event PathEventHandler PathSelected
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.pathSelected += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.pathSelected -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler NeedPerformInspection
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformInspection += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformInspection -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler InspectionAborted
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.inspectionAborted += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.inspectionAborted -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler NeedSelectBackupType
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.needSelectBackupType += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needSelectBackupType -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler NeedPerformExpansion
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformExpansion += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformExpansion -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler ExpansionAborted
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.expansionAborted += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.expansionAborted -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Rejects a null wizard because Confirm needs it, then creates the pages, hooks their
        /// events, links their order and installs the fallback handlers.
        /// </summary>
        public XdbArchiveExpansionStepCollection(Wizard wizard)
        {
            if (wizard == null)
            {
                throw new ArgumentNullException();
            }

            this.wizard = wizard;

            this.pathSelectionStep = new XdbArchivePathSelectionStep();
            this.inspectionStep = new XdbArchiveInspectionStep();
            this.confirmationStep = new RestorationConfirmationStep();
            this.expansionStep = new XdbArchiveExpansionStep();

            this.pathSelectionStep.PathSelected += new PathEventHandler(
                pathSelectionStep_PathSelected);
            this.inspectionStep.NeedPerformInspection += new EventHandler(
                inspectionStep_NeedPerformInspection);
            this.inspectionStep.InspectionAborted += new EventHandler(
                inspectionStep_InspectionAborted);
            // A cancel on the confirmation page is surfaced as NeedSelectBackupType, which sends
            // the flow back to choosing a backup type instead of raising a cancel event.
            this.confirmationStep.Canceled += new EventHandler(
                confirmationStep_Canceled);
            this.expansionStep.NeedPerformExpansion += new EventHandler(
                expansionStep_NeedPerformExpansion);
            this.expansionStep.ExpansionAborted += new EventHandler(
                expansionStep_ExpansionAborted);

            // Gives the order path selection, inspection, confirmation, expansion; the expansion
            // page is last and gets no NextStep here.
            this.pathSelectionStep.NextStep = this.inspectionStep;
            this.inspectionStep.NextStep = this.confirmationStep;
            this.confirmationStep.NextStep = this.expansionStep;

            // Starts with the inspection page's listener so ProgressListener is non-null before
            // any work is requested.
            this.progressListener = this.inspectionStep.ProgressListener;

            // install fallback handlers
            this.pathSelected += new PathEventHandler(
                PathEventHandlerFallback );
            // These no-op subscriptions keep the delegates non-null, so the forwarders can call
            // them directly even when the coordinator has not subscribed; pathSelected gets the
            // same treatment just above.
            this.needPerformInspection += new EventHandler(
                Fallback );
            this.inspectionAborted += new EventHandler(
                Fallback );
            this.needSelectBackupType += new EventHandler(
                Fallback );
            this.expansionAborted += new EventHandler(
                Fallback );
        }

        /// <summary>
        /// The page the wizard starts on; the other three are reached through the NextStep chain.
        /// </summary>
        public WizardStep FirstStep
        {
            get { return this.pathSelectionStep; }
        }

        /// <summary>
        /// Returns the listener of the page that last asked for work: the inspection page at first
        /// and after NeedPerformInspection, the expansion page after NeedPerformExpansion.
        /// </summary>
        public IProgressListener ProgressListener
        {
            get { return this.progressListener; }
        }

        /// <summary>
        /// The coordinator calls this with the file count and total size from inspection; the
        /// summary is filled in before SetStep so the page already shows the numbers when it
        /// appears.
        /// </summary>
        public void Confirm(int numFiles, long size)
        {
            this.confirmationStep.SetDatabaseSummary(
                numFiles, size);
            this.wizard.SetStep(this.confirmationStep);
        }

        /// <summary>
        /// Only the expansion page is reset here; the inspection page resets its own progress
        /// control when it activates.
        /// </summary>
        public void InitializeProgress()
        {
            this.expansionStep.InitializeUIState();
        }

        /// <summary>
        /// Forwards the selected path unchanged, with this object as sender.
        /// </summary>
        private void pathSelectionStep_PathSelected(
            object sender, PathEventArgs e)
        {
            this.pathSelected(this, e);
        }

        /// <summary>
        /// The inspection page raises this on activation and on retry; the listener is swapped
        /// before the event so a handler that reads ProgressListener reports to the inspection
        /// page.
        /// </summary>
        private void inspectionStep_NeedPerformInspection(
            object sender, EventArgs e)
        {
            this.progressListener =
                this.inspectionStep.ProgressListener;
            this.needPerformInspection(this, EventArgs.Empty );
        }

        private void inspectionStep_InspectionAborted (
            object sender, EventArgs e)
        {
            this.inspectionAborted (this, EventArgs.Empty);
        }

        /// <summary>
        /// Maps the confirmation page's cancel to a request to reselect the backup type.
        /// </summary>
        private void confirmationStep_Canceled(
            object sender, EventArgs e)
        {
            this.needSelectBackupType (this, EventArgs.Empty);
        }

        /// <summary>
        /// Same ordering as for inspection: the expansion page's listener becomes current before
        /// the event is raised.
        /// </summary>
        private void expansionStep_NeedPerformExpansion (
            object sender, EventArgs e)
        {
            this.progressListener =
                this.expansionStep.ProgressListener;
            this.needPerformExpansion(this, EventArgs.Empty );
        }

        private void expansionStep_ExpansionAborted(
            object sender, EventArgs e)
        {
            this.expansionAborted (this, EventArgs.Empty);
        }

        /// <summary>
        /// No-op targets registered in the constructor; being static, they keep no reference to an
        /// instance.
        /// </summary>
        private static void Fallback(object sender, EventArgs e)
        {
            // do nothing
        }

        private static void PathEventHandlerFallback(
            object sender, PathEventArgs e)
        {
            // do nothing
        }
    }
}
