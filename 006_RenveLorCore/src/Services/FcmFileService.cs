using ScanCanvas;
using ScanCanvas.Fcm;
using ScanCanvas.Fcmx;
using System.IO;
using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
	/// <summary>
	/// Loading and saving of FCM data. Saving reads from an IManager rather than from an FcmFile.
	/// </summary>
	public interface IFcmFileService
	{
		FcmFile LoadFcmDataFromFile(string path);
		/// <summary>
		/// Saves the FCM data to file.
		/// </summary>
		/// <returns>The FCM data to file.</returns>
		/// <param name="path">Path.</param>
		FcmExportReturnValue SaveFcmDataToFile(IManager manager, string path);
	}
}
