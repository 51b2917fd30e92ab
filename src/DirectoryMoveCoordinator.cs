/*
 * Moves folders by chaining three operations behind one modal progress dialog: count, copy, then
 * delete. Start builds the dialog and the count, which begins only once the dialog is shown. Each
 * completion handler checks its step's state and either raises Failed and hides the dialog, hides
 * it silently, or asks the user and starts the next step on the same dialog. After the copy, the
 * user is offered deletion of the sources when it succeeded or of the partial destination folders
 * when it was canceled. Succeeded fires after a successful copy, before deletion is asked.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    public class DirectoryMoveCoordinator
    {
        private const string UITitle = "EasyEXPERT Database Move Progress";

        private string[] sourcePaths;
        private string destinationPath;
        private PrimitiveOperationUI gui;
        /// <summary>
        /// Each coordinator is created only when its step begins, so copyCoord and deleteCoord stay
        /// null until then.
        /// </summary>
        private PrimitiveOperationCoordinator countCoord;
        private PrimitiveOperationCoordinator copyCoord;
        private PrimitiveOperationCoordinator deleteCoord;
        private event EventHandler onSucceeded;
        private event ExceptionEventHandler onFailed;

        public DirectoryMoveCoordinator(string[] sourcePaths, string destinationPath)
        {
            AssertNotNull(sourcePaths);
            AssertNotNull(destinationPath);
            this.sourcePaths = sourcePaths;
            this.destinationPath = destinationPath;
            this.gui = null;
            this.countCoord = null;
            this.copyCoord = null;
            this.deleteCoord = null;
            // No-op handlers let the steps raise both events without a null check.
            this.onSucceeded += new EventHandler(Fallback);
            this.onFailed += new ExceptionEventHandler(Fallback);
        }

        public event EventHandler      Succeeded { add { this.onSucceeded += value; } remove { this.onSucceeded -= value; } }
        public event ExceptionEventHandler Failed    { add { this.onFailed    += value; } remove { this.onFailed    -= value; } }

        public void Start()
        {
            gui = new PrimitiveOperationUI(UITitle);
            countCoord = new PrimitiveOperationCoordinator(new DirectoryCount(sourcePaths), gui);
            countCoord.Completed += countCoord_Completed;
            // The count starts once the dialog is up: a step that fails at once would otherwise
            // hide the dialog before ShowDialog shows it, and it would stay open.
            gui.Shown += gui_Shown;
            gui.ShowDialog();
        }

        private void gui_Shown(object sender, EventArgs e)
        {
            countCoord.Start();
        }

        /// <summary>
        /// Reached only after a successful or canceled copy: a canceled copy leaves partial trees
        /// in the destination, so those are offered for deletion, while a successful one offers the
        /// sources.
        /// </summary>
        private string[] GetDeletePaths()
        {
            if (!copyCoord.IsSucceeded) return CreateDestinationPaths();
            else                        return sourcePaths;
        }

        /// <summary>
        /// Example: source C:\data\db1 with destination D:\backup maps to D:\backup\db1, the folder
        /// DirectoryCopy creates for it.
        /// </summary>
        private string[] CreateDestinationPaths()
        {
            string[] paths = new string[sourcePaths.Length];
            for (int i = 0; i < sourcePaths.Length; ++i)
            {
                paths[i] = Path.Combine(destinationPath, Path.GetFileName(sourcePaths[i]));
            }
            return paths;
        }

        /// <summary>
        /// Keeps the given order and drops folders that do not exist at the time of the call.
        /// </summary>
        private string[] GetExistsDirectorys(string[] directorys)
        {
            StringCollection collections = new StringCollection();
            foreach (string directory in directorys)
            {
                if ( Directory.Exists(directory) )
                {
                    collections.Add(directory);
                }
            }
            string[] exists = new string[collections.Count];
            collections.CopyTo(exists, 0);
            return exists;

        }

        private delegate DialogResult ShowConfirmDelegate(string message);

        private DialogResult ShowConfirm(string message)
        {
            // The completions run on the workers' threads; the box is shown on the dialog's thread.
            if (gui.InvokeRequired)
            {
                // Invoke blocks the worker thread until the user answers, so the next step starts
                // only after the choice.
                return (DialogResult) gui.Invoke(new ShowConfirmDelegate(ShowConfirm), new object[] { message });
            }
            return MessageBox.Show(gui, message, "Confirm", MessageBoxButtons.OKCancel);
        }

        /// <summary>
        /// The listed folders are full destination paths, each on its own line in single quotes.
        /// </summary>
        private string CreateReplaceMessage(string[] folders)
        {
            // メッセージ作成(フォルダリストに相当する部分)
            string message = "This folder already contains a folder named." + Environment.NewLine;
            foreach (string folder in folders)
            {
                message = message + " '" + folder + "' " + Environment.NewLine;
            }
            message += Environment.NewLine;

            // メッセージ作成(それ以外)
            message +=
                "If the files in existing folder have the same name as files in the folder you are moving, they will be replaced. " + Environment.NewLine +
                "Do you still want to move the folder?";

            return message;
        }

        private string CreateDeleteMessage(string[] folders)
        {
            // メッセージ作成(フォルダリストに相当する部分)
            string message = "Are you sure you want to remove the folders?" + Environment.NewLine;
            foreach (string folder in folders)
            {
                message = message + " '" + folder + "' " + Environment.NewLine;
            }

            return message;
        }

        /// <summary>
        /// Failure hides the dialog and raises Failed, success scales the progress bar and moves on
        /// to the copy, and a cancel hides the dialog without an event.
        /// </summary>
        private void countCoord_Completed(object sender, EventArgs e)
        {
            if (countCoord.IsFailed)
            {
                gui.HideDialog();
                this.onFailed( this, new ExceptionEventArgs(countCoord.GetFailReason()) );
            }
            else if (countCoord.IsSucceeded)
            {
                DirectoryCount directoryCount = countCoord.PrimitiveOperation as DirectoryCount;
                // The count scales the bar shared by copy and delete, whose progress counts the
                // same steps.
                if (directoryCount != null) gui.EnableProgress(directoryCount.Count);

                // Only destination top folders that already exist are listed; answering Cancel
                // hides the dialog without starting the copy.
                string[] destinationExists = GetExistsDirectorys(CreateDestinationPaths());

                if (destinationExists.Length == 0 || ShowConfirm(CreateReplaceMessage(destinationExists)) == DialogResult.OK)
                {
                    this.copyCoord = new PrimitiveOperationCoordinator(new DirectoryCopy(sourcePaths, destinationPath), gui);
                    this.copyCoord.Completed += copyCoord_Completed;
                    this.copyCoord.Start();
                }
                else
                {
                    gui.HideDialog();
                }
            }
            else
            {
                gui.HideDialog();
            }
        }

        private void copyCoord_Completed(object sender, EventArgs e)
        {
            if (copyCoord.IsFailed)
            {
                gui.HideDialog();
                this.onFailed(this, new ExceptionEventArgs(copyCoord.GetFailReason()));
            }
            else
            {
                // Succeeded is raised before the user decides on deletion, so it fires even if the
                // sources are then kept.
                if (this.copyCoord.IsSucceeded) this.onSucceeded(this, EventArgs.Empty);

                // 移動元を削除してよければ削除（移動完了）する。
                if (ShowConfirm(CreateDeleteMessage(GetExistsDirectorys(GetDeletePaths()))) == DialogResult.OK)
                {
                    // GetDeletePaths is read again here without filtering; DirectoryDelete skips
                    // folders that no longer exist.
                    this.deleteCoord = new PrimitiveOperationCoordinator(new DirectoryDelete(GetDeletePaths()), gui);
                    this.deleteCoord.Completed += deleteCoord_Completed;
                    this.deleteCoord.Start();
                }
                else
                {
                    gui.HideDialog();
                }
            }
        }

        private void deleteCoord_Completed(object sender, EventArgs e)
        {
            // The dialog closes whether the delete succeeded, was canceled or failed; only a
            // failure raises an event.
            gui.HideDialog();
            if (deleteCoord.IsFailed)
            {
                this.onFailed(this, new ExceptionEventArgs(deleteCoord.GetFailReason()));
            }
        }

        private static void AssertNotNull(object[] objs)
        {
            if (objs == null) throw new ArgumentNullException();
            foreach (object o in objs) AssertNotNull(o);
        }

        private static void AssertNotNull(object obj)
        {
            if (obj == null) throw new ArgumentNullException();
        }

        private static void Fallback(object sender, EventArgs args)
        {
        }

        private static void Fallback(object sender, ExceptionEventArgs args)
        {
        }

    }

} // Agilent.B1500.StaDaemon
