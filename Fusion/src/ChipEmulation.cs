/*
 * Wraps a chip-emulation client so emulated left and right chips can stand in for real ones.
 * Active decides whether emulation is on: either an application setting or a machine registry
 * value must enable it, and ChipEmulationClient.EmulationIsRunning must report true. Every read
 * and write method returns at once unless that flag is set. Each one picks the emulator side from
 * the chip's DefinedSide and moves settings as XML strings between the client and XmlSettings,
 * which maps them onto a logical EEPROM or RAM layout. The client is created only in Connect, so
 * Connect must run before any method that reads, writes or identifies a chip.
 */
using System;
using System.Collections;
using System.Xml;
using Evvonex.Common;
using Lib = Evvonex.Lib.Common_v1;
using Belmerex.Lego2mm2;
using Fusion.DataBaseHandling;
using System.Collections.Generic;
using System.Text;
using Belmerex.BaseTypes;
using Fusion;
using ChipEmulationCln;
using Microsoft.Win32;

namespace Fusion
{
	internal class ChipEmulation
	{

		/// <summary>
		/// Set true only by Active and never reset in this class, so once emulation was found
		/// active it stays active for this instance.
		/// </summary>
		private bool _isActive;

		/// <summary>
		/// Shared by both sides and created lazily in Connect. The read, write and identification
		/// methods use it without a null check, so they rely on Connect having run first.
		/// </summary>
		private ChipEmulationCln.ChipEmulationClient _emulationClient;

		/// <summary>
		/// Raw EEPROM XML last read from the emulator for each side, overwritten by every EEPROM
		/// read and by GetChipID.
		/// </summary>
		private string _leftSettings;
		private string _rightSettings;

		/// <summary>
		/// Static, so shared by all ChipEmulation instances. They hold the device IDs last recorded
		/// by DetectWirelessHearingAids or ChangeSide and are zero until one of them sets them;
		/// ChangeSide compares against them to decide whether a swap is needed.
		/// </summary>
		private static Int64 _wamIDLeft;
		private static Int64 _wamIDRight;

		#region Properties
		internal bool IsActive
		{
			get { return this._isActive; }
		}
		#endregion

		internal ChipEmulation()
		{
			this._isActive = false;
		}

		#region Public methods
		/// <summary>
		/// ActiveFromConfig is evaluated first, and the registry is consulted only when it returns
		/// false. A false result leaves an earlier true untouched.
		/// </summary>
		internal bool Active()
		{
			if (this.ActiveFromConfig() || this.ActiveFromRegistery() )
			{
				if (ChipEmulationClient.EmulationIsRunning())
				{
					this._isActive = true;
				}
			}
			return this._isActive;
		}

		/// <summary>
		/// Walks the key path one segment at a time from HKLM and stops at the first missing
		/// segment. It then requires the ChipEmulator value to be exactly the string "1". A missing
		/// key, any other value, or an exception such as a non-string value failing the cast all
		/// give false.
		/// </summary>
		internal bool ActiveFromRegistery()
		{
			bool isActive = false;
			string path = @"SOFTWARE\Belverio\ChipEmulation";
			string keyToSearchFor = "ChipEmulator";
			RegistryKey currentPath = Registry.LocalMachine;
			string[] SubKeys = path.Split('\\');

			try
			{
				foreach (string SubKey in SubKeys)
				{
					currentPath = currentPath.OpenSubKey(SubKey);
					if (currentPath == null)
					{
						break;
					}
				}

				if (currentPath != null)
				{
					string foundValue = (string)currentPath.GetValue(keyToSearchFor);
					if (foundValue != null)
					{
						if (foundValue == "1")
						{
							isActive = true;
						}
					}
				}
			}
			catch (Exception)
			{
				isActive = false;
			}

			return isActive;
		}

		/// <summary>
		/// Only a ChipEmulator setting of exactly 1 enables emulation; any exception while loading
		/// the settings counts as disabled.
		/// </summary>
		private bool ActiveFromConfig()
		{
			bool isActive = false;
			try
			{
				EmulationSettings settings = new EmulationSettings();
				int emulator = settings.ChipEmulator;
				if (1 == emulator)
				{
					isActive = true;
				}
			}
			catch (Exception)
			{
				isActive = false;
			}
			return isActive;
		}

