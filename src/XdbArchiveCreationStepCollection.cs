/*
 * Step requests flow to the coordinator, and the coordinator's calls flow back to the steps. The
 * path selection step raises the summary request and the chosen path, and the creation step raises
 * begin and abort. Each is re-raised through a private delegate field to whoever subscribed to the
 * interface events. In the other direction, SetDatabaseSummary and ProgressListener pass the
 * coordinator's calls on to the step that owns the matching control.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    /// <summary>
    /// Adapts the two XDB backup wizard steps to IXdbArchiveCreationCoordinatorUI. Step events are
    /// raised again with this object as sender, so subscribers never see the individual steps.
    /// </summary>
    public class XdbArchiveCreationStepCollection :
        IXdbArchiveCreationCoordinatorUI
    {
        /// <summary>
        /// These are the backing delegates for the explicit event accessors below; only the private
        /// forwarding handlers invoke them.
        /// </summary>
        private EventHandler needShowDatabaseSummary;
        private PathEventHandler pathSelected;
        private EventHandler needBeginCreation;
        private EventHandler creationAborted;

        // steps
        private BackupPathSelectionStep pathSelectionStep;
        /// <summary>
        /// Both steps are created and owned here. FirstStep exposes only the path selection step,
        /// and the wizard reaches the creation step through NextStep.
        /// </summary>
        private XdbArchiveCreationStep creationStep;

        public event EventHandler NeedShowDatabaseSummary
        {
            add
            {
                // Add and remove lock this instance, so concurrent subscriptions cannot lose an
                // update to the delegate field; the forwarding handlers read the field without the
                // lock.
                System.Threading.Monitor.Enter(this);
                this.needShowDatabaseSummary += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needShowDatabaseSummary -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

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

        public event EventHandler NeedBeginCreation
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.needBeginCreation += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needBeginCreation -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler CreationAborted
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.creationAborted += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.creationAborted -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public XdbArchiveCreationStepCollection()
        {
            this.pathSelectionStep = new BackupPathSelectionStep();
            this.creationStep = new XdbArchiveCreationStep();

            // The steps are subscribed before the fallbacks are installed, because the fallbacks
            // go on this object's fields, not on the steps.
            this.pathSelectionStep.NeedShowDatabaseSummary += new EventHandler(
                pathSelectionStep_NeedShowDatabaseSummary);
            this.pathSelectionStep.PathSelected += new PathEventHandler(
                pathSelectionStep_PathSelected);
            // The creation step maps these two events onto its inspection events, so the handlers
            // actually sit on NeedPerformInspection and InspectionAborted.
            this.creationStep.NeedBeginCreation += new EventHandler(
                creationStep_NeedBeginCreation);
            this.creationStep.CreationAborted += new EventHandler(
                creationStep_CreationAborted);

            // Next of the path selection (which raises PathSelected first) starts the creation.
            this.pathSelectionStep.NextStep = this.creationStep;

            // install fallback handlers
            // The forwarding handlers below invoke these without a null check, so each keeps a
            // no-op subscriber.
            this.needShowDatabaseSummary += new EventHandler(
                Fallback );
            this.pathSelected += new PathEventHandler(
                PathEventHandlerFallback );
            this.needBeginCreation += new EventHandler(
                Fallback );
            this.creationAborted += new EventHandler(
                Fallback );
        }

        /// <summary>
        /// The wizard is started from this step; the creation step is reached only through the path
        /// selection step's Next.
        /// </summary>
        public WizardStep FirstStep
        {
            get { return this.pathSelectionStep; }
        }

        /// <summary>
        /// Only the creation step reports progress, so this is always its control.
        /// </summary>
        public IProgressListener ProgressListener
        {
            get { return this.creationStep.ProgressListener; }
        }

        /// <summary>
        /// Shows the summary dialog over the path selection step; the call returns when the user
        /// closes it.
        /// </summary>
        public void SetDatabaseSummary(
            string path,
            DatabaseInspector.WorkspaceInfo [] workspaces)
        {
            // Runs on the caller's thread; the coordinator calls it from its summary handler,
            // which this class raised from the step's request.
            this.pathSelectionStep.SetDatabaseSummary(
                path, workspaces);
        }

        private void pathSelectionStep_NeedShowDatabaseSummary(
            object sender, EventArgs e)
        {
            // The step's EventArgs is dropped and EventArgs.Empty is sent, while PathSelected
            // below passes its PathEventArgs through so the chosen path reaches subscribers
            // unchanged.
            this.needShowDatabaseSummary(this, EventArgs.Empty);
        }

        private void pathSelectionStep_PathSelected(
            object sender, PathEventArgs e)
        {
            this.pathSelected(this, e);
        }

        private void creationStep_NeedBeginCreation(
            object sender, EventArgs e)
        {
            // The coordinator answers this by starting its worker, which then reports through
            // ProgressListener, the creation step's control.
            this.needBeginCreation(this, EventArgs.Empty);
        }

        private void creationStep_CreationAborted(
            object sender, EventArgs e)
        {
            // The abort is forwarded at once on the thread that raised it, so a worker may still
            // be writing while subscribers handle it.
            this.creationAborted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Two fallbacks are needed because EventHandler and PathEventHandler take different
        /// argument types.
        /// </summary>
        private static void Fallback(object sender, EventArgs e)
        {
            // do nothing
        }

        private static void PathEventHandlerFallback(object sender, PathEventArgs e)
        {
            // do nothing
        }
    }
}
