using System;
using System.Collections.Generic;

namespace Torrimex.Navsuite.SingletonManagement
{
    /// <summary>
    /// Records the instantiation state of each singleton type.
    /// </summary>
    public static class SingletonRegistry
    {
        private static readonly Dictionary<Type, InstantiationState> _states = new Dictionary<Type, InstantiationState>();

        public static void SetInstantiationState(Type type, InstantiationState state)
        {
            lock (_states)
            {
                _states[type] = state;
            }
        }

        /// <summary>
        /// A type that never recorded a state is Destroyed (it does not exist).
        /// </summary>
        public static InstantiationState GetInstantiationState(Type type)
        {
            lock (_states)
            {
                InstantiationState state;
                return _states.TryGetValue(type, out state) ? state : InstantiationState.Destroyed;
            }
        }
    }
}
