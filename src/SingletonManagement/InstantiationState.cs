using System;

namespace Torrimex.Navsuite.SingletonManagement
{
    public enum InstantiationState
    {
        StaticInitializing,
        StaticInitializationComplete,
        DisposeBegun,
        InProgress,
        Complete,
        CompletedAndShutdownCalled,
        Initialising,
        Instantiated,
        Destroyed,
        UnderInstantiation,
        Disposed
    }
}
