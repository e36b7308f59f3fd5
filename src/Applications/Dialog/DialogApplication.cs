using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class DialogApplication : ApplicationBase
    {
        public DialogApplication()
        {
        }
    }
}
