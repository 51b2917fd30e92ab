/*
 * Counts the folders and files under a set of folders so a progress bar can be scaled before a
 * copy. Each folder counts as one plus its direct files, summed recursively. This matches the
 * steps DirectoryCopy and DirectoryDelete add to their progress. Run stores the total in Count,
 * records any system exception as the failure reason and raises Completed in every case, while
 * Abort stops the walk early.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    public class DirectoryCount : IPrimitiveOperation, IProgressReporter
    {
        private const string description = "Preparing...";

        private volatile bool abort;
        private volatile int count;
        private Exception failReason;                    // 例外要因(初期化時にnullを設定し能の確認はnullとの比較で行う)
        private event EventHandler onCompleted;
        private event EventHandler onReported;

        private string[] targetDirectorys;

        public DirectoryCount(string[] targetDirectorys)
        {
            // Throws ArgumentNullException for a null array or null entry; an empty array gives a
            // count of 0 and succeeds.
            AssertNotNull(targetDirectorys);

            this.targetDirectorys = targetDirectorys;

            this.abort = false;
            this.count = 0;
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

        public int Count
        {
            get { return this.count; }
        }

        public void Run()
        {
            try
            {
                // A missing folder makes Directory.GetDirectories throw, and the whole run fails
                // rather than skipping that folder.
                this.count = CountUp(this.targetDirectorys);
            }
            catch (SystemException ex)
            {
                // Wrapped in DirectoryCopyException, whose message carries the inner exception's
                // message.
                this.failReason = new DirectoryCopyException(ex);
            }
            finally
            {
                this.onCompleted(this, EventArgs.Empty);
            }
        }

        public void Abort()
        {
            this.abort = true;              // Volatileに設定しているのでロック不要
        }

        public string GetDescription()      // インタフェイスをimplementするにはpublicにする必要がある。
        {
            return description;
        }

        public int GetProgress()            // このクラスの場合は何もしない
        {
            return 0;
        }

        public Exception GetFailReason()    // Runメソッド内で例外(failReason=ex)を設定
        {
            return this.failReason;
        }

        private int CountUp(string[] targetDirectorys)
        {
            int count = 0;
            foreach (string targetDirectory in targetDirectorys)
            {
                count += CountUp(targetDirectory);
            }
            return count;
        }

        /// <summary>
        /// Example: a folder holding two files and one subfolder with one file gives 1 + (1 + 1) +
        /// 2 = 5.
        /// </summary>
        private int CountUp(string targetDirectory)
        {
            if (abort)
            {
                return 0;   // 中止要求
            }

            int count = 1;  // targetDirectory [case:フォルダ変化]

            string[] subDirectorys = Directory.GetDirectories(targetDirectory); // 下位フォルダ取得
            foreach (string subDirectory in subDirectorys)
            {
                count += CountUp(subDirectory);

                // An abort inside a subfolder discards this folder's partial total, so a canceled
                // run's Count is not a usable total.
                if (abort)
                {
                    return 0;   // 中止要求
                }
            }

            // Files are counted after subfolders; the copy handles files first, but the total is
            // the same.
            string[] files = Directory.GetFiles(targetDirectory);
            count += files.Length;

            return count;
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
