/*
 * Copies a set of folder trees into one destination folder as a cancellable operation that reports
 * progress. Run checks that every source and the destination exist and that the destination is
 * empty. It then builds the full list of source folders and refuses to copy when the destination
 * lies inside a source. Next it creates each top folder, runs a sharing script on it, and copies
 * files and subfolders recursively. Each folder entered and each file copied adds one to progress,
 * the same total DirectoryCount computes, and Reported fires after each file and each top folder.
 * Whatever the outcome, Completed fires, after which IsSucceeded, IsCanceled, IsFailed and
 * GetFailReason describe the result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    public class DirectoryCopy : IPrimitiveOperation, IProgressReporter
    {
        private const string description = "Copying...";

        /// <summary>
        /// Polled by CopySubDirectory before each folder, after each file and after each subfolder;
        /// once set, the copy stops where it is and leaves what was already copied in place.
        /// </summary>
        private volatile bool abort ;                       
        /// <summary>
        /// Example: a source holding two files and one subfolder with one file ends at 5, that is 1
        /// for the folder, 2 files, 1 for the subfolder and 1 file.
        /// </summary>
        private int progress;                   // コピーした件数
        private string file;                    // 進捗表示に使うファイル名
        private Exception failReason;           // 失敗の理由

        /// <summary>
        /// Every source folder and all folders below them, filled by CreateCopyDirectoryList before
        /// copying; CopySubDirectory copies only folders in it, so folders that appear in the
        /// sources after it was built are skipped.
        /// </summary>
        private StringCollection copyDirectoryList;
        private string[] sourceDirectoryList;
        private string destinationDirectory;
        private bool copyAttributes;

        public event EventHandler onCompleted;
        public event EventHandler onReported;

        public DirectoryCopy(string[] sourceDirectoryList, string destinationDirectory)
        {
            Construct(sourceDirectoryList, destinationDirectory, true);
        }

        /// <summary>
        /// With copyAttributes false, copied files are reset to Normal attributes and created
        /// folders keep the attributes Directory.CreateDirectory gives them.
        /// </summary>
        public DirectoryCopy(string[] sourceDirectoryList, string destinationDirectory, bool copyAttributes)
        {
            Construct(sourceDirectoryList, destinationDirectory, copyAttributes);
        }

        /// <summary>
        /// Throws ArgumentNullException when the source array, any of its entries or the
        /// destination is null. The no-op handlers let Run and Copy raise both events without a
        /// null check even when nobody subscribes.
        /// </summary>
        private void Construct(string[] sourceDirectoryList, string destinationDirectory, bool copyAttributes)
        {
            AssertNotNull(sourceDirectoryList);
            AssertNotNull(destinationDirectory);

            this.onCompleted += new EventHandler(Fallback);
            this.onReported += new EventHandler(Fallback);

            // Paths are normalized so that Contains checks against paths returned by
            // Directory.GetDirectories match exactly and Path.GetFileName yields the folder name.
            this.copyDirectoryList   = new StringCollection();
            this.sourceDirectoryList = new string[sourceDirectoryList.Length];
            for (int i = 0; i < sourceDirectoryList.Length; i++)
            {
                this.sourceDirectoryList[i] = Normalize(sourceDirectoryList[i]);
            }
            this.destinationDirectory = Normalize(destinationDirectory);

            this.abort      = false;
            this.progress   = 0;
            this.file       = string.Empty;
            this.failReason = null;
            this.copyAttributes = copyAttributes;
        }

        public event EventHandler Completed
        {
            add    { this.onCompleted += value; }
            remove { this.onCompleted -= value; }
        }
        public event EventHandler Reported
        {
            add    { this.onReported += value; }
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
                // Failure takes precedence: an aborted run that also failed reports IsFailed only.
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
                // The existence check runs first so a missing folder fails with its own "is not
                // found" message instead of whatever Directory.GetDirectories raises in the
                // emptiness check.
                AssertConsistnecy();
                AssertDestinationIsEmpty( destinationDirectory );
                Copy(sourceDirectoryList, destinationDirectory);
            }
            catch (DirectoryCopyException ex)
            {
                failReason = ex;
            }
            catch (NlsException ex)
            {
                failReason = ex;
            }
            catch (SystemException ex)
            {
                // Other system exceptions, such as the IOException Copy throws for a destination
                // inside a source, are wrapped, so every stored reason derives from NlsException.
                failReason = new DirectoryCopyException(ex);
            }
            finally
            {
                // Raised after failures and early stops too, so listeners must read IsFailed and
                // IsCanceled rather than assume success.
                onCompleted(this, EventArgs.Empty);
            }
        }

        public void Abort()
        {
            this.abort = true;      // Volatileに設定しているのでロック不要
        }
        public string GetDescription()
        {
            return description;
        }
        public Exception GetFailReason()
        {
            return this.failReason;
        }
        public int GetProgress()
        {
            return this.progress;
        }
        public string GetFile()
        {
            return this.file;
        }

        /// <summary>
        /// Turns a missing source or destination into a DirectoryCopyException carrying the
        /// not-found message.
        /// </summary>
        private void AssertConsistnecy()
        {
            try
            {
                AssertExisting(CreateDirectoryList());
            }
            catch(DirectoryNotFoundException ex)
            {
                throw new DirectoryCopyException(ex);
            }
        }

        private StringCollection CreateDirectoryList()
        {
            StringCollection result = new StringCollection();
            result.AddRange(this.sourceDirectoryList);
            result.Add(this.destinationDirectory);
            return result;
        }

        /// <summary>
        /// Throws for the first missing folder in list order, which is the sources in order and
        /// then the destination.
        /// </summary>
        private static void AssertExisting(StringCollection targetDirectoryList)
        {
            foreach (string targetDirectory in targetDirectoryList)
            {
                if (!Directory.Exists(targetDirectory))
                {
                    throw new DirectoryNotFoundException(targetDirectory + " is not found.");
                }
            }
        }

        private void Copy(string[] sourceDirectoryList, string destinationDirectory)
        {
            CreateCopyDirectoryList(sourceDirectoryList);
            // The list includes the sources themselves, so naming a source as destination also
            // ends here. Example: source C:\a with subfolder C:\a\b and destination C:\a\b throws
            // before anything is created.
            if (copyDirectoryList.Contains(destinationDirectory))
            {
                // 上位フォルダを下位にコピーすることになるので例外
                throw new IOException("The destination is included in the source.");
            }

            // コピー先にディレクトリを作成し、共有属性情報をセット
            foreach (string sourceDirectory in sourceDirectoryList)
            {
                // The top folder keeps its own name under the destination; Normalize removed any
                // trailing separator, which would otherwise make GetFileName return an empty name.
                string destinationDir = Path.Combine(destinationDirectory, Path.GetFileName(sourceDirectory));
                Directory.CreateDirectory(destinationDir);
                if (copyAttributes)
                {
                    File.SetAttributes(destinationDir, File.GetAttributes(sourceDirectory));
                }
                // Runs once per top folder only; subfolders created later by CopySubDirectory do
                // not get the script.
                SetSharedAccess(destinationDir);
            }

            // コピー実行
            progress = 0;
            foreach (string sourceDirectory in sourceDirectoryList)
            {
                CopySubDirectory(sourceDirectory, Path.Combine(destinationDirectory, Path.GetFileName(sourceDirectory)));
                // This Reported does not change progress; it fires after each whole tree,
                // including one cut short by an abort.
                this.onReported(this, EventArgs.Empty);
            }
        }

        private void CopySubDirectory(string sourceDirectory, string destinationDirectory)
        {
            // Also where an abort stops the recursion: a set flag returns before the folder is
            // created or counted.
            if (!copyDirectoryList.Contains(sourceDirectory) || abort)
            {
                return;     // コピー対象でない か 中止要求
            }

            // Top folders already exist from Copy, so this creates only subfolders, copying the
            // source folder's attributes when asked.
            if (!Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
                if (copyAttributes)
                {
                    File.SetAttributes(destinationDirectory, File.GetAttributes(sourceDirectory));
                }
            }

            // The folder itself counts as one step, matching the 1 DirectoryCount adds per folder.
            this.progress++;    // 件数カウントアップ

            string[] sourceFiles = Directory.GetFiles(sourceDirectory);     // 下位ファイル取得
            foreach (string sourceFile in sourceFiles)
            {
                string destinationFile = Path.Combine(destinationDirectory, Path.GetFileName(sourceFile));
                // Overwrites any file of the same name in the destination.
                File.Copy(sourceFile, destinationFile, true);

                if (!copyAttributes)
                {
                    // Without attribute copying, each copied file is set to Normal, clearing flags
                    // such as read-only and hidden.
                    File.SetAttributes(destinationFile, FileAttributes.Normal);
                }
 
                // Checked after the copy, so a file copied when Abort arrives stays on disk but is
                // not counted or reported.
                if (abort)
                {
                    return;     // 中止要求
                }

                this.progress++;        // 件数カウントアップ
                // GetFile returns this source path, not the destination path.
                this.file = sourceFile; // ファイル名セット

                this.onReported(this, EventArgs.Empty);
            }

            // 下位フォルダ処理
            string[] sourceDirectorys = Directory.GetDirectories(sourceDirectory);
            foreach (string sourceDir in sourceDirectorys)
            {
                CopySubDirectory(sourceDir, Path.Combine(destinationDirectory, Path.GetFileName(sourceDir)));

                // Stops looping over sibling folders once aborted, leaving the rest uncopied.
                if (abort)
                {
                    break;         // 中止要求
                }
            }
        }

        /// <summary>
        /// Cleared first so each run rebuilds the list from the current disk contents.
        /// </summary>
        private void CreateCopyDirectoryList(string[] sourceDirectoryList)
        {
            copyDirectoryList.Clear();
            foreach (string sourceDirectory in sourceDirectoryList)
            {
                CreateCopyDirectoryList(sourceDirectory);
            }
        }

        private void CreateCopyDirectoryList(string sourceDirectory)
        {
            // Each subfolder is added by AddRange and again by its own recursive call, so entries
            // repeat; the list is only queried with Contains, so repeats do not change which
            // folders are copied.
            copyDirectoryList.Add(sourceDirectory);
            string[] subDirectorys = Directory.GetDirectories(sourceDirectory);
            copyDirectoryList.AddRange(subDirectorys);
            foreach (string subDirectory in subDirectorys)
            {
                CreateCopyDirectoryList(subDirectory);
            }
        }

        /// <summary>
        /// Any file or subfolder directly in the destination fails the run before anything is
        /// copied.
        /// </summary>
        private static string AssertDestinationIsEmpty(string path)
        {
            if (Directory.GetDirectories(path).Length > 0) throw new DirectoryNotEmptyException();
            if (Directory.GetFiles(path).Length > 0) throw new DirectoryNotEmptyException();
            return path;
        }

        /// <summary>
        /// Blocks until the script exits without reading its exit code, so a script that reports
        /// failure does not stop the copy. Windows versions below 6.0 run the xp script, later ones
        /// the vista script.
        /// </summary>
        private static void SetSharedAccess(string path)
        {
            // バッチファイルが配置されたフォルダを取得
            string sharedAccessShDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // OSのバージョン情報取得
            Version vista_version = new Version(6, 0);

            // バッチファイル名作成
            string fileName = string.Format("set_shared_access_{0}.bat",
                Environment.OSVersion.Version < vista_version ? "xp" : "vista");

            // バッチファイルを実行
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.WorkingDirectory = sharedAccessShDir;        // 実行フォルダ
            startInfo.FileName = fileName;                         // 実行スクリプト
            startInfo.Arguments = Quote(path);                     // スクリプトの引数
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Wraps the path in double quotes so a path with spaces reaches the script as one
        /// argument.
        /// </summary>
        private static string Quote(string value)
        {
            return "\"" + value + "\"";
        }

        /// <summary>
        /// Rejects a null array or any null entry with ArgumentNullException; the object overload
        /// below checks a single value such as the destination.
        /// </summary>
        private static void AssertNotNull(object[] objs)
        {
            if (objs == null)               throw new ArgumentNullException();
            foreach (object o in objs) AssertNotNull(o);
        }

        private static void AssertNotNull(object obj)
        {
            if (obj == null)                throw new ArgumentNullException();
        }

        /// <summary>
        /// Drops a trailing separator: C:\data\db\ and C:\data\db both become C:\data\db. For a
        /// drive root such as C:\ the directory name is null and Path.Combine throws
        /// ArgumentNullException.
        /// </summary>
        private static string Normalize(string path)
        {
            return Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(path));
        }

        /// <summary>
        /// No-op handler subscribed in Construct so events can be raised without a null check.
        /// </summary>
        private static void Fallback(object sender, EventArgs args)
        {
        }

        private static void Fallback(object sender, ExceptionEventArgs args)
        {
        }
    }

    [Serializable]
    public class DirectoryCopyAbortedException : NlsException
    {
        public DirectoryCopyAbortedException()                                                          : base()
        {
        }
        protected DirectoryCopyAbortedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class DirectoryCopyException : NlsException
    {
        public DirectoryCopyException()                                                                 : base()
        {
        }
        public DirectoryCopyException(SystemException inner)                                            : base(inner)
        {
        }
        public DirectoryCopyException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base( info, context )
        {
        }

        /// <summary>
        /// Fills the message's single argument with the inner exception's message, or an empty
        /// string when there is no inner exception.
        /// </summary>
        protected override NlsMessage CreateNlsMessage(string key)
        {
            return new NlsMessage(key, new object[1] { InnerException == null ? string.Empty : InnerException.Message });
        }
    }

} // Agilent.B1500.StaDaemon
