/*
 * Tests for the driver's platform. They run it through its configuration API, using a fake ComPort
 * whose onSend hook records each outgoing string in a locked list. A test first applies the serial
 * step, then a preset step that Setup builds from "name=guid" or "name=guid=slot" strings. It then
 * finds shades among the paired devices by name, invokes commands and checks the recorded frames.
 * Sent polls for output because frames may arrive after a command returns, and Dispose releases
 * the platform after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Crestron.DeviceDrivers.EntityModel.Data;
using Crestron.DeviceDrivers.SDK;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.SDK.MechoShade.MNI;
using Xunit;
using Apply = Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction;
using Base = SOLNOTEC.SDK.Platform.CPLLCSDKPlatform;

public class PlatformTests : IDisposable
{
	readonly ComPort port = new ComPort();
	readonly List<string> sent = new List<string>();
	readonly Platform platform;

	public PlatformTests()
	{
		// Frames may be added from another thread, so the add and the copy in Sent both lock the
		// list.
		port.onSend = t => { lock (sent) sent.Add(t); };
		platform = new Platform(new DriverControllerCreationArgs(), new DriverImplementationResources { Serial = port });
	}

	public void Dispose() => platform.Dispose();

	/// <summary>
	/// Each preset fills a name item and a GUID item for one slot: "Kitchen=1.2.3=24" goes to slot
	/// 24, while "Den=1.2.4" in second position goes to slot 2. A null choice leaves the list item
	/// out, so the platform keeps its default. The values are always applied under STEP2.
	/// </summary>
	ConfigurationItemErrors Setup(string choice, params string[] presets)
	{
		var values = new Dictionary<string, DriverEntityValue?>();
		if (choice != null)
			values[Alphanumeric.LIST_CONFIG] = new DriverEntityValue(choice);
		for (int i = 0; i < presets.Length; i++)
		{
			var pair = presets[i].Split('=');
			var n = pair.Length > 2 ? int.Parse(pair[2]) : i + 1;
			values[string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_NAME, n)] = new DriverEntityValue(pair[0]);
			values[string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_GUID, n)] = new DriverEntityValue(pair[1]);
		}
		return platform.ApplyConfiguration(Apply.OnApply, Alphanumeric.STEP2, values);
	}

	/// <summary>
	/// Applies the serial step with no values, which opens the port with the platform's own
	/// settings.
	/// </summary>
	ConfigurationItemErrors Serial() => platform.ApplyConfiguration(Apply.OnApply, Base.SERIAL_STEP, null);

	/// <summary>
	/// Single throws when no shade or several shades carry the name, so it also asserts the name is
	/// unique.
	/// </summary>
	DriverEntity Shade(string name) => platform.PairedDevices.Values.Single(d => (string)d.GetValue("name") == name);

	List<string> Sent(int count)
	{
		// Waits up to five seconds for at least count frames, then sleeps 200 ms so an extra frame
		// also lands and exact-count asserts catch it.
		Assert.True(SpinWait.SpinUntil(() => { lock (sent) return sent.Count >= count; }, 5000));
		Thread.Sleep(200);
		lock (sent) return sent.ToList();
	}

	[Fact]
	public void Construct_EstablishesSerialAndSetup()
	{
		// These are 19200 baud, 8 data bits, 1 stop bit, and a carriage return ending each frame.
		Assert.Equal((19200, 8, 1, "\r"), (platform.serialBaud, platform.serialDataBits, platform.serialStopBits, platform.serialDelimiter));
		Serial();
		Assert.Equal($"{Alphanumeric.LIST_CONFIG_NAME}: \"x\" is not one of step2, step3, step4", Setup("x").Errors.Single());
		// The second choice by default, and a 24th preset but no 25th.
		Assert.Empty(Setup(null, "Kitchen=1.2.3=24", "Den=1.2.4=25").Errors);
		Assert.Equal(new[] { "Kitchen" }, platform.PairedDevices.Values.Select(d => d.GetValue("name")));
		Shade("Kitchen").InvokeCommand("favorite");
		// Address 1.2.3 splits into ZZZ=1, GGG=2 and NNN=3, and under the default choice favorite
		// recalls group 2.
		Assert.Equal("@ZZZ=1,GGG=2,NNN=3,CMD=GOTOG2\r", Sent(1).Single());
	}

	[Fact]
	public void SerialStep_OpensPortAndRelinks()
	{
		Assert.False(port.IsOpen);
		Assert.Empty(Serial().Errors);
		Assert.Equal((true, 19200, 8, 1), (port.IsOpen, port.Baud, port.DataBits, port.StopBits));
		Setup(Alphanumeric.STEP2, "Kitchen=1.2.3");
		var first = Shade("Kitchen");
		Serial();
		// Reapplying the serial step rebuilds the paired entities, even when the presets are
		// unchanged.
		Assert.NotSame(first, Shade("Kitchen"));
	}

	[Fact]
	public void Setup_LinksPairsAndRelinksOnChange()
	{
		Serial();
		var errors = Setup(Alphanumeric.STEP3, "Kitchen=1.2.3", "Hall=1.2");
		// The bad address is reported, but the valid Kitchen preset still links.
		Assert.Equal("SOLNOTECMechoShade/Link for id=\"Hall\" bad address=\"1.2\" not three parts of up to 255", errors.Errors.Single());
		var kitchen = Shade("Kitchen");
		Assert.Equal(DeviceUxCategory.Shade, kitchen.Category);
		var changes = platform.DefinitionChanges;

		// An identical apply returns no errors and keeps both the entity and the definition
		// changes, so unchanged presets are not relinked.
		Assert.Empty(Setup(Alphanumeric.STEP3, "Kitchen=1.2.3", "Hall=1.2").Errors);
		Assert.Same(kitchen, Shade("Kitchen"));
		Assert.Equal(changes, platform.DefinitionChanges);

		Setup(Alphanumeric.STEP3, "Kitchen=1.2.3", "Den=1.2.4");
		// Changing the preset set relinks every shade, including the unchanged Kitchen one.
		Assert.NotSame(kitchen, Shade("Kitchen"));
		Assert.Equal(2, platform.PairedDevices.Count);

		// A bad list value stops the apply before the link, and its error is returned once.
		Assert.Single(Setup("bad", "Attic=1.2.9").Errors);
		Assert.Equal(2, platform.PairedDevices.Count);
		// Applying STEPBF with no values returns null rather than an error list.
		Assert.Null(platform.ApplyConfiguration(Apply.OnApply, Alphanumeric.STEPBF, null));
		// All three presets are valid here, so the sum is 0 errors plus 3 devices.
		Assert.Equal(3, Setup(null, "Kitchen=1.2.3", "Den=1.2.4", "Attic=1.2.9").Errors.Count + platform.PairedDevices.Count);
		// A changed GUID alone relinks too.
		Setup(null, "Kitchen=1.2.7", "Den=1.2.4", "Attic=1.2.9");
		// Paired devices are keyed by shade address, so the relinked Kitchen is found under its
		// new GUID.
		platform.PairedDevices["1.2.7"].InvokeCommand("open");
		Assert.Equal("@ZZZ=1,GGG=2,NNN=7,CMD=OP\r", Sent(1).Single());
	}

	[Fact]
	public void Commands_GoOutOfTheSerialPort()
	{
		Serial();
		// The OnMore action links presets just as OnApply does.
		platform.ApplyConfiguration(Apply.OnMore, Alphanumeric.STEP2, new Dictionary<string, DriverEntityValue?> {
			[Alphanumeric.LIST_CONFIG] = new DriverEntityValue(Alphanumeric.STEP2),
			[string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_NAME, 1)] = new DriverEntityValue("Den"),
			[string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_GUID, 1)] = new DriverEntityValue("4.5.6") });
		foreach (var command in new[] { "open", "close", "stop", "favorite" })
			Assert.True(Shade("Den").InvokeCommand(command));
		// Preset slot 1 makes favorite send GOTOG1, with address 4.5.6 in the header.
		Assert.Equal(new[] { "OP", "CL", "ST", "GOTOG1" }.Select(c => "@ZZZ=4,GGG=5,NNN=6,CMD=" + c + "\r"), Sent(4));
	}

	[Fact]
	public void DebugFlag_PointsConsoleAtTheLog_SerialFramed()
	{
		// Creating the flag file in the temp SOLNOTEC folder turns on debug output, which is
		// written to debug.log.
		var folder = Path.Combine(Path.GetTempPath(), "SOLNOTEC");
		var log = Path.Combine(folder, "debug.log");
		Directory.CreateDirectory(folder);
		File.Delete(log);
		Serial();
		Setup(Alphanumeric.STEP2, "Kitchen=7.8.9");
		try
		{
			File.WriteAllText(Path.Combine(folder, "SOLNOTEC.debug"), "");
			// The setConsole line in the log shows the console has been redirected before commands
			// are traced.
			Assert.True(SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("SOLNOTECMechoShade/setConsole"), 5000));
			Thread.Sleep(200);
			Shade("Kitchen").InvokeCommand("open");
			// Bytes are framed on carriage returns across calls: "AB" and "C\r" join into one
			// three-byte frame, and "D\r" forms its own frame.
			port.Receive("AB");
			port.Receive("C\rD\r");
			var text = File.ReadAllText(log);
			Assert.Contains("MecoNetShade/set 7.8.9 =up", text);
			Assert.Contains("received from circuit=rx[3] 41 42 43 \"ABC\"", text);
			Assert.Contains("received from circuit=rx[1] 44 \"D\"", text);
		}
		finally
		{
			File.Delete(Path.Combine(folder, "SOLNOTEC.debug"));
		}
		// Deleting the flag file switches the console hook off again.
		Assert.True(SpinWait.SpinUntil(() => platform.onConsole == null, 5000));
	}

	[Fact]
	public void Dispose_StopsCommands()
	{
		Serial();
		Setup(Alphanumeric.STEP2, "Kitchen=1.2.3");
		var kitchen = Shade("Kitchen");
		platform.Dispose();
		// After Dispose, a command on a previously obtained entity produces no frame within 300
		// ms.
		kitchen.InvokeCommand("open");
		Thread.Sleep(300);
		Assert.Empty(sent);
	}
}
