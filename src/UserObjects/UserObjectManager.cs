using System;

namespace Torrimex.Navsuite.UserObjects
{
    public class UserObjectManager
    {
        public UserObjectManager(object proxy)
        {
        }
        public bool FlushEnabled { get; set; }
        public void AddEventMark(object position)
        {
            throw new NotImplementedException();
        }
    }
}