		/// <summary>
		/// Any side other than Right maps to the emulator's left side. Every call opens and then
		/// connects that side, even when the client already existed.
		/// </summary>
		internal void Connect(StrictSide side)
		{
			ChipEmulationCln.eSIDE emuSide = ChipEmulationCln.eSIDE.left;
			if (StrictSide.Right == side)
			{
				emuSide = ChipEmulationCln.eSIDE.right;
			}

			if (_emulationClient == null)
		{
				_emulationClient = new ChipEmulationCln.ChipEmulationClient();
			}
			_emulationClient.Open(emuSide);
			_emulationClient.Connect(emuSide);
		}

		/// <summary>
		/// Does nothing when no client has been created yet. It only disconnects the side; the
		/// client itself is released by Close.
		/// </summary>
		internal void DisconnectHI(StrictSide side)
		{
			ChipEmulationCln.eSIDE emuSide = ChipEmulationCln.eSIDE.left;
			if (StrictSide.Right == side)
			{
				emuSide = ChipEmulationCln.eSIDE.right;
			}

			if (_emulationClient != null)
			{
				_emulationClient.Disconnect(emuSide);
			}
		}

		internal void Close()
		{
			if (_emulationClient != null)
			{
				_emulationClient.Close();
			}
		}

		/// <summary>
		/// If the read or copy fails, the left entry is cleared before the original exception is
		/// rethrown, so a failed read leaves it empty rather than partly filled.
		/// </summary>
		internal void GetLeftChipID(ref Sideable<HIIdentification> identification)
		{
			try
			{
				identification.Left.CopyFrom(this.GetChipID(StrictSide.Left));
			}
			catch (Exception)
			{
				identification.Left.Clear();
				throw;
			}
		}

		internal void GetRightChipID(ref Sideable<HIIdentification> identification)
		{
			try
			{
				identification.Right.CopyFrom(this.GetChipID(StrictSide.Right));
			}
			catch (Exception)
			{
				identification.Right.Clear();
				throw;
			}
		}

		/// <summary>
		/// Fetches and caches the side's EEPROM XML, then loads it into the layout with invalid and
		/// out-of-range values ignored and the control vector included.
		/// </summary>
		internal void ReadEeprom(FusionChip chip, LogicalEepromLayout layout)
		{
			if (this._isActive)
			{
				string settings = "";
				if (chip.DefinedSide == StrictSide.Left)
				{
					_leftSettings = _emulationClient.ReadEeprom(ChipEmulationCln.eSIDE.left);
					settings = _leftSettings;
				}
				// The two side checks are independent, so a DefinedSide that is neither Left nor
				// Right leaves settings as the empty string.
				if (chip.DefinedSide == StrictSide.Right)
				{
					_rightSettings = _emulationClient.ReadEeprom(ChipEmulationCln.eSIDE.right);
					settings = _rightSettings;
				}

				XmlSettings xmlSettings = new XmlSettings("/", "");
				xmlSettings.ReadOnlyEnabled = false;
				xmlSettings.IgnoreInvalidXmlSettingsError = true;
				xmlSettings.IgnoreOutOfRangeXmlSettingsError = true;
				xmlSettings.WithContolVector = true;
				xmlSettings.SettingsFromXmlString(settings);
				// The namespace is taken from the first child of the root element and registered
				// under the ns prefix only when it is present.
				XmlNode node1 = xmlSettings.SettingsXmlDocument.DocumentElement.FirstChild;
				if (node1 != null && !(String.IsNullOrEmpty(node1.NamespaceURI)))
				{
					var manager = new XmlNamespaceManager(xmlSettings.SettingsXmlDocument.NameTable);
					xmlSettings.SetNameSpace("ns", node1.NamespaceURI);
				}

				xmlSettings.SetSettings(layout);
			}
		}

