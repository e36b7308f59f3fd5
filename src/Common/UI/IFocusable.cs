using System;

namespace Torrimex.Navsuite.Common.UI
{
    public interface IFocusable
    {
    }
}
