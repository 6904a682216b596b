/*
 * Tests for the shade bus and its helpers. Link reports through onBegin, onError, onAdd and onEnd,
 * and commands from shades or sendAll come out of onSend on a worker thread at least 140 ms apart.
 * UnLink stops sending, and a later Link reuses shade objects that keep their address. Other tests
 * cover the weather and sensor text formats, the relay-to-light adapter, the bounded PCQueue with
 * Clear and Dispose, address parsing limits and the command-to-code mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SOLNOTEC.BaseClass;
using SOLNOTEC.Devices;
using SOLNOTEC.SDK.Platform;
using SOLNOTEC.Support;
using Xunit;

// The debug switch's flag files and the console are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShadeBusTests
{
	static KeyValuePair<string, string> P(string id, string address) => new KeyValuePair<string, string>(id, address);

	[Fact]
	public void Link_ReportsShadesAndErrors()
	{
		var bus = new SOLNOTECMechoShade();
		var seen = new List<string>();
		bus.onBegin = () => seen.Add("begin");
		bus.onAdd = d => seen.Add(d.Name + "@" + d.ID + ":" + (d is MechoNetShade));
		bus.onEnd = () => seen.Add("end");
		bus.onError = e => seen.Add(e);
		// The second argument is the group setFavorite recalls: with 3 it sends GOTOG3.
		bus.Link(new[] { P("Kitchen", "1.2.3"), P("Den", "01.02.004"), P("Again", "1.2.3"), P("Hall", "1.2"), P("Attic", "") }, 2);
		// Errors come in input order after begin, then the good shades, then end. Den's
		// "01.02.004" is normalised to 1.2.4, and Again is rejected because its address repeats
		// Kitchen's.
		Assert.Equal(new[] {
			"begin",
			"SOLNOTECMechoShade/Link for id=\"Again\" duplicate shade address=1.2.3",
			"SOLNOTECMechoShade/Link for id=\"Hall\" bad address=\"1.2\" not three parts of up to 255",
			"SOLNOTECMechoShade/Link for id=\"Attic\" empty address",
			"Kitchen@1.2.3:True", "Den@1.2.4:True", "end" }, seen);
		bus.Dispose();
	}

	[Fact]
	public void Commands_ReachOnSendPacedOnTheWorker()
	{
		var bus = new SOLNOTECMechoShade();
		var sent = new List<(string text, int thread, DateTime at)>();
		bus.onSend = t => { lock (sent) sent.Add((t, Environment.CurrentManagedThreadId, DateTime.UtcNow)); };
		bus.Link(new[] { P("Kitchen", "1.2.3") }, 3);
		var shade = bus.Shades.Single();
		// setPreset(1) recalls group 1, and sendAll addresses 0.0.0 so every shade gets the stop.
		shade.setOpen(); shade.setClose(); shade.setStop(); shade.setFavorite(); shade.setPreset(1); bus.sendAll(MechoCommand.ST);
		Assert.True(SpinWait.SpinUntil(() => { lock (sent) return sent.Count == 6; }, 5000));
		Assert.Equal(new[] { "@ZZZ=1,GGG=2,NNN=3,CMD=OP\r", "@ZZZ=1,GGG=2,NNN=3,CMD=CL\r", "@ZZZ=1,GGG=2,NNN=3,CMD=ST\r",
			"@ZZZ=1,GGG=2,NNN=3,CMD=GOTOG3\r", "@ZZZ=1,GGG=2,NNN=3,CMD=GOTOG1\r", "@ZZZ=0,GGG=0,NNN=0,CMD=ST\r" }, sent.Select(s => s.text));
		// None of the frames are sent on the test thread, so sending happens on the bus's worker.
		Assert.DoesNotContain(sent, s => s.thread == Environment.CurrentManagedThreadId);
		for (int i = 1; i < 6; i++)
			Assert.True((sent[i].at - sent[i - 1].at).TotalMilliseconds >= 140);

		// Once unlinked, setOpen sends nothing, as the final count of six shows.
		bus.UnLink();
		shade.setOpen();
		bus.Link(new[] { P("Cook", "1.2.3") }, 1);
		// Relinking the same address reuses the existing shade object and only renames it.
		Assert.Same(shade, bus.Shades.Single());
		Assert.Equal("Cook", shade.Name);
		bus.Dispose();
		shade.setOpen();
		Thread.Sleep(300);
		Assert.Equal(6, sent.Count);
	}

	[Fact]
	public void Received_TracesHexDump()
	{
		var trace = new List<string>();
		var bus = new SOLNOTECMechoShade { onConsole = trace.Add };
		bus.received("OK\r");
		// The carriage return appears as 0D in hex and as '.' in the quoted text.
		Assert.Equal("SOLNOTECMechoShade/received from circuit=rx[3] 4F 4B 0D \"OK.\"", trace.Single());
	}

	[Fact]
	public void Weather_Summaries()
	{
		// Values print with one decimal, so 3.24 becomes 3.2, and sensors that are absent print as
		// none.
		var weather = new SOLNOTECWeatherDevice { ID = "7", Name = "Roof", hasWind = true, windSpeed = 3.24, windGust = 5.0, windDirection = 180 };
		weather.forecast.Add(new SOLNOTECWeatherForecast());
		weather.forecast.Add(new SOLNOTECWeatherForecast());
		Assert.Equal("Weather [7] name=\"Roof\" temp=none humidity=none wind=\"3.2m/s,5.0/s,180deg\" rain=none lightning=\"none\" forecast=\"2\"", weather.ToString());
		weather.hasTemperature = true; weather.temperature = 21.26; weather.hasLightning = true; weather.lightningCount = 4; weather.lightningDistance = 12;
		Assert.Contains("temp=\"21.3\"", weather.ToString());
		Assert.EndsWith("lightning=\"4/12km\" forecast=\"2\"", weather.ToString());

		var day = new SOLNOTECWeatherForecast { conditions = "Rain", high = 21.46, low = 12, precipChance = 60 };
		Assert.EndsWith(" Rain 21.5/12.0 60%", day.ToString());
		// A default sensor shows humidity -1.
		Assert.Equal("id=\"\" name=\"\" kind=temperature present=not temperature=0 humidity=-1 value=0 isWet=False", new SOLNOTECWeatherSensor().ToString());
	}

	/// <summary>
	/// Records each call, so the test can check what the light adapter forwards.
	/// </summary>
	class Relay : SOLNOTECRelayDevice
	{
		public List<string> calls = new List<string>();
		public override void setOn() => calls.Add("on");
		public override void setOff() => calls.Add("off");
		public override void pollingUpdate() => calls.Add("poll");
	}

	[Fact]
	public void RelayAsLight_SyncsAndForwards()
	{
		var relay = new Relay { ID = "r1", Name = "Porch", isOn = true, isAvailable = true };
		var light = new SOLNOTECRelayAsLight(relay);
		Assert.True(light.isOn && light.isAvailable && light.I == 1 && !light.isDimmable);
		relay.Name = "Gate"; relay.isOn = false;
		// sync copies the relay's name and state, and an off relay gives level 0.
		light.sync();
		Assert.Equal(("Gate", false, 0), (light.Name, light.isOn, light.I));
		// setI forwards on for a non-zero level (40) and off for 0.
		light.setOn(); light.setOff(); light.I = 40; light.setI(); light.I = 0; light.setI(); light.pollingUpdate();
		Assert.Equal(new[] { "on", "off", "on", "off", "poll" }, relay.calls);
	}

	[Fact]
	public void Queue_OrderCapacityClearDispose()
	{
		var gate = new ManualResetEventSlim();
		var got = new List<int>();
		var taken = 0;
		// At most two items may wait: 1 is already taken by the blocked handler, so 2 and 3 fit
		// and 4 is refused.
		var queue = new PCQueue<int>("q", ThreadPriority.Normal, 2);
		queue.onDequeued += i => { Interlocked.Increment(ref taken); gate.Wait(); lock (got) got.Add(i); };
		Assert.True(queue.TryEnqueue(1));
		Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref taken) == 1, 1000));
		Assert.True(queue.TryEnqueue(2));
		Assert.True(queue.TryEnqueue(3));
		Assert.False(queue.TryEnqueue(4));
		// Clear drops 2 and 3, which frees room for 5, so only 1 and 5 are handled.
		queue.Clear();
		Assert.True(queue.TryEnqueue(5));
		gate.Set();
		Assert.True(SpinWait.SpinUntil(() => { lock (got) return got.Count == 2; }, 1000));
		Assert.Equal(new[] { 1, 5 }, got);

		gate.Reset();
		queue.TryEnqueue(6);
		queue.TryEnqueue(7);
		Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref taken) == 3, 1000));
		// Dispose waits for the running handler (6) to finish, drops the waiting 7, and refuses
		// any later enqueue.
		new Thread(() => { Thread.Sleep(100); gate.Set(); }).Start();
		queue.Dispose();
		Assert.Equal(new[] { 1, 5, 6 }, got);
		Assert.False(queue.TryEnqueue(8));
	}

	[Theory]
	[InlineData("1.2.3", true)]
	[InlineData(" 255 . 0 . 007 ", true)]
	[InlineData("256.1.1", false)]
	[InlineData("0003.1.1", false)]
	[InlineData("1.2", false)]
	[InlineData("1.2.3.4", false)]
	[InlineData("1.-2.3", false)]
	[InlineData("1.2 2.3", false)]
	[InlineData(null, false)]
	public void ParseAddress_Limits(string address, bool ok)
	{
		// An address is valid when it has exactly three parts, each 0–255 with at most three
		// digits. Spaces around a part are allowed, and null fails.
		Assert.Equal(ok, SOLNOTECMechoShade.ParseAddress(address, out _, out _, out _));
	}

	[Fact]
	public void Code_Mapping()
	{
		// Any unknown command value, such as 99, falls back to GOTOG3.
		Assert.Equal(new[] { "OP", "CL", "ST", "GOTOG1", "GOTOG2", "GOTOG3", "GOTOG3" },
			new[] { MechoCommand.UP, MechoCommand.DN, MechoCommand.ST, MechoCommand.G1, MechoCommand.G2, MechoCommand.G3, (MechoCommand)99 }.Select(SOLNOTECMechoShade.Code));
	}
}
