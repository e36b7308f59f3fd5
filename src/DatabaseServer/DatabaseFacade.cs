using System;

namespace Torrimex.Navsuite.DatabaseServer
{
    public class DatabaseFacade
    {
        public static DatabaseFacade Instance { get; } = new DatabaseFacade();
        public DateTime LastLocalDataUpdate { get; set; }
        public DateTime LastGlobalDataUpdate { get; set; }
    }
}
