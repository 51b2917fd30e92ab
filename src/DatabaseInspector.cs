/*
 * Opens a database directory and answers questions about it. The constructor resolves its root and
 * lib directories and estimates its revision, and the other members list workspaces or run
 * inspection procedures against the same path. Path problems and procedure failures reach callers
 * as CorruptDatabaseException carrying the depot path.
 */
using System;

using Agilent.B1500.Nls;
using Agilent.B1500.Renovation;

namespace Agilent.B1500.StaDaemon {
	public class DatabaseInspector {

		public struct WorkspaceInfo {
			public readonly string Id;
			public readonly string Name;
			public readonly string Creator;
			public readonly bool IsPrivate;

			/// <summary>
			/// Name and creator become empty when null, while id is stored as given.
			/// </summary>
			public WorkspaceInfo(string id, string name, string creator, bool isPrivate) {
				this.Id		= id;
				this.Name	= name != null ? name : string.Empty;
				this.Creator	= creator != null ? creator : string.Empty;
				this.IsPrivate	= isPrivate;
			}

			/// <summary>
			/// Retrieve is called before the fields are read. IsPrivate is true only for the exact
			/// string "true".
			/// </summary>
			public WorkspaceInfo(InfDatFile infDat) {
				infDat.Retrieve();
				this.Id		= infDat.ModuleId;
				this.Name	= infDat.Name;
				this.Creator	= infDat.Creator;
				this.IsPrivate	= infDat.AccessControl == "true";
			}
		}


		private RootDirectory			depot;
		private LibDirectory			lib;
		private RevisionInfo.Revisions	revision;


		public DatabaseInspector(string depotPath) {
			Construct( depotPath );
		}


		public string DepotPath {
			get { return depot.FullPath; }
		}

		public string LibraryPath {
			get { return lib.FullPath; }
		}

		public RevisionInfo.Revisions EstimatedRevision {
			get { return revision; }
		}

		public bool IsRevisionA_01_xx {
			get { return (revision == RevisionInfo.Revisions.A_01_xx); }
		}

		/// <summary>
		/// This is refused for A.01.xx and unknown revisions. The result has one slot per workspace
		/// directory, and a directory without an inf file leaves its slot at the default value,
		/// with null strings, rather than shortening the array.
		/// </summary>
		public WorkspaceInfo[] GetWorkspaceInfo() {
			VerifySupported( revision );
			LibDirectory			lib;
			string[]				workspaceDirs;

			lib			= new LibDirectory( depot );
			workspaceDirs	= lib.GetWorkspaceDirectoriesA_02_xx();

			int	count		= workspaceDirs.Length;
			WorkspaceInfo[] ret	= new WorkspaceInfo[count];
			for ( int i = 0; i < count; ++i ) {
				try {
					string			workspaceDir	= workspaceDirs[i];
					InfDatFile		infDat			= InfDatFile.FindIn( workspaceDir );
					if ( infDat == null ) {
						continue;
					}
					ret[i] = new WorkspaceInfo( infDat );
				}
				catch ( InfDatFileException idfe ) {
					throw new DatabaseInspectionException( depot.FullPath, idfe );
				}
			}
			return ret;
		}

		/// <summary>
		/// Any NlsException, ApplicationException or SystemException from the procedure becomes
		/// CorruptDatabaseException. Application errors pass only their text, and the others go as
		/// inner exceptions. Other exception types propagate unchanged.
		/// </summary>
		public void VerifyLibraryIsLoadable() {
			try {
				new LibraryInspectionProcedure( depot.FullPath ).Thread();
			}
			catch ( NlsException nlsExc ) {
				throw new CorruptDatabaseException( this.depot.FullPath, nlsExc );
			}
			catch ( ApplicationException appExc ) {
				throw new CorruptDatabaseException( this.depot.FullPath, appExc.ToString() );
			}
			catch ( SystemException sysExc ) {
				throw new CorruptDatabaseException( this.depot.FullPath, sysExc );
			}
		}

		/// <summary>
		/// This uses the same exception mapping as VerifyLibraryIsLoadable, applied to the
		/// compatibility procedure.
		/// </summary>
		public void VerifyDatabaseIsCompatible() {
			try {
				new DatabaseCompatibilityInspectionProcedure( depot.FullPath ).Thread();
			}
			catch ( NlsException nlsExc ) {
				throw new CorruptDatabaseException( this.depot.FullPath, nlsExc );
			}
			catch ( ApplicationException appExc ) {
				throw new CorruptDatabaseException( this.depot.FullPath, appExc.ToString() );
			}
			catch ( SystemException sysExc ) {
				throw new CorruptDatabaseException( this.depot.FullPath, sysExc );
			}
		}

		/// <summary>
		/// A null or empty path throws before any directory object is made. An IOPathException from
		/// resolving the directories or estimating the revision is reported as a corrupt database.
		/// </summary>
		private void Construct(string depotPath) {
			VerifyStringNotNull( depotPath );

			try {
				this.depot		= new RootDirectory( depotPath );
				this.lib		= new LibDirectory( this.depot );
				this.revision	= Preprocessor.EstimateDatabaseRevision( this.depot );
			}
			catch ( IOPathException iop ) {
				throw new CorruptDatabaseException( depotPath, iop );
			}
		}

		private static void VerifyStringNotNull(string s) {
			if ( s == null ) {
				throw new ArgumentNullException( "s" );
			}
			if ( s.Length == 0 ) {
				throw new ArgumentException( "s" );
			}
		}

		private static void VerifySupported(RevisionInfo.Revisions rev) {
			if ( rev == RevisionInfo.Revisions.A_01_xx || rev == RevisionInfo.Revisions.Unknown ) {
				throw new NotSupportedException();
			}
		}

	}
}
