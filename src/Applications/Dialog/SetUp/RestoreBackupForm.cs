using System;

namespace Torrimex.Navsuite.Applications.Dialog.SetUp
{
    public static class RestoreBackupForm
    {
        public static void CloseRestoreBackupForm()
        {
            throw new NotImplementedException();
        }
    }
}
