using System;

namespace Torrimex.Navsuite.Applications.Common
{
    public interface IAppContentControl
    {
    }
}
