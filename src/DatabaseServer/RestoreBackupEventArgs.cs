using System;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    public class RestoreBackupEventArgs
    {
        public DataType DataType { get; set; }
    }
}
