/*
 * Checks a backup listing, fed one entry path at a time through Inspect, for the files a database
 * lib directory must or must not hold, and estimates the database version from lib/.A.* entry
 * names. Inspect records presence flags relative to the root taken from the entry ending in lib,
 * so that entry has to come before the files under it. VerifySucceeded then throws on a deletion
 * marker, a missing or intermingled file, or a version newer than this product. Inspector state
 * only accumulates and is never reset.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Agilent.B1500.StaDaemon {

	internal class DatabaseEntryInspector {
		/// <summary>
		/// These file names are looked up on disk in the root beside lib. The first makes any
		/// listed lib file count as intermingled, and the second marks a partially deleted backup.
		/// </summary>
		public const string DirFile		= "dir";
		public const string DeletionFile	= ".deleted";

		private const string LibDirectory	= "lib";
		private const string HardwareProfile	= "lib/$273d30b6";
		private const string CommonProfile	= "lib/$cb88809e";
		private const string PrivateProfile	= "lib/$e6eb195e";
		private const string FmcLst		= "lib/fmc.lst";
		private const string FmlLst		= "lib/fml.lst";
		private const string MasterDb		= "lib/master.db";
		private const string VersionFileHead	= "lib/.A.";

		private class ProductVersionFormatException : ApplicationException {
			public ProductVersionFormatException(SystemException inner)
				: base( "Not a product version.", inner ) { }
		}

		private string rootDir;
		private bool dirFileExists;
		private bool libDirectoryExists;
		private bool hardwareProfileExists;
		private bool commonProfileExists;
		private bool privateProfileExists;
		private bool fmcLstExists;
		private bool fmlLstExists;
		private bool masterDbExists;
		private bool deleted;
		private Version estimatedVersion;

		public DatabaseEntryInspector() {
			this.rootDir		= string.Empty;
			this.dirFileExists	= false;
			this.libDirectoryExists	= false;
			this.hardwareProfileExists = false;
			this.commonProfileExists = false;
			this.privateProfileExists = false;
			this.fmcLstExists	 = false;
			this.fmlLstExists	 = false;
			this.masterDbExists	 = false;
			this.deleted		= false;
			// 1.0 is the baseline: VerifyVersion ignores a major version of 1, so a listing
			// without version files passes.
			this.estimatedVersion	= new Version( 1, 0 );
		}

		public string RootDirectory {
			get { return this.rootDir; }
		}

		public void VerifySucceeded() {
			VerifyDirectoryContents();
			VerifyVersion();
		}

		public void Inspect(string entry) {
			// Backslashes become '/' and one trailing separator is removed, so "x\lib\" and
			// "x/lib" are both seen as the lib directory, and root and entries are compared alike.
			entry = entry.Replace( "\\", "/" );
			if ( entry.EndsWith( "/" ) ) {
				entry = entry.Remove( entry.Length - 1, 1 );
			}
			// Each entry ending in "lib" sets the root, a later one replacing an earlier one;
			// entries listed before the first are ignored because libDirectoryExists is still false.
			if ( entry.EndsWith( LibDirectory ) ) {
				// For "x/lib" the root is "x", and for a bare "lib" it is empty.
				this.rootDir		= Path.GetDirectoryName( entry );
				this.libDirectoryExists	= true;
				if ( File.Exists( Path.Combine( rootDir, DeletionFile ) ) ) {
					this.deleted = true;
				}
				if ( File.Exists( Path.Combine( rootDir, DirFile ) ) ) {
					this.dirFileExists = true;
				}
			}
			else {
				// Entries must contain the root; the root plus one separator is removed, so
				// "root\lib\fmc.lst" matches FmcLst. An empty root, of a lib at the top, has no
				// separator after it.
				if ( this.libDirectoryExists && entry.IndexOf( rootDir.Replace( "\\", "/" ) ) >= 0 ) {
					entry = entry.Remove( 0, rootDir.Length == 0 ? 0 : rootDir.Length + 1 );

					if ( entry == HardwareProfile ) {
						this.hardwareProfileExists = true;
					}
					else if ( entry == CommonProfile ) {
						this.commonProfileExists = true;
					}
					else if ( entry == PrivateProfile ) {
						this.privateProfileExists = true;
					}
					else if ( entry == FmcLst ) {
						this.fmcLstExists = true;
					}
					else if ( entry == FmlLst ) {
						this.fmlLstExists = true;
					}
					else if ( entry == MasterDb ) {
						this.masterDbExists = true;
					}
					else if ( entry.StartsWith( VersionFileHead ) ) {
						try {
							Version ver = ParseAsProductVersion( entry.Remove( 0, VersionFileHead.Length ) );
							if ( this.estimatedVersion < ver ) {
								this.estimatedVersion = ver;
							}
						}
						catch ( ProductVersionFormatException ) {
						}
					}
				}
			}

		}

		/// <summary>
		/// The deletion marker is checked first and wins over every other problem. With the dir
		/// marker present, any of the six lib files makes the backup intermingled. Without it, lib
		/// and the three profiles are required, plus fml.lst when master.db is listed or fmc.lst
		/// when it is not. For example, lib, the three profiles and master.db without fml.lst
		/// throws for FmlLst.
		/// </summary>
		private void VerifyDirectoryContents() {
			if ( this.deleted ) {
				throw new PartiallyDeletedBackupException();
			}
			if ( this.dirFileExists ) {
				if ( this.hardwareProfileExists ) {
					throw new IntermingledBackupContentException( HardwareProfile );
				}
				if ( this.commonProfileExists ) {
					throw new IntermingledBackupContentException( CommonProfile );
				}
				if ( this.privateProfileExists ) {
					throw new IntermingledBackupContentException( PrivateProfile );
				}
				if ( this.fmcLstExists ) {
					throw new IntermingledBackupContentException( FmcLst );
				}
				if ( this.fmlLstExists ) {
					throw new IntermingledBackupContentException( FmlLst );
				}
				if ( this.masterDbExists ) {
					throw new IntermingledBackupContentException( MasterDb );
				}
			}
			else {
				if ( !this.libDirectoryExists ) {
					throw new BackupContentNotFoundException( LibDirectory );
				}
				if ( !this.hardwareProfileExists ) {
					throw new BackupContentNotFoundException( HardwareProfile );
				}
				if ( !this.commonProfileExists ) {
					throw new BackupContentNotFoundException( CommonProfile );
				}
				if ( !this.privateProfileExists ) {
					throw new BackupContentNotFoundException( PrivateProfile );
				}
				if ( this.masterDbExists ) {
					if ( !this.fmlLstExists ) {
						throw new BackupContentNotFoundException( FmlLst );
					}
				}
				else {
					if ( !this.fmcLstExists ) {
						throw new BackupContentNotFoundException( FmcLst );
					}
				}
			}
		}

		private void VerifyVersion() {
			// Only versions above major 1 are compared with this product's version. An estimate of
			// 3.10 against a product of 3.5 throws, while 3.5 against 3.5 passes.
			if ( this.estimatedVersion.Major > 1 ) {
				if ( this.estimatedVersion > GetProductVersion() ) {
					throw new DatabaseVersionNotSupportedException( "A." + this.estimatedVersion.ToString() );
				}
			}
		}

		/// <summary>
		/// Only the product major and minor parts are kept, so the comparison ignores build and
		/// revision on both sides.
		/// </summary>
		private static Version GetProductVersion() {
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo( Assembly.GetCallingAssembly().Location );
			return new Version( fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart );
		}

		/// <summary>
		/// Parse failures become ProductVersionFormatException, which Inspect catches to skip the
		/// entry, and build and revision are dropped. ArgumentNullException is rethrown unchanged
		/// and has to be caught before ArgumentException, from which it derives.
		/// </summary>
		private static Version ParseAsProductVersion(string value) {
			try {
				Version ver = new Version( value );
				return new Version( ver.Major, ver.Minor );
			}
			catch ( FormatException formatExc ) {
				throw new ProductVersionFormatException( formatExc );
			}
			catch ( ArgumentOutOfRangeException argRangeExc ) {
				throw new ProductVersionFormatException( argRangeExc );
			}
			catch ( ArgumentNullException ) {
				throw;
			}
			catch ( ArgumentException argExc ) {
				throw new ProductVersionFormatException( argExc );
			}
		}
	}
}