		/// <summary>
		/// In this attribute-list variant, any side other than Right reads the left emulator. After
		/// the attributes are filled from the XML, serial number bytes b0 to b3 that did not
		/// receive a valid value get fixed defaults: b0 = deviceID, b1 = b2 = 0, b3 = 0x30.
		/// </summary>
		internal void ReadEeprom(FusionChip chip, IEnumerable attributes)
		{
			if (this._isActive)
			{
				ChipEmulationCln.eSIDE emuSide = ChipEmulationCln.eSIDE.left;
				XmlSettings xmlSettings = new XmlSettings("/", "");
				xmlSettings.ReadOnlyEnabled = false;
				xmlSettings.IgnoreInvalidXmlSettingsError = true;
				xmlSettings.IgnoreOutOfRangeXmlSettingsError = true;
				UInt32 deviceID = 7;

				if (chip.DefinedSide == StrictSide.Right)
				{
					emuSide = ChipEmulationCln.eSIDE.right;
					_rightSettings = _emulationClient.ReadEeprom(emuSide);
					xmlSettings.SettingsFromXmlString(_rightSettings);
				}
				else
				{
					_leftSettings = _emulationClient.ReadEeprom(emuSide);
					xmlSettings.SettingsFromXmlString(_leftSettings);
				}

				XmlNode node1 = xmlSettings.SettingsXmlDocument.DocumentElement.FirstChild;

				var manager = new XmlNamespaceManager(xmlSettings.SettingsXmlDocument.NameTable);
				xmlSettings.SetNameSpace("ns", node1.NamespaceURI);
				xmlSettings.SetAttributeSettingsList(attributes);

				// Inside this loop, continue skips an attribute that already holds a valid value,
				// while break only leaves the switch; both paths go on to the next attribute.
				foreach (Belmerex.Lego2mm2.Attribute attribute in attributes)
				{
					switch (attribute.L2P.Name)
					{
						case "Serial_number_b0":
							if (attribute.RawValue.IsValid())
							{
								continue;
							}
							attribute.RawValue.Scalar = deviceID;
							break;
						case "Serial_number_b1":
							if (attribute.RawValue.IsValid())
							{
								continue;
							}
							attribute.RawValue.Scalar = 0x00;
							break;
						case "Serial_number_b2":
							if (attribute.RawValue.IsValid())
							{
								continue;
							}
							attribute.RawValue.Scalar = 0x00;
							break;
						case "Serial_number_b3":
							if (attribute.RawValue.IsValid())
							{
								continue;
							}
							attribute.RawValue.Scalar = 0x30;
							break;
					}
				}

			}
		}

		/// <summary>
		/// Serialises the layout into an emulation XML document with header and control vector. It
		/// writes the result to the chip's side only when GetSettings reports at least one change,
		/// so with zero changes nothing is sent.
		/// </summary>
		internal void WriteEeprom(FusionChip chip, LogicalEepromLayout layout)
		{
			if (this._isActive)
			{
				XmlSettings xmlSettings = new XmlSettings("memory_settings", "emulation");
				xmlSettings.WithContolVector = true;
				xmlSettings.AddHeaderInfo = true;
				int changes = xmlSettings.GetSettings("//", layout, false);

				string xmlSettingsString = xmlSettings.SettingsToXmlString(true);
				if (changes > 0)
				{
					if (chip.DefinedSide == StrictSide.Left)
					{
						_emulationClient.WriteEeprom(ChipEmulationCln.eSIDE.left, xmlSettingsString);
					}
					if (chip.DefinedSide == StrictSide.Right)
					{
						_emulationClient.WriteEeprom(ChipEmulationCln.eSIDE.right, xmlSettingsString);
					}
				}
			}
		}

