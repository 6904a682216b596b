/*
 * Presents a relay as a non-dimmable light. The constructor copies the relay's identity and
 * polling settings, sync mirrors its on and available state, and every light command is forwarded
 * to the relay.
 */
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Platform.Interfaces;

namespace SOLNOTEC.SDK.Platform
{
    public class SOLNOTECRelayAsLight : SOLNOTECLightDevice
    {
        SOLNOTECRelayDevice _relay;
        public SOLNOTECRelayAsLight( SOLNOTECRelayDevice relay)
        {
            Relay_set(relay);
            ID = relay.ID;
            Name = relay.Name;
            Manufacturer = relay.Manufacturer;
            Model = relay.Model;
            SerialNumber = relay.SerialNumber;
            Address = relay.Address;

            hasPolling = relay.hasPolling;
            pollingSeconds = relay.pollingSeconds;
            pollingMin = relay.pollingMin;
            pollingMax = relay.pollingMax;
            isDimmable = false;

            isInitialized = true;
            onConsole = relay.onConsole;
            // State is copied rather than bound, so later relay changes show up here only after
            // another sync.
            sync();

        }

        public SOLNOTECRelayDevice Relay { get => _relay; }

        void Relay_set(SOLNOTECRelayDevice value)
        {
            _relay = value;
        }

       public void sync()
        {
            onConsole?.Invoke($"Syncing {Relay.Name} On? {Relay.isOn}");
            Name = Relay.Name;
            isOn = Relay.isOn;
            isAvailable = Relay.isAvailable;
            I = Relay.isOn ? 1 : 0;
        }

        public override void setOn()
        {
            onConsole?.Invoke("Turning On " + Name);
            Relay.setOn();
        }

        public override void setOff()
        {
            onConsole?.Invoke("Turning Off " + Name);
            Relay.setOff();
        }

        public override void setI()
        {
            onConsole?.Invoke($"Setting {Name} to {I}");
            // Any level above 0 switches the relay on; 0 or a negative level switches it off.
            if (I > 0)
            {
                Relay.setOn();
                return;
            }
            Relay.setOff();
        }

        public override void pollingUpdate()
        {
            onConsole?.Invoke("Polling " + Name);
            Relay.pollingUpdate();
        }

    
    }
}
