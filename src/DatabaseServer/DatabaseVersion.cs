using System;
using System.Collections;
using System.Collections.Generic;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    public static class DatabaseVersion
    {
        public static IDictionary SchemaVersions { get; set; }
        public static int GetDataSchemaVersion(DataType dataType)
        {
            throw new NotImplementedException();
        }
    }
}
