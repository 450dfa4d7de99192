using System;
using System.IO;
using System.Linq;
using GALLANIX.MVVM;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// Settings of the user that travel with the user's data: kept as files of the user's database (FileContent),
    /// so synchronization brings them to the user's other devices. The club icon is the file marked "ClubIcon"
    /// (none while no user database is open).
    /// </summary>
    public class SynchronizedUserSettings : BaseViewModel
    {
        private const string ClubIconFileInfo = "ClubIcon";

        private readonly IFileContentRepository _fileContentRepository;
        private readonly IHCVApplication _application;
        private readonly IDataAccessSetup _dataAccessSetup;

        public byte[] ClubIcon
        {
            get
            {
                if (!_dataAccessSetup.IsDatabaseSetup)
                {
                    return null;
                }
                var file = _fileContentRepository.GetByAdditionalInfo(ClubIconFileInfo).FirstOrDefault();
                return file == null ? null : File.ReadAllBytes(_fileContentRepository.GetPath(file.Id));
            }
            set
            {
                foreach (var file in _fileContentRepository.GetByAdditionalInfo(ClubIconFileInfo).ToList())
                {
                    _fileContentRepository.Remove(file.Id);
                }
                if (value != null)
                {
                    var filePath = Path.Combine(_application.TemporaryFolderPath, Guid.NewGuid().ToString());
                    Directory.CreateDirectory(_application.TemporaryFolderPath);
                    File.WriteAllBytes(filePath, value);
                    _fileContentRepository.Add(filePath, ClubIconFileInfo);
                }
                NotifyPropertyChanged(nameof(ClubIcon));
            }
        }

        public SynchronizedUserSettings(IFileContentRepository fileContentRepository, IHCVApplication application, IDataAccessSetup dataAccessSetup)
        {
            _fileContentRepository = fileContentRepository;
            _application = application;
            _dataAccessSetup = dataAccessSetup;
            dataAccessSetup.DatabaseChanged += () => NotifyPropertyChanged(nameof(ClubIcon));
        }
    }
}
