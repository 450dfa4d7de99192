/*
 * Copies a file into the application's temporary folder under a fresh GUID name with no extension
 * and returns the new path.
 */
using System;
using System.IO;
using UnityEngine;
using TELTALIA.Models;


namespace TELTALIA.Utilities
{
	public class FileUtilities
	{
		private IHCVApplication _application;

		public FileUtilities(IHCVApplication application)
		{
			_application = application;
		}

		public string CopyToTmpFolder(string filePath)
		{
			string newFilePath = Path.Combine(_application.TemporaryFolderPath, Guid.NewGuid().ToString());
			File.Copy(filePath, newFilePath);

			return newFilePath;
		}
	}
}
