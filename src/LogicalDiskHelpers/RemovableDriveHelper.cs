using System;

namespace Torrimex.Navsuite.LogicalDiskHelpers
{
    public class RemovableDriveHelper
    {
        public static RemovableDriveHelper Instance { get; } = new RemovableDriveHelper();
    }
}
