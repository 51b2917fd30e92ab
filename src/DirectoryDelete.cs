/*
 * Deletes a set of folder trees file by file as a cancellable operation that reports progress. Top
 * folders that no longer exist are skipped. For each remaining folder, its direct files are
 * deleted first, then each subfolder recursively, then the emptied folder itself. Progress rises
 * by one per file and one per folder, the same total DirectoryCount gives, and Reported fires
 * after each file and each finished top folder. Run records system exceptions as a
 * DirectoryCopyException failure and always raises Completed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    public class DirectoryDelete : IPrimitiveOperation, IProgressReporter
    {
        private const string description = "Cleaning up...";

        private volatile bool abort;
        /// <summary>
        /// Volatile so GetProgress and GetFile called from another thread see the latest values.
        /// </summary>
        private volatile int progress;
        private volatile string file;
        private Exception failReason;                    // 例外要因(初期化時にnullを設定し、状態の確認はnullとの比較で行う)
        private event EventHandler onCompleted;
        private event EventHandler onReported;

        private string[] targetDirectorys;

        public DirectoryDelete(string[] targetDirectorys)
        {
            // Throws ArgumentNullException for a null array or null entry; an empty array deletes
            // nothing and succeeds.
            AssertNotNull(targetDirectorys);

            this.targetDirectorys = targetDirectorys;

            this.abort = false;
            this.progress = 0;
            this.file = string.Empty;
            this.failReason = null;

            this.onCompleted += new EventHandler(Fallback);
            this.onReported += new EventHandler(Fallback);
        }

        public event EventHandler Completed
        {
            add { this.onCompleted += value; }
            remove { this.onCompleted -= value; }
        }

        public event EventHandler Reported
        {
            add { this.onReported += value; }
            remove { this.onReported -= value; }
        }

        public bool IsSucceeded
        {
            get
            {
                return !IsFailed && !IsCanceled;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return !IsFailed && this.abort;
            }
        }

        public bool IsFailed
        {
            get
            {
                return this.failReason != null;
            }
        }

        public void Run()
        {
            try
            {
                // Any I/O error, such as a file in use or a read-only file, ends the run with the
                // tree partly deleted.
                Delete(this.targetDirectorys);
            }
            catch (SystemException ex)
            {
                this.failReason = new DirectoryCopyException(ex);
            }
            finally
            {
                this.onCompleted(this, EventArgs.Empty);
            }
        }

        public void Abort()
        {
            // Checked before each folder, after each file and after each subfolder; whatever was
            // deleted stays deleted.
            lock (this) { this.abort = true; }
        }

        public string GetDescription()
        {
            return description;
        }

        public int GetProgress()
        {
            return this.progress;
        }

        public string GetFile()
        {
            return this.file;
        }

        public Exception GetFailReason()
        {
            return this.failReason;
        }

        private void Delete(string[] targetDirectorys)
        {
            progress = 0;

            foreach (string targetDirectory in targetDirectorys)
            {
                // Missing top folders are skipped without error and without a Reported event.
                if (Directory.Exists(targetDirectory))
                {
                    Delete(targetDirectory);
                    onReported(this, EventArgs.Empty);
                }
            }
        }

        private void Delete(string targetDirectory)
        {
            // An abort returns before this folder is removed, so its parents stay too;
            // Directory.Delete below is not recursive and needs the folder empty.
            if (abort)
            {
                return;
            }

            string[] files = Directory.GetFiles(targetDirectory);
            foreach (string sourceFile in files)
            {
                // A file deleted when Abort arrives is gone but not counted or reported.
                File.Delete(sourceFile);

                if (abort)
                {
                    return;
                }

                this.progress++;        // 件数カウントアップ
                this.file = sourceFile; // ファイル名セット

                this.onReported(this, EventArgs.Empty);
            }

            // 下位フォルダ処理
            string[] sourceDirectorys = Directory.GetDirectories(targetDirectory);
            foreach (string sourceDir in sourceDirectorys)
            {
                Delete(sourceDir);

                if (abort)
                {
                    return;         // 中止要求
                }
            }
            // The folder is counted just before removal, matching the 1 DirectoryCount adds per
            // folder; if Directory.Delete throws, progress already includes it.
            progress++;
            Directory.Delete(targetDirectory);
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
