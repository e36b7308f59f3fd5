using System;
using Torrimex.Navsuite.Core.Commands;

namespace Torrimex.Navsuite.DatabaseServerCommands
{
    public class CopyDataFromMasterCommand : ICommand
    {
        public CopyDataFromMasterCommand(bool a, bool b, bool c, string masterNodeName)
        {
        }
    }
}
