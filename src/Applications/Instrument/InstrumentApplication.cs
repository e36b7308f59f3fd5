using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Instrument
{
    public class InstrumentApplication : ApplicationBase
    {
        public InstrumentApplication()
        {
        }
    }
}
