/*
 * Checks the debug switch, which follows the flag files in the system temp folder's SOLNOTEC
 * folder and writes debug.log there, and checks the host version read from the console's answer to
 * a command. The first test makes and deletes each flag file in turn, then compares the switch's
 * reported changes, the console text and the log file. The others check the switch when it starts
 * on or a callback turns it on, and parse a canned console answer into a version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Crestron.SimplSharp;
using SOLNOTEC.License;
using Xunit;

public class DebugTests
{
	/// <summary>
	/// This must match the folder the switch and logger use, or the flag files written here would
	/// never be seen.
	/// </summary>
	static readonly string folder = Path.Combine(Path.GetTempPath(), "SOLNOTEC");
	static readonly System.Reflection.Assembly driver = typeof(SOLNOTECDebugSwitch).Assembly;

	[Fact]
	public void DebugSwitch_FollowsFlagFilesAndLogs()
	{
		var log = Path.Combine(folder, "debug.log");
		Directory.CreateDirectory(folder);
		File.Delete(log);
		var console = new StringWriter();
		var stdout = Console.Out;
		// CrestronConsole.PrintLine writes to standard output, so this captures the switch's
		// console lines. Synchronized because watcher events may print from other threads.
		Console.SetOut(TextWriter.Synchronized(console));
		var changes = new List<bool>();
		var debug = new SOLNOTECDebugSwitch(driver, "mod", false) { onChanged = changes.Add };
		try
		{
			debug.Start();
			Assert.False(debug.isOn);
			Assert.Equal("1.0.0.0", debug.driverVersion);
			foreach (var flag in new[] { "SOLNOTEC.debug", "global.debug" })
			{
				File.WriteAllText(Path.Combine(folder, flag), "");
				// Watcher events arrive on their own thread after a delay, hence the wait of up to
				// five seconds instead of a direct check.
				Assert.True(SpinWait.SpinUntil(() => debug.isOn, 5000));
				debug.Log("while " + flag);
				File.Delete(Path.Combine(folder, flag));
				Assert.True(SpinWait.SpinUntil(() => !debug.isOn, 5000));
			}
		}
		finally
		{
			debug.Dispose();
			Console.SetOut(stdout);
		}
		// Runs after Dispose, so its absence from the log shows that logging stopped.
		debug.Log("after dispose");
		// Each of the two flag files adds one on and one off, giving four changes in order.
		Assert.Equal(new[] { true, false, true, false }, changes);
		// Counts the pieces split at the phrase, minus one: one "on" line per flag file, so two.
		Assert.Equal(2, console.ToString().Split("mod: 1.0.0.0 debugging is on").Length - 1);
		Assert.Contains("mod: 1.0.0.0 debugging is off", console.ToString());
		Assert.Contains("mod: while global.debug", console.ToString());
		var text = File.ReadAllText(log);
		Assert.Contains("while SOLNOTEC.debug", text);
		Assert.DoesNotContain("after dispose", text);
	}

	[Fact]
	public void DebugSwitch_AtStartAndAlsoOn()
	{
		Assert.True(new SOLNOTECDebugSwitch(driver, "mod", true).isOn);

		var on = new SOLNOTECDebugSwitch(driver, "mod", false) { alsoOn = () => true };
		on.Start();
		Assert.True(on.isOn);
		on.Dispose();

		var errors = new List<string>();
		var failing = new SOLNOTECDebugSwitch(driver, "mod", false) {
			alsoOn = () => throw new InvalidOperationException(),
			onException = (message, e) => errors.Add(message)
		};
		failing.Start();
		Assert.False(failing.isOn);
		// A throwing alsoOn is reported under this name and leaves the switch off.
		Assert.Equal("SOLNOTECDebugSwitch/_TestAlsoOn", Assert.Single(errors));
		failing.Dispose();
	}

	[Fact]
	public void HomeVersion_ReadsTheConsoleAnswer()
	{
		// The version is cached for the process and only three tries are allowed in a minute.
		CrestronConsole.CommandHandler = null;
		Assert.Equal("", SOLNOTECHomeVersion.version());
		CrestronConsole.CommandHandler = command => "no version here";
		Assert.True(SOLNOTECHomeVersion.atLeast(1, 0, true));
		CrestronConsole.CommandHandler = command => command != "ver" ? null :
			"<strong>Single SIMPL#Pro version:<a href=\"#Version_2.5.7\">2.5.7</a> (<a href=\"#Version_1.9.0.0</a>)</strong>";
		// The answer holds 2.5.7, and only major.minor is kept.
		Assert.Equal("2.5", SOLNOTECHomeVersion.version());
		Assert.True(SOLNOTECHomeVersion.atLeast(2, 5));
		Assert.True(SOLNOTECHomeVersion.atLeast(2, 4));
		Assert.True(SOLNOTECHomeVersion.atLeast(1, 9));
		Assert.False(SOLNOTECHomeVersion.atLeast(2, 6));
		Assert.False(SOLNOTECHomeVersion.atLeast(3, 0));
		CrestronConsole.CommandHandler = null;
	}
}