		/// <summary>
		/// Only the first attribute is inspected: its third ancestor is taken as the RAM layout to
		/// fill. An empty attribute list, or an ancestor of another type, leaves ramlayout null.
		/// </summary>
		internal void ReadRam(FusionChip chip, IEnumerable attributes)
		{
			if (this._isActive)
			{
				XmlSettings xmlSettings = new XmlSettings("ram_settings", "");
				Belmerex.Lego2mm2.LogicalRamLayout ramlayout = null;
				foreach (Belmerex.Lego2mm2.Attribute attribute in attributes)
				{
					ramlayout = attribute.Parent.Parent.Parent as Belmerex.Lego2mm2.LogicalRamLayout;
					break;
				}

				if (chip.DefinedSide == StrictSide.Left)
				{
					Log.DebugFlow("Read ram emulator left");
					string xmlSettingsString = _emulationClient.ReadRam(ChipEmulationCln.eSIDE.left);
					Log.DebugFlow("Read ram emulator completed left");
					xmlSettings.SettingsFromXmlString(xmlSettingsString);
					xmlSettings.SetSettings(ramlayout);

				}
				if (chip.DefinedSide == StrictSide.Right)
				{
					Log.DebugFlow("Read ram emulator right");

					string xmlSettingsString = _emulationClient.ReadRam(ChipEmulationCln.eSIDE.right);
					Log.DebugFlow("Read ram emulator completed right");
					xmlSettings.SettingsFromXmlString(xmlSettingsString);
					xmlSettings.SetSettings(ramlayout);

				}
			}
		}

		/// <summary>
		/// Unlike WriteEeprom, the RAM XML is sent whether or not GetSettings found changes, and
		/// any side other than Right goes to the left emulator.
		/// </summary>
		internal void WriteRam(FusionChip chip, Belmerex.Lego2mm2.LogicalRamLayout layout)
		{
			if (this._isActive)
			{
				XmlSettings xmlSettings = new XmlSettings("ram_settings", "");
				xmlSettings.GetSettings("//", layout, false);

				string xmlSettingsString = xmlSettings.SettingsToXmlString(true);
				ChipEmulationCln.eSIDE emuSide = ChipEmulationCln.eSIDE.left;
				if (chip.DefinedSide == StrictSide.Right)
				{
					emuSide = ChipEmulationCln.eSIDE.right;
				}
				_emulationClient.writeRam(emuSide, xmlSettingsString);
			}
		}

		/// <summary>
		/// Forwards the raw opcode and payload to the emulator's PIFCommand for the chip's side;
		/// nothing is sent while emulation is inactive.
		/// </summary>
		internal void Function(FusionChip chip, byte opcode, byte[] data)
		{
			if (this._isActive)
			{
				ChipEmulationCln.eSIDE emuSide = ChipEmulationCln.eSIDE.left;
				if (chip.DefinedSide == StrictSide.Right)
				{
					emuSide = ChipEmulationCln.eSIDE.right;
				}
				_emulationClient.PIFCommand(emuSide, opcode, data);
			}
		}

		#endregion


