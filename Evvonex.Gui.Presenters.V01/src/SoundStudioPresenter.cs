/*
 * Finds an installed external sound editor and launches it. IsAvailable reads the allowed
 * command-line interface major versions and their arguments from app settings. It then scans the
 * 32-bit registry of both the current user and the local machine for installed versions, ranked
 * from highest number down. The first installed version whose executable exists and whose
 * interface major version is configured wins. The result, path and arguments are cached in static
 * fields. Start uses that cache, so IsAvailable must be read before Start can do anything.
 */
using System.Diagnostics;
using System.IO;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade;
using System.Configuration;
using Microsoft.Win32;
using System.Collections.Generic;
using System;
using Evvonex.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public static class SoundStudioPresenter
	{
		/// <summary>
		/// Orders version key names from highest to lowest. Two integers compare by value, so "10"
		/// ranks ahead of "9". Otherwise both are compared as strings in reverse order.
		/// </summary>
		class NumericComparer : Comparer<string>
		{
			public override int Compare(string x, string y)
			{
				int xi;
				int yi;
				if (int.TryParse(x, out xi) && int.TryParse(y, out yi))
				{
					return Comparer<int>.Default.Compare(yi, xi);
				}
				else
				{
					return Comparer<string>.Default.Compare(y, x);
				}
			}
		}

		/// <summary>
		/// Null means not yet checked; once set, later reads return the cached answer without
		/// touching configuration or the registry.
		/// </summary>
		private static bool? _isAvailable = null;
		private static string _ssVersion;
		private static string _cliVersion;
		private static string _executablePath;
		private static string _executableArgs;

		public static bool IsAvailable
		{
			get
			{
				if (_isAvailable.HasValue) { return _isAvailable.Value; }
				// Marking the result false before any checks means every early return, and every
				// path that finds no match, leaves a cached false.
				_isAvailable = false;

				//get allowed sound studio versions from app.config          
				string appSettingSoundStudioVersions = ConfigurationManager.AppSettings["soundstudiocommandargs"];
				if (appSettingSoundStudioVersions == null)
				{
					// A missing setting is logged with the executable's path, taken from the first
					// command-line argument, and the result stays false.
					Evvonex.Common.Log.Error("SoundStudioPresenter: '{0}' missing in {1}.config!", "soundstudiocommandargs", Environment.GetCommandLineArgs()[0]);
					return false;
				}
				// The setting is a '|'-separated list of major=arguments pairs; for example
				// "4=-a|5=-b" gives {"4": "-a", "5": "-b"}.
				string[] values = appSettingSoundStudioVersions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				Dictionary<string, string> dictVersionArgs = new Dictionary<string, string>();
				foreach (string value in values)
				{
					// Splitting into at most two parts keeps any '=' inside the arguments; a later
					// pair with the same major overwrites an earlier one.
					string[] v = value.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
					dictVersionArgs[v[0]] = v[1];
				}

				//read registry and get installed sound studio versions
				//the following entries are supported by sound studio:
				// HLM\Software\DTC-Apps\SoundStudio\<Version>\ExecutablePath
				// HLM\Software\DTC-Apps\SoundStudio\<Version>\Interfaces\CommandLineInterfaceVersion
				// HKCU\Software\DTC-Apps\SoundStudio\<Version>\ExecutablePath
				// HKCU\Software\DTC-Apps\SoundStudio\<Version>\Interfaces\CommandLineInterfaceVersion

				SortedDictionary2<string, List<RegistryKey>> ssRegistries = new SortedDictionary2<string, List<RegistryKey>>(new NumericComparer());

				// Both hives are opened through the 32-bit registry view; a missing SoundStudio
				// key yields null and that hive is skipped.
				using (RegistryKey rkHKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
				using (RegistryKey rkHKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				using (RegistryKey rkHKCUSoundStudio = rkHKCU.OpenSubKey(@"SOFTWARE\DTC-Apps\SoundStudio"))
				using (RegistryKey rkHKLMSoundStudio = rkHKLM.OpenSubKey(@"SOFTWARE\DTC-Apps\SoundStudio"))
				{
					// The current-user hive is scanned first, so for a version present in both
					// hives it is tried before the local-machine entry.
					foreach (RegistryKey rkSoundStudio in new RegistryKey[] { rkHKCUSoundStudio, rkHKLMSoundStudio })
					{
						if (rkSoundStudio != null)
						{
							string[] versionKeyNames = rkSoundStudio.GetSubKeyNames();
							foreach (string versionKeyName in versionKeyNames)
							{
								if (!ssRegistries.ContainsKey(versionKeyName))
								{
									ssRegistries[versionKeyName] = new List<RegistryKey>();
								}
								// Each version name collects the parent keys under which it
								// appears, so the same version can be examined in both hives.
								ssRegistries[versionKeyName].Add(rkSoundStudio);
							}
						}
					}

					//find newest version and check if it is in list of configured versions
					foreach (KeyValuePair<string, List<RegistryKey>> ssRegistriesPair in ssRegistries)
					{
						foreach (var rkVersion in ssRegistriesPair.Value)
						{
							// Opens the version subkey beneath that hive's SoundStudio key; a key
							// that cannot be opened is skipped.
							using (RegistryKey rkVersionDetails = rkVersion.OpenSubKey(ssRegistriesPair.Key))
							{
								if (rkVersionDetails != null)
								{
									// These fields are overwritten on every candidate, so after a
									// failed search they hold values from the last version
									// examined.
									_ssVersion = rkVersionDetails.GetValue(@"Version", "").ToString();
	                                _executablePath = rkVersionDetails.GetValue(@"ExecutablePath", "").ToString();
									// Candidates whose executable path is empty or does not point
									// to an existing file are skipped.
									if (File.Exists(_executablePath))
									{
										using (RegistryKey rkInterface = rkVersionDetails.OpenSubKey("Interfaces"))
										{
											if (rkInterface != null)
											{
												_cliVersion = rkInterface.GetValue(@"CommandLineInterfaceVersion", "").ToString();
												Version version; //e.g. 4.1.7
												// The interface version must parse as
												// System.Version; for "4.1.7" the major part "4" is
												// then looked up in the configured pairs.
												if (Version.TryParse(_cliVersion, out version))
												{
													string major = version.Major.ToString(); //e.g. 4
													if (dictVersionArgs.ContainsKey(major))
													{
														_isAvailable = true;
														_executableArgs = dictVersionArgs[major];
														// Stops at the first match, which leaves the path
														// and arguments of that version in the cached
														// fields.
														return _isAvailable.Value;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				return _isAvailable.Value;
			}
		}

		public static void Start()
		{
			// Does nothing unless IsAvailable has already been evaluated to true; an unchecked
			// null counts as unavailable.
			if (_isAvailable ?? false)
			{
				try
				{
					Evvonex.Common.Log.Warning("Calling SoundStudio {0}/{1}: \"{2}\" {3}", _ssVersion, _cliVersion, _executablePath, _executableArgs);
					// Disposing the returned Process releases only the handle, so the started
					// program keeps running.
					using (Process.Start(_executablePath, _executableArgs))
					{
					}
				}
				catch (System.Exception ex)
				{
					// Launch failures, such as a missing or blocked executable, are logged with
					// their type and message and are not rethrown.
					Log.Error(ex, "SoundStudioPresenter: Failure to start SoundStudio - {0}: {1}", ex.GetType().Name, ex.Message);
				}
			}
		}
	}
}
