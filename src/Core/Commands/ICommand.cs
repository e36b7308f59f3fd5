using System;

namespace Torrimex.Navsuite.Core.Commands
{
    public interface ICommand
    {
    }
}