		#region Private methods
		/// <summary>
		/// Reads and caches the side's EEPROM XML, then pulls identity fields from the children of
		/// the device_id window inside the device_id region, using each node's last child text. A
		/// failure inside the try disconnects the side and rethrows. A failure in ReadEeprom itself
		/// happens before the try and does not disconnect.
		/// </summary>
		public HIIdentification GetChipID(StrictSide side)
		{
			string xPathString;
			XmlNode regionNode;
			XmlDocument xmlDoc = new XmlDocument();

			HIIdentification identification = new HIIdentification();
			byte[] hiNumberArray = new byte[2];
			StringBuilder targetNameString = new StringBuilder(35);

			ChipEmulationCln.eSIDE emuSide = ChipEmulationCln.eSIDE.left;
			if (StrictSide.Right == side)
			{
				emuSide = ChipEmulationCln.eSIDE.right;
			}

			string settings = _emulationClient.ReadEeprom(emuSide);

			try
			{
				if (StrictSide.Left == side)
				{
					_leftSettings = settings;
					xmlDoc.LoadXml(_leftSettings);
				}
				if (StrictSide.Right == side)
				{
					_rightSettings = settings;
					xmlDoc.LoadXml(_rightSettings);
				}

				XmlNode node1 = xmlDoc.DocumentElement.FirstChild;

				XmlNamespaceManager xmlParser = new XmlNamespaceManager(xmlDoc.NameTable);
				// XPath needs a prefix to match elements in a default namespace, so the namespace
				// of the root's first child is bound to X.
				xmlParser.AddNamespace("X", node1.NamespaceURI);
				xPathString = "//X:region[@name='device_id']/X:window[@name='device_id']";
				regionNode = xmlDoc.SelectSingleNode(xPathString, xmlParser);
				foreach (XmlNode node in regionNode.ChildNodes)
				{
					XmlAttribute attribute = node.Attributes["name"];
					if (attribute != null)
					{
						switch (attribute.Value)
						{
							case "family_id_b0":
								hiNumberArray[0] = Convert.ToByte(node.LastChild.Value);
								break;
							case "family_id_b1":
								hiNumberArray[1] = Convert.ToByte(node.LastChild.Value);
								break;
							case "core_00_version":
								identification.TargetVersion = Convert.ToInt32(node.LastChild.Value);
								break;
							case "core_01_revision":
								identification.TargetRevision = Convert.ToInt32(node.LastChild.Value);
								break;
							case "manufacturer_id":
								identification.Manifacturer = Convert.ToInt32(node.LastChild.Value);
								break;

						}
						// Each attribute whose name contains _target adds one character, in
						// document order, and a value of "0" is skipped; for example, values 65,
						// 66 and 0 yield "AB". Substring(5, 2) needs a name of at least seven
						// characters, otherwise the resulting exception takes the disconnect path.
						if (attribute.Value.Contains("_target"))
						{
							string byteString = attribute.Value.Substring(5, 2);
							int byteNumber = Convert.ToInt32(byteString);
							if (node.LastChild.Value != "0")
							{
								targetNameString.Append((char)Convert.ToInt32(node.LastChild.Value));
							}
						}
					}
				}
				// Both values are derived from the two family-id bytes; a byte with no matching
				// node in the XML stays 0.
				identification.HINumber = HIIdentification.ExtractHINumber(hiNumberArray);
				identification.BrandID = HIIdentification.ExtractBrandID(hiNumberArray);
				identification.TargetName = targetNameString.ToString();

			}
			catch (Exception ex)
			{
				DisconnectHI(side);
				throw ex;
			}
			return identification;
		}

		/// <summary>
		/// Same read, caching and namespace setup as the layout ReadEeprom, but without the control
		/// vector flag, and it applies only control settings through SetControlSettings.
		/// </summary>
		internal void ReadStructure(FusionChip chip, LogicalEepromLayout layout)
		{
			if (this._isActive)
			{
				string settings = "";
				if (chip.DefinedSide == StrictSide.Left)
				{
					_leftSettings = _emulationClient.ReadEeprom(ChipEmulationCln.eSIDE.left);
					settings = _leftSettings;
				}
				if (chip.DefinedSide == StrictSide.Right)
				{
					_rightSettings = _emulationClient.ReadEeprom(ChipEmulationCln.eSIDE.right);
					settings = _rightSettings;
				}

				XmlSettings xmlSettings = new XmlSettings("/", "");
				xmlSettings.ReadOnlyEnabled = false;
				xmlSettings.IgnoreInvalidXmlSettingsError = true; 
				xmlSettings.IgnoreOutOfRangeXmlSettingsError = true;
				xmlSettings.SettingsFromXmlString(settings);
				XmlNode node1 = xmlSettings.SettingsXmlDocument.DocumentElement.FirstChild;
				if ((node1 != null) && (!String.IsNullOrEmpty(node1.NamespaceURI)))
				{
					var manager = new XmlNamespaceManager(xmlSettings.SettingsXmlDocument.NameTable);
					xmlSettings.SetNameSpace("ns", node1.NamespaceURI);
				}

				xmlSettings.SetControlSettings(layout);
			}
		}

		#endregion

		#region Should be somewhere Else - Maybe in PIF and project layer

