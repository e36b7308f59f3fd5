using System;

namespace Torrimex.Navsuite.DataCaching
{
    public class DataCache
    {
        public static DataCache Instance { get; } = new DataCache();
        public void RefreshAllDataSets()
        {
            throw new NotImplementedException();
        }
    }
}
