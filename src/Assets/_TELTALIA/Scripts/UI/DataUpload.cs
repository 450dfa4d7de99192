/*
 * On start, empties the application's temporary folder of its files and subfolders. After a
 * two-second wait it archives all data, uploads it to Azure blob storage and logs each progress
 * message.
 */
using System.Collections;
using UnityEngine;
using TELTALIA;
using TELTALIA.DataAccess;

public class DataUpload : MonoBehaviour {

    void Start () {
        TELTALIAApplication application = new TELTALIAApplication("0.0.0", 0, false);
        string[] files = System.IO.Directory.GetFiles(application.TemporaryFolderPath);
        foreach (var file in files)
        {
            System.IO.File.Delete(file);
        }

        string[] directories = System.IO.Directory.GetDirectories(application.TemporaryFolderPath);
        foreach (string directory in directories)
        {
            // Passing true deletes each subfolder together with everything inside it.
            System.IO.Directory.Delete(directory, true);
        }

        // The coroutine is started by its name as a string, so renaming ExecuteTask breaks this
        // call without any compile error.
        StartCoroutine("ExecuteTask");
    }

	IEnumerator ExecuteTask() {
		Debug.Log("Preparing data.");
		yield return new WaitForSeconds(2);
		// The code page is a static SharpZipLib setting, so it is set before
		// ArchiveAndUploadAllData builds any archive.
		ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 0;

		TELTALIAApplication system = new TELTALIAApplication("0.0.0", 0, false);
		var utilityService = new UtilityService(null, system, new AzureBlobStorageService(system.AzureAccount, system.AzureAccessKey), new XMLUserSettings(system) { UserId = 0 });
		utilityService.ArchiveAndUploadAllData((string message) => { Debug.Log(message); });
		yield return null;
	}
}
