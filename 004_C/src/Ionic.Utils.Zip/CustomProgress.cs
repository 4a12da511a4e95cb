using System;

namespace Ionic.Utils.Zip
{
	/// <summary>
	/// Provides information about the progress of a zip operation.
	/// </summary>
	public class ZipProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Returns the total number of entries to be processed in the archive.
		/// </summary>
		public int EntriesTotal
		{
			get { return _entriesTotal; }
		}

		/// <summary>
		/// Returns the name of the last entry that was processed in the archive.
		/// </summary>
		public String NameOfLatestEntry
		{
			get { return _nameOfLatestEntry; }
		}

		/// <summary>
		/// The application can set this property to true from within an event handler.
		/// Once set to true, it stays true.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set 
			{ 
				// Once true, any later assignment of false is ignored, so no subsequent handler or
				// assignment can clear a cancellation already requested.
				_cancel = (_cancel) ? true : value;
			}
		}


		/// <summary>
		/// Internal, so only this assembly creates these arguments; the total and entry name are
		/// fixed here, since their properties have no setters.
		/// </summary>
		internal ZipProgressEventArgs(int entriesTotal, String lastEntry)
		{
			_entriesTotal = entriesTotal;
			_nameOfLatestEntry = lastEntry;
		}

		private int _entriesTotal; 
		/// <summary>
		/// Starts false; only the Cancel setter changes it, and never back to false.
		/// </summary>
		private bool _cancel;
		private String _nameOfLatestEntry;
	}


	/// <summary>
	/// Provides information about the progress of a save operation, either from 
	/// ZipFile.Save() or ZipFile.SaveAndClose().
	/// </summary>
	public class SaveProgressEventArgs : ZipProgressEventArgs
    {
		/// <summary>
		/// Returns the number of entries that have been saved so far during an
		/// operation.
		/// </summary>
		public int EntriesSaved
		{
			get { return _entriesSaved; }
		}
		/// <summary>
		/// The saved count is stored as passed, with no check against the total.
		/// </summary>
		internal SaveProgressEventArgs(int entriesTotal, int entriesSaved, String lastEntry) :
			base(entriesTotal, lastEntry)
		{
			_entriesSaved = entriesSaved;
		}
		private int _entriesSaved;
	}


	/// <summary>
	/// Provides information about the progress of an extract operation.
	/// </summary>
	public class ExtractProgressEventArgs : ZipProgressEventArgs 
	{
		/// <summary>
		/// Returns the number of entries that have been successfully extracted so far 
		/// in an Extract operation.
		/// </summary>
		public int EntriesExtracted
		{
			get { return _entriesExtracted; }
		}

		/// <summary>
		/// Returns whether existing files in the extract location are to be overwritten.
		/// </summary>
		public bool Overwrite
		{
			get { return _overwrite; }
		}

		/// <summary>
		/// Returns the directory into which the archive contents will be extracted.
		/// </summary>
		public String ExtractLocation
		{
			get { return _target; }
		}


		/// <summary>
		/// The count is stored as given, with no check against entriesTotal; wantOverwrite is last
		/// here but is kept in _overwrite.
		/// </summary>
		internal ExtractProgressEventArgs(int entriesTotal, int entriesExtracted, String lastEntry, 
			String extractLocation, bool wantOverwrite)
			: base(entriesTotal, lastEntry)
		{
			_entriesExtracted = entriesExtracted;
			_overwrite = wantOverwrite;
			// ExtractLocation reads this field back unchanged.
			_target = extractLocation;
		}

		private int _entriesExtracted;
		private bool _overwrite;
		private String _target;
	}


	/// <summary>
	/// Provides information about the the start of SaveAndClose() or Save().
	/// </summary>
	public class SaveEventArgs : EventArgs
	{
		/// <summary>
		/// Returns the name of the archive being saved.
		/// </summary>
		public String ArchiveName
		{
			get { return _name; }
		}

		internal SaveEventArgs(String archiveName)
		{
			_name = archiveName;
		}

		private String _name;
	}


    /// <summary>
    /// Provides information about the start of an Extract().
    /// </summary>
    public class ExtractEventArgs : EventArgs
    {
        /// <summary>
        /// Returns the name of the archive being extracted.
        /// </summary>
        public String ArchiveName
        {
            get { return _name; }
        }

		/// <summary>
		/// Returns the directory the archive is being extracted to.
		/// </summary>
		public String ExtractLocation
		{
			get { return _target; }
		}

		/// <summary>
		/// Returns whether or not we should overwrite existing files on disk
		/// that collide with files in the archive.
		/// </summary>
		public bool Overwrite
		{
			get { return _overwrite; }
		}

		/// <summary>
		/// Values are stored unchecked and cannot change afterwards, because the properties are
		/// read-only.
		/// </summary>
		internal ExtractEventArgs(String archiveName, String extractLocation, bool wantOverwrite)
        {
			_name = archiveName;
			_target = extractLocation;
			_overwrite = wantOverwrite;
        }

		private String _name;
		private String _target;
		private bool _overwrite;
    }
}
