namespace Torrimex.Navsuite.LogicalDiskHelpers
{
    /// <summary>
    /// Helper for the removable drives (USB sticks, cards); only its creation is used.
    /// </summary>
    public class RemovableDriveHelper
    {
        private static readonly RemovableDriveHelper _instance = new RemovableDriveHelper();

        public static RemovableDriveHelper Instance
        {
            get { return _instance; }
        }
    }
}
