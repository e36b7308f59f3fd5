using System.IO;
using System.Linq;

namespace Torrimex.Navsuite.LogicalDiskHelpers
{
    /// <summary>
    /// The removable drives (USB sticks, cards) present when the helper is created.
    /// </summary>
    public class RemovableDriveHelper
    {
        private static readonly RemovableDriveHelper _instance = new RemovableDriveHelper();

        private RemovableDriveHelper()
        {
            Drives = DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Removable).ToArray();
        }

        public static RemovableDriveHelper Instance
        {
            get { return _instance; }
        }

        public DriveInfo[] Drives { get; private set; }
    }
}
