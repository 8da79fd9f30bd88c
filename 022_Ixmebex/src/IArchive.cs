using Ixmebex.Generic.DataTypes.Primitives;
using System.Linq;

namespace Ixmebex
{
	public interface IArchive
	{
		string ArchiveName { get;}

		/// <summary>
		/// Close the archive - the equivalent to Win32 CloseHandle().
		/// (Archive accessor is still valid but cannot be safely used until Open() is invoked again).
		/// </summary>
		void Close();

		#region Base ArchiveInterface
		

		/// <summary>
		/// Create a new empty data archive.
		/// *** Intended purposes only.
		/// </summary>
		void New(string sXMLInstallationData);

		/// <summary>
		/// Create a new empty data without any installation data.
		/// *** Intended purposes only.
		/// </summary>
		void New();

		/// <summary>
		/// Save the data archive contents to XML.
		/// </summary>
		string SaveToXML();

		/// <summary>
		/// Load the data archive contents from XML.
		/// </summary>
		void LoadFromXML(string sXMLJobData);

		/// <summary>
		/// Archive does not need to Save as it does live database writes, but for instances of
		/// using different DBs, we need to update from the provided XML
		/// </summary>
		void UpdateFromXML(string sXMLJobData);

		/// <summary>
		/// Get XML template data embedded in database.
		/// </summary>
		string GetTemplateData();

		/// <summary>
		/// Determine if database should be set as a template.
		/// </summary>
		void SetAsTemplate(bool bTemplate);

		/// <summary>
		/// determine if database contains template data
		/// </summary>
		bool ContainsTemplateData();

		#endregion Base ArchiveInterface


		#region Explicit Job control methods

		// Existing or new job is being loaded
		void JobStartLoading(string sJobName);
		/// <summary>
		/// Pairs with JobStartLoading above for the same job name. Nothing here enforces the
		/// pairing.
		/// </summary>
		void JobFinishLoading(string sJobName);

		// New job to loaded
		void NewJobStartLoading(string sJobName);
		void NewJobFinishLoading(string sJobName);

		// Used to inicate a job save as start and finished, so they can be loaded from Jigsaw interface
		void JobSaveAsStart(string sJobName);
		/// <summary>
		/// Pairs with JobSaveAsStart for the same job name.
		/// </summary>
		void JobSaveAsFinish(string sJobName);

		// Used to request a job update or save from the Pc
		void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate);
		/// <summary>
		/// Takes a BaseSuperDelegate, whose handler receives a list of EventArgs in each call.
		/// </summary>
		void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate);
		#endregion Explicit Job control methods
	}
}
