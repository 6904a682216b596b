/*
 * Stand-in for the processor's console (part of its SDK, a host no registry serves). PrintLine
 * writes to standard output; SendControlSystemCommand answers through the hook that whoever plays
 * the host sets.
 */
using System;

namespace Crestron.SimplSharp
{
	public static class CrestronConsole
	{
		/// <summary>Set by whoever plays the host: the console's answer to a command, null for none.</summary>
		public static Func<string, string> CommandHandler;

		public static void PrintLine(string text)
		{
			Console.WriteLine(text);
		}

		/// <summary>False with an empty response when the host gives no answer.</summary>
		public static bool SendControlSystemCommand(string command, ref string response)
		{
			var answer = CommandHandler?.Invoke(command);
			response = answer ?? string.Empty;
			return answer != null;
		}
	}
}
