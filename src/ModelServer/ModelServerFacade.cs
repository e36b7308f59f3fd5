using System;
using Torrimex.Navsuite.Core.Commands;

namespace Torrimex.Navsuite.ModelServer
{
    public static class ModelServerFacade
    {
        public static void ExecuteCommand(ICommand command, bool flag)
        {
            throw new NotImplementedException();
        }
        public static void RefreshProxy()
        {
            throw new NotImplementedException();
        }
        public static void InvalidateProxy()
        {
            throw new NotImplementedException();
        }
    }
}
