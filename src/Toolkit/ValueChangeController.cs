namespace Torrimex.Toolkit
{
    /// <summary>
    /// Tracks a value being changed: Init starts a change and remembers the value, Accept keeps
    /// the changed value, Cancel returns to the remembered one.
    /// </summary>
    public class ValueChangeController<T>
    {
        private T _original;

        public T Value { get; set; }

        /// <summary>
        /// True between Init and Accept or Cancel.
        /// </summary>
        public bool IsActive { get; private set; }

        public void Init(T value)
        {
            _original = value;
            Value = value;
            IsActive = true;
        }

        public T Accept()
        {
            IsActive = false;
            return Value;
        }

        public T Cancel()
        {
            IsActive = false;
            Value = _original;
            return Value;
        }
    }
}
