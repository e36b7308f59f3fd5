using System;

namespace Torrimex.Toolkit
{
    public class ValueChangeController<T>
    {
        public ValueChangeController()
        {
        }
        public T Value { get; set; }
        public void Init(T value)
        {
            throw new NotImplementedException();
        }
        public T Accept()
        {
            throw new NotImplementedException();
        }
        public T Cancel()
        {
            throw new NotImplementedException();
        }
        public bool IsActive { get; set; }
    }
}