		/// <summary>
		/// Connects both sides and probes each one with GetChipID. Every side whose target name is
		/// non-empty gets an entry with a fixed device ID (left 7, right 8) and vendor ID 3. Both
		/// sides are then disconnected. Probe failures are swallowed, so an absent side simply adds
		/// no entry and the returned count is 0, 1 or 2. The IDs are also stored in the static
		/// fields that ChangeSide compares against.
		/// </summary>
		internal int DetectWirelessHearingAids(ref List<WirelessAddressInformation> wirelessAddressInformation)
		{
			// The caller's list is replaced, not appended to.
			wirelessAddressInformation = new List<WirelessAddressInformation>();
			
			Connect(StrictSide.Left);
			Connect(StrictSide.Right);
				
				HIIdentification hiIdentification = null;
				try
				{
					hiIdentification = GetChipID(StrictSide.Left);
				}
				catch (Exception)
				{
				}

				if ((hiIdentification != null) && (hiIdentification.TargetName != ""))
				{
					WirelessAddressInformation wirelessAddressInformationLeft = new WirelessAddressInformation();
					wirelessAddressInformationLeft.DeviceId = Int64.Parse("7"); 
					_wamIDLeft = wirelessAddressInformationLeft.DeviceId;
					wirelessAddressInformationLeft.Side = DetectionSide.Left;
					wirelessAddressInformationLeft.VendorId = 3;
					wirelessAddressInformation.Add(wirelessAddressInformationLeft);
					Log.DebugFlow("Emulated WAM Device={0} Side={1}", wirelessAddressInformationLeft.DeviceId, wirelessAddressInformationLeft.Side.ToString());
				}


				hiIdentification = null;
				try
				{
					hiIdentification = GetChipID(StrictSide.Right);
				}
				catch (Exception)
				{
				}
				if ((hiIdentification != null) && (hiIdentification.TargetName != ""))
				{
					WirelessAddressInformation wirelessAddressInformationRight = new WirelessAddressInformation();
					wirelessAddressInformationRight.DeviceId = Int64.Parse("8"); 
					_wamIDRight = wirelessAddressInformationRight.DeviceId;
					wirelessAddressInformationRight.Side = DetectionSide.Right;
					wirelessAddressInformationRight.VendorId = 3;
					wirelessAddressInformation.Add(wirelessAddressInformationRight);
					Log.DebugFlow("Emulated WAM Device={0} Side={1}", wirelessAddressInformationRight.DeviceId, wirelessAddressInformationRight.Side.ToString());
				}

				DisconnectHI(StrictSide.Left);
				DisconnectHI(StrictSide.Right);

			Log.DebugFlow("Number of emulated NearLink Devices : {0}", wirelessAddressInformation.Count.ToString());
			return wirelessAddressInformation.Count;
		}

		/// <summary>
		/// Acts only when the requested ID pair differs from the recorded one, and asks for the
		/// right side only when the recorded left ID is 0. A null result from SwapHi triggers a
		/// recovery: that side is connected, the swap is retried once with its result ignored, and
		/// the side is disconnected again. The new IDs are recorded either way, so repeating the
		/// same call does nothing.
		/// </summary>
		internal void ChangeSide(Int64	wamIDLeft, Int64 wamIDRight)
		{
			if (this._isActive)
			{
				if (_wamIDLeft != wamIDLeft || _wamIDRight != wamIDRight)
				{
					ChipEmulationCln.eSIDE side = ChipEmulationCln.eSIDE.left;
					if (_wamIDLeft == 0)
					{
						// Right is connected and our carrythrough settings has been set to no hi connetion, so side will always be connected as 'left'
						side = ChipEmulationCln.eSIDE.right;
					}
					
					// Only whether the returned XML is null is checked; its contents are not used.
					string emulation_settings = _emulationClient.SwapHi(side);
					if (emulation_settings == null)
					{
						StrictSide wrongSide = StrictSide.Left;
						if (side == ChipEmulationCln.eSIDE.right)
						{
							wrongSide = StrictSide.Right;
						}

						Connect(wrongSide);
						_emulationClient.SwapHi(side);

						DisconnectHI(wrongSide);
					}
					_wamIDLeft = wamIDLeft;
					_wamIDRight = wamIDRight;
				}
			}
		}
		#endregion
	}
}
