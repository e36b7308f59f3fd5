using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Help
{
    public class HelpApplication : ApplicationBase
    {
        public HelpApplication()
        {
        }
    }
}
