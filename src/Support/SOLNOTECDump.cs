/*
 * Printable dumps of text for traces.
 */
using System;
using System.Linq;

namespace SOLNOTEC.Support {
	public static class SOLNOTECDump {
		/// <summary>Label, length, each character in hex, then the text with unprintable characters as dots.</summary>
		/// <example>Hex("rx", "OK\r") gives rx[3] 4F 4B 0D "OK."</example>
		public static string Hex(string label, string text) {
			text = text ?? string.Empty;
			return String.Format("{0}[{1}] {2} \"{3}\"",
				label,
				text.Length,
				string.Join(" ", text.Select(c => ((int)c).ToString("X2"))),
				new string(text.Select(c => c >= ' ' && c < 0x7F ? c : '.').ToArray())
			);
		} // Hex

	} // SOLNOTECDump
} // SOLNOTEC.Support
