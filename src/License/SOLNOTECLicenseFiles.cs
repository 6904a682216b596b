/*
 * Driver files' facts. Only the version of a driver's assembly is needed here.
 */
using System.Reflection;

namespace SOLNOTEC.License {
	public static class SOLNOTECLicenseFiles {
		/// <summary>The assembly's version text, empty if it has none.</summary>
		public static string driverVersion(Assembly assembly) {
			return assembly?.GetName().Version?.ToString() ?? string.Empty;
		} // driverVersion

	} // SOLNOTECLicenseFiles
} // SOLNOTEC.License
