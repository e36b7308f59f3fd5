using System;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    public class RestoreBackupEventArgs : EventArgs
    {
        public RestoreBackupEventArgs(DataType dataType)
        {
            DataType = dataType;
        }

        /// <summary>
        /// The data type whose files are being restored.
        /// </summary>
        public DataType DataType { get; private set; }
    }
}
