// Stand-in for the Welmelio OP30 keypad library (keypads on the SimNet/NMEA 2000 bus). This
// machine has no keypads: the manager starts with none, and a keypad appears only through
// OP30Manager.AddOP30 (a test's own call); its key presses come from OP30Device.Press.
using System;
using System.Collections.Generic;

namespace Welmelio.OP30
{
    public interface IOP30Device
    {
        event EventHandler<OP30KeyPressEventArgs> KeyDown;
        bool Claimed { get; }
        uint Nmea2000UniqueId { get; }
        bool IsDirty { get; }
    }

    public class OP30EventArgs : EventArgs
    {
        public OP30EventArgs(IOP30Device op30)
        {
            OP30 = op30;
        }

        public IOP30Device OP30 { get; private set; }
    }

    public class OP30KeyPressEventArgs : EventArgs
    {
        public OP30KeyPressEventArgs(int keyCode)
        {
            KeyCode = keyCode;
        }

        public int KeyCode { get; private set; }
    }

    /// <summary>
    /// A keypad on the bus, with the settings stored in it.
    /// </summary>
    public class OP30Device : IOP30Device
    {
        private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();

        public OP30Device(uint nmea2000UniqueId)
        {
            Nmea2000UniqueId = nmea2000UniqueId;
            _settings["Nmea2000UniqueId"] = nmea2000UniqueId;
            _settings["MasterId"] = 0u;
            _settings["GroupId"] = 0u;
        }

        public event EventHandler<OP30KeyPressEventArgs> KeyDown;

        public uint Nmea2000UniqueId { get; private set; }

        /// <summary>
        /// A keypad is claimed once a display has written itself as its master.
        /// </summary>
        public bool Claimed
        {
            get { return (uint)_settings["MasterId"] != 0; }
        }

        /// <summary>
        /// True while a setting written to the keypad is not yet confirmed by it.
        /// </summary>
        public bool IsDirty { get; set; }

        public object GetSetting(string name)
        {
            return name == "Claimed" ? Claimed : _settings[name];
        }

        public void SetSetting(string name, object value)
        {
            _settings[name] = value;
        }

        /// <summary>
        /// How many times the keypad was asked to show which display it belongs to.
        /// </summary>
        public int Identified { get; private set; }

        /// <summary>
        /// The keypad shows which display it belongs to (a real one flashes its lights).
        /// </summary>
        public void Identify()
        {
            Identified++;
        }

        public void Press(int keyCode)
        {
            EventHandler<OP30KeyPressEventArgs> handler = KeyDown;
            if (handler != null)
            {
                handler(this, new OP30KeyPressEventArgs(keyCode));
            }
        }
    }

    public class OP30Manager
    {
        private readonly List<IOP30Device> _op30s = new List<IOP30Device>();

        public event EventHandler<OP30EventArgs> NewOP30Found;
        public event EventHandler<OP30EventArgs> OP30Changed;

        public IOP30Device[] GetOP30s()
        {
            lock (_op30s)
            {
                return _op30s.ToArray();
            }
        }

        /// <summary>
        /// A keypad appears on the bus.
        /// </summary>
        public void AddOP30(IOP30Device op30)
        {
            lock (_op30s)
            {
                _op30s.Add(op30);
            }
            Raise(NewOP30Found, op30);
        }

        /// <summary>
        /// A keypad on the bus reports a change of its settings.
        /// </summary>
        public void ChangeOP30(IOP30Device op30)
        {
            Raise(OP30Changed, op30);
        }

        private void Raise(EventHandler<OP30EventArgs> handler, IOP30Device op30)
        {
            if (handler != null)
            {
                handler(this, new OP30EventArgs(op30));
            }
        }
    }
}
