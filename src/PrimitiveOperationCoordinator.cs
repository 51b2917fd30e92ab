/*
 * Runs one IPrimitiveOperation on its own worker thread while a PrimitiveOperationUI dialog shows
 * its description and progress and offers cancel. Start prepares the dialog and starts the thread.
 * Progress reports go to the dialog, a cancel click asks the operation to abort, and completion
 * resets the cursor and is passed on through Completed. The outcome is read back from the
 * operation through IsSucceeded, IsCanceled, IsFailed and GetFailReason.
 */
using System;
using System.Threading;
using System.Windows.Forms;


namespace Agilent.B1500.StaDaemon
{
    public class PrimitiveOperationCoordinator
    {
        private IPrimitiveOperation operation;
        private PrimitiveOperationUI gui;
        private Thread workerThread;

        public PrimitiveOperationCoordinator(IPrimitiveOperation operation, PrimitiveOperationUI gui)
        {
            AssertNotNull(operation);
            AssertNotNull(gui);

            this.operation = operation;
            this.operation.Completed	+= new EventHandler(operation_Completed);
            this.operation.Reported		+= new EventHandler(operation_Reported);

            this.gui = gui;
            this.gui.Canceled	+= new EventHandler(gui_Canceled);

            // The thread is created once, here, so Start may be called only once; starting a
            // Thread twice throws ThreadStateException.
            this.workerThread = new Thread(operation.Run);
        }

        public bool IsSucceeded
        {
            get
            {
                return this.operation.IsSucceeded;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return this.operation.IsCanceled;
            }
        }

        public bool IsFailed
        {
            get
            {
                return this.operation.IsFailed;
            }
        }

        public IPrimitiveOperation PrimitiveOperation
        {
            get
            {
                return this.operation;
            }
        }

        public event EventHandler Completed
        {
            add
            {
                onCompleted += value;
            }
            remove
            {
                onCompleted -= value;
            }
        }

        /// <summary>
        /// The dialog is reset and given its description before the thread starts, so Initialize
        /// cannot reset a progress value the operation has already reported.
        /// </summary>
        public void Start()
        {
            this.gui.Initialize();
            this.gui.SetDescription(this.operation.GetDescription());
            this.workerThread.Start();
        }

        public Exception GetFailReason()
        {
            return this.operation.GetFailReason();
        }
        
        /// <summary>
        /// Called from the worker thread that raised Completed, not the UI thread; the subscribers
        /// run there, and the cursor is reset on the dialog's UI thread.
        /// </summary>
        private void operation_Completed(object sender, EventArgs e)
        {
            if (this.gui.InvokeRequired)
            {
                this.gui.Invoke(new MethodInvoker(this.ResetCursor));
            }
            else
            {
                this.ResetCursor();
            }
            // Subscribers are raised only after the cursor reset has run on the dialog's thread.
            this.onCompleted(this, EventArgs.Empty);
        }

        private void ResetCursor()
        {
			this.gui.Cursor = Cursors.Default;
        }

        private void operation_Reported(object sender, EventArgs e)
        {
            // The current value is pulled from the operation on each report; SetProgress moves it
            // to the dialog thread and keeps it within the bar's range.
            this.gui.SetProgress(this.operation.GetProgress());
        }

        private void gui_Canceled(object sender, EventArgs e)
        {
            // Cancel is acted on only while the worker runs, so a click after it has ended does
            // nothing. Disabling the button blocks repeated Abort calls, and the wait cursor stays
            // until operation_Completed resets it.
            if (this.workerThread.IsAlive)
            {
                this.gui.Cursor = Cursors.WaitCursor;
                this.gui.DisableCancelOperation();
                this.operation.Abort();
            }
        }

        private static void AssertNotNull(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException();
            }
        }

        private event EventHandler onCompleted;
    }
}
