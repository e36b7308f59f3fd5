using System;

namespace Torrimex.Navsuite.Common.DateTimeProvider
{
    public class NSDateTime
    {
        public static NSDateTime Instance { get; } = new NSDateTime();
        public DateTime Now { get; set; }
        public long UtcError { get; set; }
        public void CheckSystemTimeZone()
        {
            throw new NotImplementedException();
        }
        public void Sync()
        {
            throw new NotImplementedException();
        }
    }
}
