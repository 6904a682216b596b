/*
 * Plays the processor's host for the MNI shade driver. Arguments: the favorite choice 1 to 3,
 * then name=zone.group.node pairs as the presets. It creates the driver with the serial port
 * stand-in, applies the serial step and the setup step, printing each apply's errors, then reads
 * lines: "<shade name> open|close|stop|favorite" invokes that command on the paired shade,
 * "rx <text>" hands the text, ended by a carriage return, in as the shade interface's reply. Every
 * line the driver writes to the serial port is printed with its carriage return shown as \r.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Crestron.DeviceDrivers.EntityModel.Data;
using Crestron.DeviceDrivers.SDK;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.SDK.MechoShade.MNI;
using Apply = Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction;

var sent = 0;
var port = new ComPort();
port.onSend = text =>
{
	Console.WriteLine("serial> " + text.Replace("\r", "\\r"));
	Interlocked.Increment(ref sent);
};
var platform = new Platform(new DriverControllerCreationArgs(), new DriverImplementationResources { Serial = port });

void print(string step, ConfigurationItemErrors errors)
{
	foreach (var error in errors?.Errors ?? new List<string>())
	{
		Console.WriteLine($"{step} error: {error}");
	}
}

print("serial", platform.ApplyConfiguration(Apply.OnApply, SOLNOTEC.SDK.Platform.CPLLCSDKPlatform.SERIAL_STEP, null));

var choices = new[] { Alphanumeric.STEP2, Alphanumeric.STEP3, Alphanumeric.STEP4 };
var values = new Dictionary<string, DriverEntityValue?>();
if (args.Length > 0)
{
	values[Alphanumeric.LIST_CONFIG] = new DriverEntityValue(int.TryParse(args[0], out var choice) && choice >= 1 && choice <= 3 ? choices[choice - 1] : args[0]);
}
for (int i = 1; i < args.Length; i++)
{
	var pair = args[i].Split('=', 2);
	values[string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_NAME, i)] = new DriverEntityValue(pair[0]);
	values[string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_GUID, i)] = new DriverEntityValue(pair.Length > 1 ? pair[1] : string.Empty);
}
print("setup", platform.ApplyConfiguration(Apply.OnApply, Alphanumeric.STEP2, values));

var invoked = 0;
string line;
while ((line = Console.ReadLine()) != null)
{
	if (line.StartsWith("rx "))
	{
		port.Receive(line.Substring(3) + "\r");
		continue;
	}
	var at = line.LastIndexOf(' ');
	var name = at < 0 ? line : line.Substring(0, at);
	var shade = platform.PairedDevices.Values.FirstOrDefault(device => Equals(device.GetValue("name"), name));
	if (shade != null && shade.InvokeCommand(line.Substring(at + 1)))
	{
		invoked++;
		continue;
	}
	Console.WriteLine("unknown: " + line);
}

// The driver paces the bus; let it send what was asked before it is disposed.
for (int wait = 0; Volatile.Read(ref sent) < invoked && wait < 100; wait++)
{
	Thread.Sleep(50);
}
platform.Dispose();
