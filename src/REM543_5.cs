/*
 * Describes one relay object type to its host: its identity, icon, verbs, accepted parents and
 * tools, plus a set of hardware properties whose values are mirrored in a 15-character order
 * number. PropertyChange is the hub. A change to the type, revision, functionality, hardware,
 * voltage, sensor or display rewrites the matching characters of the cached order number through
 * buildOrderNumber or replaceOrderNumber. An edited order number goes the other way:
 * splitOrderNumber cuts it into tokens and ApplyOrderNumber pushes each changed token back onto
 * its property. The kernel captured by Initialize or ObjectCreate must be set before
 * PropertyChange needs it, and the deprecated flag decides whether type changes switch which
 * revision property is visible. The remaining members find parameter description XML and
 * .resources files by language and standard, and turn them into parameter lists, menus, document
 * verbs and description tables.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
	/// <summary>
	/// Object type for the REM 543/545 relays.
	/// </summary>
	public class REM543_5 : GlobalizedObject, IPCMObjectType, IPCMStructureHooks, IPCMCommunicationMode, IPCMDocumentViewer,
		IPCMParameterTypeDataBroker, IPCMParameterTypeDataInterfaceVersionBroker,
		DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcherBroker,
		DRAVEVIO.PCM.PCMConfigurationWizard.IPCMConfigurationWizardBroker, IPCMDRDispatcherBroker, IPCMObjectAccess, IDisposable,
		IPCMSignalMonitoringDispatcherBroker, IPCMParameterForCommunicationBroker, IPCMLanguageMappingBroker,
		IPCMMenuForCommunicationBroker, IPCMGetLanguageMappedParameterDataBroker
	{
		/// <summary>
		/// Holds the wizard returned by the latest GetConfigurationWizard call; Dispose clears it.
		/// </summary>
		private ObjectTypeWizard.ObjectTypeWizardMain otw;
		/// <summary>
		/// The dialog opened by StartWizard, replaced on each start and cleared by Dispose.
		/// </summary>
		private DRAVEVIO.PCM.PCMConfigurationWizard.PCMConfigurationWizard configWizard;
		/// <summary>
		/// Cached IED type; it selects which of the four revision fields below PropertyChange and
		/// ApplyOrderNumber read and write.
		/// </summary>
		private REMType remType = REMType.REM543;
		private REM543Revision revisionREM543 = REM543Revision.C;
		private REM543RRevision revisionREM543R = REM543RRevision.B;
		private REM545Revision revisionREM545 = REM545Revision.B;
		private REM545RRevision revisionREM545R = REM545RRevision.B;
		/// <summary>
		/// Serves the import and export verbs and ImportConfigurationFromWizard; Dispose sets it to
		/// null.
		/// </summary>
		private DRAVEVIO.PCM.ObjectTypes.FI.REM.Import import = new DRAVEVIO.PCM.ObjectTypes.FI.REM.Import();
		/// <summary>
		/// Host kernel, set by Initialize or by ObjectCreate in its Before phase; while it is null
		/// ObjectTools returns null.
		/// </summary>
		private IPCMKernel kernel = null;
		/// <summary>
		/// Starts true and is cleared by Initialize on the two frame hosts or by
		/// InitializePropertyAttributes; once false, PropertyChange stops toggling revision
		/// visibility.
		/// </summary>
		private bool deprecated = true;
		private DisplaySupportEnum displaySupport = DisplaySupportEnum.A;
		private SensorSupportEnum sensorSupport = SensorSupportEnum.A;
		private AuxilaryVoltageEnum auxilaryVoltage = AuxilaryVoltageEnum.A;
		private FunctionalityLevelEnum functionalityLevel = FunctionalityLevelEnum.M;
		private HardwareNumberEnum hardwareNumber = HardwareNumberEnum._212;
		/// <summary>
		/// The default order number spells out the defaults above: indexes 0-5 hold the type, 6
		/// revision C, 7 level M, 8-10 hardware 212, 11 voltage A, 12 a fixed A, 13 sensor A and 14
		/// display A.
		/// </summary>
		private string orderNumber = "REM543CM212AAAA";
		private PropertyDescriptorCollection properties = null;

		/// <summary>
		/// Static so the base constructor call can receive it; LocalizableCategoryAttribute reads
		/// its category texts from the same manager.
		/// </summary>
		private static ResourceManager resourceManager = new ResourceManager("REM543_5.Dyn_REM543_5", System.Reflection.Assembly.GetExecutingAssembly());

		public REM543_5() : base(resourceManager)
		{
		}

		/// <summary>
		/// Stores the kernel that ObjectTools, PropertyChange and GetLanguage use later.
		/// </summary>
		public void Initialize(IPCMKernel ker)
		{
			kernel = ker;
			// Only PCM600 and PCMFRAME hosts clear deprecated, which stops PropertyChange from
			// switching revision visibility.
			if (ker.ProductID == "PCM600" || ker.ProductID == "PCMFRAME")
				deprecated = false;
		}

		[Browsable(false)]
		public string[] DataServers
		{
			get { return null; }
		}

		[LocalizableCategory("Appearance")]
		public string Description
		{
			// Text comes from the description entry of the shared resources, so it follows the
			// resource culture.
			get { return resourceManager.GetString("description"); }
		}

		[Browsable(false)]
		public bool Visible
		{
			get { return true; }
		}

		[LocalizableCategory("Appearance")]
		public string Caption
		{
			get { return "REM 543,545"; }
		}

		/// <summary>
		/// Rebuilds the descriptor collection from the base class on every call and keeps the
		/// latest one in properties.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(IPCMNavigatorStructureObject nso)
		{
			properties = base.GetProperties();
			return properties;
		}

		public PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso)
		{
			PCMVerbCollection verbs = new PCMVerbCollection();
			// Frame hosts are recognized by product ID; on them import is hidden and the wizard
			// verb is added, while export is offered on every host.
			bool isFrame = nso.Kernel.ProductID == "PCM600" || nso.Kernel.ProductID == "PCMFRAME";

			PCMVerb importVerb = new PCMVerb(resourceManager.GetString("import"));
			importVerb.Click += new PCMVerbEventHandler(import_Click);
			if (isFrame)
				importVerb.Visible = false;
			verbs.Add(importVerb);
			PCMVerb exportVerb = new PCMVerb(resourceManager.GetString("export"));
			exportVerb.Click += new PCMVerbEventHandler(export_Click);
			verbs.Add(exportVerb);

			if (isFrame)
			{
				PCMVerb wizardVerb = new PCMVerb(resourceManager.GetString("wizardname"));
				wizardVerb.Click += new PCMVerbEventHandler(wizard_Click);
				verbs.Add(wizardVerb);
				// Removing after Add means that, on frame hosts, the import verb is absent in the
				// communication structure and present but hidden in other structures.
				if (nso.StructureType == DataStructureType.COMMUNICATION)
					verbs.Remove(importVerb);
			}
			return verbs;
		}

		[Browsable(false)]
		public string Name
		{
			get { return "REM543_5"; }
		}

		[Browsable(false)]
		[PCMPropertyAppendContent(true)]
		public string[] ObjectTools
		{
			// The list follows the navigator's active structure: only the LN wizard in the
			// communication structure, the three plant tools in the plant structure, and null for
			// any other structure.
			get
			{
				if (kernel == null)
					return null;

				if (kernel.Navigator.ActiveStructure.StructureType == DataStructureType.COMMUNICATION)
					return new string[] { "LNWizard" };
				else if (kernel.Navigator.ActiveStructure.StructureType == DataStructureType.PLANT)
					return new string[] { "PST", "DRHToolPCM600", "Signal Monitoring" };
				else
					return null;
			}
		}

		[Browsable(false)]
		public DataStructureObjectType Type
		{
			get { return DataStructureObjectType.IED; }
		}

		public string GetMemberObjectType(IPCMNavigatorStructureObject nso)
		{
			return "IED";
		}

		[Browsable(false)]
		public bool ParentControlByTypeEnabled
		{
			get { return true; }
		}

		[Browsable(false)]
		public bool ParentControlByNameEnabled
		{
			get { return true; }
		}

		[Browsable(false)]
		public string Group
		{
			get { return resourceManager.GetString("group"); }
		}

		[Browsable(false)]
		public System.Drawing.Image Icon
		{
			// Reads REM54x.ico from the assembly folder on every access; Image.FromFile throws
			// FileNotFoundException when the file is missing.
			get { return System.Drawing.Image.FromFile(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "REM54x.ico")); }
		}

		/// <summary>
		/// Communication parents are subnetworks, dongles and IEDs, plant parents only bays; other
		/// structures get null.
		/// </summary>
		public DataStructureObjectType[] GetAcceptedParentsByType(DataStructureType dst)
		{
			if (dst.Equals(DataStructureType.COMMUNICATION))
			{
				return new DataStructureObjectType[] {
					DataStructureObjectType.SUBNETWORK,
					DataStructureObjectType.DONGLE,
					DataStructureObjectType.IED };
			}
			else if (dst.Equals(DataStructureType.PLANT))
			{
				return new DataStructureObjectType[] { DataStructureObjectType.BAY };
			}
			else
				return null;
		}

		public string[] GetAcceptedParentsByName(DataStructureType dst)
		{
			// The same five parent names are returned for every structure type, unlike the
			// type-based check above.
			return new string[] { "LON Subnetwork", "SPA Subnetwork", "IEC61850 Dongle", "IEC61850 IED GW", "Bay" };
		}

		public void ObjectCaptionChange(IPCMNavigatorStructureObject selectedNso, string currentCaption, string newCaption)
		{
		}

		/// <summary>
		/// Keeps the cached fields, the order number and related properties in step after the host
		/// changes one property. The IED type takes two passes: the first turns a non-enum value
		/// into a REMType or resets it to its default, and the second writes the type into the
		/// order number and repairs the hardware number. Every other known property writes its
		/// token at a fixed index: revision 6, functionality 7, hardware 8-10, voltage 11, sensor
		/// 13, display 14.
		/// </summary>
		public void PropertyChange(string tableName, string propertyName, object oldPropertyValue, object newPropertyValue, IPCMNavigatorStructureObject selectedNso)
		{
			if (propertyName == "IEDType")
			{
				// A value that is not yet a REMType, such as typed text, is matched against the
				// enum names without regard to case, so rem545 becomes REM545.
				if (newPropertyValue.GetType() != typeof(REMType))
				{
					object parsedType = null;
					bool found = false;
					foreach (string typeName in Enum.GetNames(typeof(REMType)))
					{
						if (typeName.ToUpper().Equals(newPropertyValue.ToString().ToUpper()))
						{
							parsedType = Enum.Parse(typeof(REMType), typeName, true);
							found = true;
							break;
						}
					}

					if (found)
					{
						selectedNso.Dso.SetPropertyValue(propertyName, parsedType);
					}
					else
					{
						// The PCMToolException is only constructed with the message; the property
						// is then reset to its spec default, and a failure of that reset is
						// ignored.
						new PCMToolException(newPropertyValue.ToString() + resourceManager.GetString("isNotValidPropertyFor") + resourceManager.GetString("IEDType"), DRAVEVIO.PCM.Utility.Logging.Category.Error);
						try
						{
							selectedNso.Dso.SetPropertyValue(propertyName, selectedNso.Dso.GetPropertySpec(propertyName).DefaultValue);
						}
						catch
						{
						}
					}
				}
				else
				{
					// kernel must have been set by Initialize or ObjectCreate. Revision visibility
					// is switched here only while deprecated is still true and the host is COM_610
					// or CET_SPAZC40X; InitializePropertyAttributes clears deprecated.
					if (deprecated && (kernel.ProductID == "COM_610" || kernel.ProductID == "CET_SPAZC40X"))
						ShowRevisionOf((DRAVEVIO.PCM.Data.PropertyBag)selectedNso.Dso.GetPropertyTable(), newPropertyValue.ToString().ToUpper());

					// Keeps an SCLIedType property, where the object has one, equal to the type
					// name.
					if (selectedNso.Dso.HasProperty("SCLIedType"))
						selectedNso.Dso.SetPropertyValue("SCLIedType", newPropertyValue.ToString());
				}
			}

			// Works from the cached order number rather than the property value, so the caches
			// must be current for the written number to be right.
			string currentOrderNumber = OrderNumber;

			if (propertyName.ToUpper().Equals("IEDTYPE"))
			{
				// The order number keeps six characters for the type, so an R at index 6 is cut
				// and REM545R becomes REM545; the R variant is carried instead by an odd hardware
				// number, which splitOrderNumber reads back.
				string typeToken = newPropertyValue.ToString();
				if (typeToken.Length > 6 && typeToken.Substring(6, 1).Equals("R"))
					typeToken = typeToken.Substring(0, 6);

				currentOrderNumber = replaceOrderNumber(currentOrderNumber, typeToken, 0);
				// replaceOrderNumber returns an empty string when the cached number is too short
				// for the token; the first six characters of the type name then become the whole
				// order number.
				if (currentOrderNumber.Equals(""))
				{
					currentOrderNumber = newPropertyValue.ToString();
					if (currentOrderNumber.Length > 6)
						currentOrderNumber = currentOrderNumber.Substring(0, 6);
				}

				// Parsing ignores case, and a failed parse leaves the cached type unchanged.
				try
				{
					IEDType = (REMType)Enum.Parse(typeof(REMType), newPropertyValue.ToString(), true);
				}
				catch
				{
				}

				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);

				// Each type owns four hardware numbers; if the current one belongs to another
				// type, the first of the new type's list replaces it, so switching to REM545 with
				// _212 selected sets _222. Together with the HardwareNumber branch, which sets the
				// type from the hardware, this keeps type and hardware matching in both
				// directions.
				try
				{
					HardwareNumberEnum[] allowedHardware = null;
					if (IEDType == REMType.REM543)
						allowedHardware = new HardwareNumberEnum[] { HardwareNumberEnum._212, HardwareNumberEnum._214, HardwareNumberEnum._216, HardwareNumberEnum._218 };
					else if (IEDType == REMType.REM543R)
						allowedHardware = new HardwareNumberEnum[] { HardwareNumberEnum._213, HardwareNumberEnum._215, HardwareNumberEnum._217, HardwareNumberEnum._219 };
					else if (IEDType == REMType.REM545)
						allowedHardware = new HardwareNumberEnum[] { HardwareNumberEnum._222, HardwareNumberEnum._224, HardwareNumberEnum._226, HardwareNumberEnum._228 };
					else if (IEDType == REMType.REM545R)
						allowedHardware = new HardwareNumberEnum[] { HardwareNumberEnum._223, HardwareNumberEnum._225, HardwareNumberEnum._227, HardwareNumberEnum._229 };

					if (allowedHardware != null)
					{
						HardwareNumberEnum currentHardware = (HardwareNumberEnum)selectedNso.Dso.GetPropertyValue("HardwareNumber");
						if (Array.IndexOf(allowedHardware, currentHardware) < 0)
							selectedNso.Dso.SetPropertyValue("HardwareNumber", allowedHardware[0]);
					}
				}
				catch
				{
				}
			}
			else if (propertyName.ToUpper().Equals("ORDERNUMBER"))
			{
				// The cache takes the new value before the length check; a number longer than 15
				// characters is reported and the old value is written back into the same table.
				OrderNumber = (string)newPropertyValue;
				if (OrderNumber.Length > 15)
				{
					new PCMToolException(resourceManager.GetString("tooLongOrderNumber"), DRAVEVIO.PCM.Utility.Logging.Category.Error);
					selectedNso.Dso.SetPropertyValue(propertyName, tableName, oldPropertyValue);
				}

				// Only a real change of text spreads the order number onto the other properties,
				// so setting the same value again does no work.
				if (!newPropertyValue.ToString().Equals(oldPropertyValue.ToString()))
					ApplyOrderNumber(selectedNso);
			}
			else if (propertyName.Length > 7 && propertyName.ToUpper().Substring(0, 8).Equals("REVISION"))
			{
				// Any property whose name starts with Revision writes one letter at index 6; the
				// value is stored in the revision field of the cached type, whatever suffix the
				// property name has.
				currentOrderNumber = buildOrderNumber(currentOrderNumber, newPropertyValue.ToString(), 6);
				string typeName = IEDType.ToString();
				if (typeName.Equals("REM543"))
					RevisionREM543 = (REM543Revision)newPropertyValue;
				else if (typeName.Equals("REM543R"))
					RevisionREM543R = (REM543RRevision)newPropertyValue;
				else if (typeName.Equals("REM545"))
					RevisionREM545 = (REM545Revision)newPropertyValue;
				else if (typeName.Equals("REM545R"))
					RevisionREM545R = (REM545RRevision)newPropertyValue;
				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);
			}
			else if (propertyName.ToUpper().Equals("FUNCTIONALITYLEVEL"))
			{
				currentOrderNumber = buildOrderNumber(currentOrderNumber, newPropertyValue.ToString(), 7);
				FunctionalityLevel = (FunctionalityLevelEnum)newPropertyValue;
				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);
			}
			else if (propertyName.ToUpper().Equals("HARDWARENUMBER"))
			{
				string hardwareText = newPropertyValue.ToString();
				// The enum name has a leading underscore, so _214 becomes 214 and fills indexes 8
				// to 10: REM543CM212AAAA becomes REM543CM214AAAA.
				currentOrderNumber = buildOrderNumber(currentOrderNumber, hardwareText.Substring(1, hardwareText.Length - 1), 8);
				HardwareNumber = (HardwareNumberEnum)newPropertyValue;
				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);

				try
				{
					bool known = true;
					REMType matchingType = REMType.REM543;
					// Maps the hardware number back to its type: within each group the even
					// numbers belong to the plain types and the odd ones to the R variants; an
					// unknown name changes nothing.
					switch (hardwareText)
					{
						case "_212":
						case "_214":
						case "_216":
						case "_218":
							matchingType = REMType.REM543;
							break;
						case "_213":
						case "_215":
						case "_217":
						case "_219":
							matchingType = REMType.REM543R;
							break;
						case "_222":
						case "_224":
						case "_226":
						case "_228":
							matchingType = REMType.REM545;
							break;
						case "_223":
						case "_225":
						case "_227":
						case "_229":
							matchingType = REMType.REM545R;
							break;
						default:
							known = false;
							break;
					}

					// The type is written only when it differs, and any failure here, such as a
					// stored IEDType value that is not a REMType, is swallowed.
					if (known && (REMType)selectedNso.Dso.GetPropertyValue("IEDType") != matchingType)
						selectedNso.Dso.SetPropertyValue("IEDType", matchingType);
				}
				catch
				{
				}
			}
			else if (propertyName.ToUpper().Equals("AUXILIARVOLTAGE"))
			{
				// Voltage goes to index 11; no property writes index 12, and buildOrderNumber sets
				// it to A.
				currentOrderNumber = buildOrderNumber(currentOrderNumber, newPropertyValue.ToString(), 11);
				AuxiliarVoltage = (AuxilaryVoltageEnum)newPropertyValue;
				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);
			}
			else if (propertyName.ToUpper().Equals("SENSORSUPPORT"))
			{
				// Sensor support goes to index 13.
				currentOrderNumber = buildOrderNumber(currentOrderNumber, newPropertyValue.ToString(), 13);
				SensorSupport = (SensorSupportEnum)newPropertyValue;
				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);
			}
			else if (propertyName.ToUpper().Equals("DISPLAYSUPPORT"))
			{
				// Display support goes to index 14, the last character of a 15-character number.
				currentOrderNumber = buildOrderNumber(currentOrderNumber, newPropertyValue.ToString(), 14);
				DisplaySupport = (DisplaySupportEnum)newPropertyValue;
				selectedNso.Dso.SetPropertyValue("OrderNumber", currentOrderNumber);
			}
		}

		/// <summary>
		/// Splits the order number into its tokens and pushes every changed token to the matching property.
		/// </summary>
		private void ApplyOrderNumber(IPCMNavigatorStructureObject selectedNso)
		{
			// Declared outside the loop, so if splitOrderNumber throws, the previous token is used
			// again for this index.
			string token = "";
			// Eight tokens are read, but index 5 (the fixed character at position 12) has no case
			// below and is skipped. Each case compares its token with the cached value, sets the
			// property only on a difference, and marks the number invalid when the token can't be
			// mapped.
			for (int tokenIndex = 0; tokenIndex < 8; tokenIndex++)
			{
				int index;
				try
				{
					token = splitOrderNumber(OrderNumber, tokenIndex);
				}
				catch (Exception)
				{
				}

				switch (tokenIndex)
				{
					case 0:
						// A token that is a prefix of the current type name counts as unchanged,
						// so token REM543 with current type REM543R keeps the R variant.
						if (!IEDType.ToString().StartsWith(token))
						{
							index = getTypeEnumIndex(token);
							if (index < 0)
								MarkOrderNumberInvalid(selectedNso);
							else
								selectedNso.Dso.SetPropertyValue("IEDType", (REMType)index);
						}
						break;

					case 1:
						// One letter maps to its alphabet position, so C gives 3; a longer token,
						// or a character that sorts before A, gives zero or less and marks the
						// number invalid.
						index = getAlphabetEnumIndex(token);
						if (index > 0)
						{
							bool changed = true;
							string typeName = IEDType.ToString();
							if (typeName.Equals("REM543"))
							{
								if ((int)RevisionREM543 == index) changed = false;
								// A letter past the highest revision of the type is replaced by
								// the current revision, so D on REM543 leaves the revision as it
								// was.
								if (index > (int)REM543Revision.C) index = (int)RevisionREM543;
							}
							else if (typeName.Equals("REM543R"))
							{
								if ((int)RevisionREM543R == index) changed = false;
								if (index > (int)REM543RRevision.B) index = (int)RevisionREM543R;
							}
							else if (typeName.Equals("REM545"))
							{
								if ((int)RevisionREM545 == index) changed = false;
								if (index > (int)REM545Revision.B) index = (int)RevisionREM545;
							}
							else if (typeName.Equals("REM545R"))
							{
								if ((int)RevisionREM545R == index) changed = false;
								if (index > (int)REM545RRevision.B) index = (int)RevisionREM545R;
							}

							if (changed)
							{
								// The name is built from the type, such as RevisionREM545R, which
								// is the property ShowRevisionOf makes visible for that type.
								string revisionProperty = "Revision" + IEDType;
								if (typeName.Equals("REM543"))
									selectedNso.Dso.SetPropertyValue(revisionProperty, (REM543Revision)index);
								else if (typeName.Equals("REM543R"))
									selectedNso.Dso.SetPropertyValue(revisionProperty, (REM543RRevision)index);
								else if (typeName.Equals("REM545"))
									selectedNso.Dso.SetPropertyValue(revisionProperty, (REM545Revision)index);
								else if (typeName.Equals("REM545R"))
									selectedNso.Dso.SetPropertyValue(revisionProperty, (REM545RRevision)index);
							}
						}
						else
							MarkOrderNumberInvalid(selectedNso);
						break;

					case 2:
						index = getFunctionalityEnumIndex(token);
						// X works as a wildcard and neither marks the number invalid nor changes
						// the level; M gives 1 and G gives 2.
						if (index < 0 && !token.Equals("X"))
							MarkOrderNumberInvalid(selectedNso);
						else if (!token.Equals(FunctionalityLevel.ToString()) && !token.Equals("X"))
							selectedNso.Dso.SetPropertyValue("FunctionalityLevel", (FunctionalityLevelEnum)index);
						break;

					case 3:
						// Digits become the enum value by subtracting 211, so 214 gives 3, which
						// is _214, while 220 gives 9, which isn't defined and marks the number
						// invalid. XXX is the wildcard here, and the cached name is compared
						// without its leading underscore.
						index = getHardwareEnumIndex(token);
						if (!Enum.IsDefined(typeof(HardwareNumberEnum), index) && !token.Equals("XXX"))
							MarkOrderNumberInvalid(selectedNso);
						else if (!token.Equals("XXX") && !token.Equals(HardwareNumber.ToString().Substring(1, 3)))
							selectedNso.Dso.SetPropertyValue("HardwareNumber", (HardwareNumberEnum)index);
						break;

					case 4:
						index = getAlphabetEnumIndex(token);
						// The letter's position must be a defined voltage value: A (1) and C (3)
						// pass, while B (2) marks the number invalid.
						if (!Enum.IsDefined(typeof(AuxilaryVoltageEnum), index) && !token.Equals("X"))
							MarkOrderNumberInvalid(selectedNso);
						else if (!token.Equals(AuxiliarVoltage.ToString()) && !token.Equals("X"))
							selectedNso.Dso.SetPropertyValue("AuxiliarVoltage", (alphabetEnum)index);
						break;

					case 6:
						index = getAlphabetEnumIndex(token);
						if (!Enum.IsDefined(typeof(SensorSupportEnum), index) && !token.Equals("X"))
							MarkOrderNumberInvalid(selectedNso);
						else if (!token.Equals(SensorSupport.ToString()) && !token.Equals("X"))
							selectedNso.Dso.SetPropertyValue("SensorSupport", (alphabetEnum)index);
						break;

					case 7:
						index = getAlphabetEnumIndex(token);
						if (!Enum.IsDefined(typeof(DisplaySupportEnum), index) && !token.Equals("X"))
							MarkOrderNumberInvalid(selectedNso);
						else if (!token.Equals(DisplaySupport.ToString()) && !token.Equals("X"))
							selectedNso.Dso.SetPropertyValue("DisplaySupport", (alphabetEnum)index);
						break;
				}
			}
		}

		/// <summary>
		/// Reports an unusable token by writing X into a property named X when the object has one;
		/// any failure is ignored, so objects without that property see nothing.
		/// </summary>
		private static void MarkOrderNumberInvalid(IPCMNavigatorStructureObject nso)
		{
			try
			{
				if (nso.Dso.HasProperty("X"))
					nso.Dso.SetPropertyValue("X", "X");
			}
			catch
			{
			}
		}

		public void ObjectDelete(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject sentencedToDeathNso, HookPhase phase)
		{
		}

		/// <summary>
		/// Takes the kernel from the parent before creation, so an object created before Initialize
		/// still has a kernel for PropertyChange and ObjectTools.
		/// </summary>
		public void ObjectCreate(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject newNso, HookPhase phase)
		{
			if (phase == HookPhase.Before)
				kernel = parentNso.Kernel;
		}

		public void ObjectCopy(IPCMNavigatorStructureObject sourceNso, IPCMNavigatorStructureObject newParentNso, IPCMNavigatorStructureObject newNso, HookPhase phase)
		{
		}

		public void ObjectMove(IPCMNavigatorStructureObject toBeMovedNso, IPCMNavigatorStructureObject sourceParentNso, IPCMNavigatorStructureObject targetParentNso, HookPhase phase)
		{
		}

		public void ObjectInsert(IPCMNavigatorStructureObject toBeMovedNso, IPCMNavigatorStructureObject sourceParentNso, IPCMNavigatorStructureObject targetParentNso, HookPhase phase)
		{
		}

		/// <summary>
		/// Places the token at the given position and keeps the other characters of the current order number.
		/// </summary>
		private string buildOrderNumber(string current, string replace, int pos)
		{
			// Starts from a template in which only the new token and the A at index 12 are not X,
			// then fills each X from the current number. For current REM543CM212AAAA and G at
			// index 7, the template XXXXXXXGXXXXAXX gives REM543CG212AAAA.
			char[] result = fillOrderNumber(replace, pos).ToCharArray();
			int index = 0;
			// If current is shorter than 15 characters, the positions past its end keep their
			// template characters.
			foreach (char character in current)
			{
				if (result[index] == 'X')
					result[index] = character;
				index++;
			}
			return new string(result);
		}

		private string fillOrderNumber(string tokenValue, int pos)
		{
			// Fourteen X with an A inserted at index 12 make the 15-character template
			// XXXXXXXXXXXXAXX.
			string template = "".PadLeft(14, 'X');
			template = template.Insert(12, "A");
			return replaceOrderNumber(template, tokenValue, pos);
		}

		/// <summary>
		/// Needs the exact, case-sensitive name, including the R of the variants; anything else
		/// gives -1.
		/// </summary>
		private int getTypeEnumIndex(string searchItem)
		{
			if (searchItem.Equals("REM543")) return (int)REMType.REM543;
			if (searchItem.Equals("REM543R")) return (int)REMType.REM543R;
			if (searchItem.Equals("REM545")) return (int)REMType.REM545;
			if (searchItem.Equals("REM545R")) return (int)REMType.REM545R;
			return -1;
		}

		private int getHardwareEnumIndex(string searchItem)
		{
			int index = -1;
			try
			{
				// Subtracting 211 matches the HardwareNumberEnum numbering: 212 gives 1 and 229
				// gives 18. Text that is not a number leaves -1.
				index = int.Parse(searchItem) - 211;
			}
			catch (Exception)
			{
			}
			return index;
		}

		private int getAlphabetEnumIndex(string searchItem)
		{
			// Position by character code, A=1 and B=2; lower-case letters give values from 33 up,
			// which match none of the enums here.
			if (searchItem.Length == 1)
				return searchItem[0] - 'A' + 1;
			return -1;
		}

		/// <summary>
		/// Case-sensitive: only M and G are recognized, anything else gives -1.
		/// </summary>
		private int getFunctionalityEnumIndex(string searchItem)
		{
			if (searchItem.Equals("M")) return (int)FunctionalityLevelEnum.M;
			if (searchItem.Equals("G")) return (int)FunctionalityLevelEnum.G;
			return -1;
		}

		/// <summary>
		/// Writes the token (without a trailing "R") into the order number at the given position.
		/// Returns an empty string when the order number is too short.
		/// </summary>
		private string replaceOrderNumber(string ordernumber, string rep, int pos)
		{
			// The result has the length of ordernumber: the token's characters overwrite as many
			// characters from pos, and the rest are copied. REM543CM212AAAA with REM545R at 0
			// first drops the R and becomes REM545CM212AAAA.
			char[] result = new char[256];
			int length = 0;
			string token = rep;
			if (token.Length > 0 && token.ToUpper().EndsWith("R"))
				token = token.Remove(token.Length - 1, 1);

			// When the number can't hold the token at pos, the loop is skipped and length stays 0,
			// which gives an empty string.
			if (ordernumber.Length >= token.Length + pos)
			{
				char[] source = ordernumber.ToCharArray();
				char[] tokenChars = token.ToCharArray();
				for (length = 0; length < ordernumber.Length; length++)
				{
					if (length == pos)
					{
						for (int tokenIndex = 0; tokenIndex < tokenChars.Length; tokenIndex++)
						{
							result[length] = tokenChars[tokenIndex];
							length++;
						}
						// Steps back one because the outer loop increments length again after the
						// token.
						length--;
					}
					else
						result[length] = source[length];
				}
			}
			return new string(result, 0, length);
		}

		private string splitOrderNumber(string ordernumber, int tokenIndex)
		{
			string token = "";
			// A number shorter than 15 characters is padded to 15 with "X" so every token can be
			// cut.
			if (ordernumber.Length < 15)
				ordernumber = ordernumber.PadRight(15, 'X');

			switch (tokenIndex)
			{
				case 0:
					// The type token gets an R appended when the hardware digits are one of the
					// odd R-variant numbers, so REM543CM213AAAA gives REM543R.
					string hardware = ordernumber.Substring(8, 3);
					if (hardware == "213" || hardware == "215" || hardware == "217" || hardware == "219" ||
						hardware == "223" || hardware == "225" || hardware == "227" || hardware == "229")
						token = ordernumber.Substring(0, 6) + "R";
					else
						token = ordernumber.Substring(0, 6);
					break;
				// The other tokens are cut at fixed places: 6, 7, 8-10, 11, 12, 13 and 14; an
				// index outside 0-7 returns an empty string.
				case 1:
					token = ordernumber.Substring(6, 1);
					break;
				case 2:
					token = ordernumber.Substring(7, 1);
					break;
				case 3:
					token = ordernumber.Substring(8, 3);
					break;
				case 4:
					token = ordernumber.Substring(11, 1);
					break;
				case 5:
					token = ordernumber.Substring(12, 1);
					break;
				case 6:
					token = ordernumber.Substring(13, 1);
					break;
				case 7:
					token = ordernumber.Substring(14, 1);
					break;
			}
			return token;
		}

		/// <summary>
		/// Plain cache of the type: setting it updates neither the order number nor other
		/// properties, which PropertyChange does.
		/// </summary>
		[LocalizableCategory("Hardware")]
		public REMType IEDType
		{
			get { return remType; }
			set { remType = value; }
		}

		/// <summary>
		/// Of the four revision properties only this one is declared browsable; ShowRevisionOf
		/// later changes the browsable attribute on the property table's specs.
		/// </summary>
		[Browsable(true)]
		[LocalizableCategory("Hardware")]
		public REM543Revision RevisionREM543
		{
			get { return revisionREM543; }
			set { revisionREM543 = value; }
		}

		[LocalizableCategory("Hardware")]
		[Browsable(false)]
		public REM543RRevision RevisionREM543R
		{
			get { return revisionREM543R; }
			set { revisionREM543R = value; }
		}

		[Browsable(false)]
		[LocalizableCategory("Hardware")]
		public REM545Revision RevisionREM545
		{
			get { return revisionREM545; }
			set { revisionREM545 = value; }
		}

		[Browsable(false)]
		[LocalizableCategory("Hardware")]
		public REM545RRevision RevisionREM545R
		{
			get { return revisionREM545R; }
			set { revisionREM545R = value; }
		}

		[GlobalizedProperty("functionalityLevel", Table = "Dyn_REM543_5.resx")]
		[Browsable(true)]
		[LocalizableCategory("Software")]
		public FunctionalityLevelEnum FunctionalityLevel
		{
			get { return functionalityLevel; }
			set { functionalityLevel = value; }
		}

		[LocalizableCategory("Hardware")]
		[GlobalizedProperty("auxiliarVoltage", Table = "Dyn_REM543_5.resx")]
		[Browsable(true)]
		public AuxilaryVoltageEnum AuxiliarVoltage
		{
			get { return auxilaryVoltage; }
			set { auxilaryVoltage = value; }
		}

		[GlobalizedProperty("displaySupport", Table = "Dyn_REM543_5.resx")]
		[LocalizableCategory("Hardware")]
		[Browsable(true)]
		public DisplaySupportEnum DisplaySupport
		{
			get { return displaySupport; }
			set { displaySupport = value; }
		}

		[Browsable(true)]
		[LocalizableCategory("Hardware")]
		[GlobalizedProperty("hwNumber", Table = "Dyn_REM543_5.resx")]
		public HardwareNumberEnum HardwareNumber
		{
			get { return hardwareNumber; }
			set { hardwareNumber = value; }
		}

		[Browsable(true)]
		[LocalizableCategory("Hardware")]
		[GlobalizedProperty("sensorSupport", Table = "Dyn_REM543_5.resx")]
		public SensorSupportEnum SensorSupport
		{
			get { return sensorSupport; }
			set { sensorSupport = value; }
		}

		/// <summary>
		/// Cache that PropertyChange reads and rewrites and that ApplyOrderNumber splits into
		/// tokens.
		/// </summary>
		[LocalizableCategory("orderNumber")]
		[Browsable(true)]
		[GlobalizedProperty("ordNumber", Table = "Dyn_REM543_5.resx")]
		public string OrderNumber
		{
			get { return orderNumber; }
			set { orderNumber = value; }
		}

		/// <summary>
		/// Replaces only the first BrowsableAttribute in the spec's attribute array; a spec without
		/// one is left as it is.
		/// </summary>
		private static void SetBrowsableAttribute(DRAVEVIO.PCM.Data.PropertySpec ps, bool yes)
		{
			for (int index = 0; index < ps.Attributes.Length; index++)
			{
				if (ps.Attributes[index].GetType() == typeof(BrowsableAttribute))
				{
					ps.Attributes[index] = yes ? BrowsableAttribute.Yes : BrowsableAttribute.No;
					break;
				}
			}
		}

		/// <summary>
		/// Shows only the revision property that belongs to the given IED type.
		/// </summary>
		private static void ShowRevisionOf(DRAVEVIO.PCM.Data.PropertyBag table, string iedType)
		{
			// Compares the part of each name after the eight-letter Revision prefix with the
			// upper-case type, so RevisionREM545R is shown only for REM545R and every other
			// revision property is hidden.
			foreach (DRAVEVIO.PCM.Data.PropertySpec spec in table.Properties)
			{
				if (spec.Name.Length > 7 && spec.Name.ToUpper().Substring(0, 8) == "REVISION")
					SetBrowsableAttribute(spec, iedType == spec.Name.ToUpper().Substring(8));
			}
		}

		/// <summary>
		/// Uses the assembly of the object type that owns the parent IED and appends its Parameters
		/// subfolder. Any failure, including the lack of a parent IED, gives an empty string, and
		/// callers then combine file names with that empty folder.
		/// </summary>
		private string GetDescriptionFileDirectory(IPCMNavigatorStructureObject nso)
		{
			string directory = "";
			try
			{
				string location = nso.Kernel.GetObjectTypeDescriptorInstance(GetParentIEDNso(nso).PCMObjectType.Name).GetType().Assembly.Location;
				location = Path.GetDirectoryName(location);
				directory = Path.Combine(location, "Parameters");
			}
			catch
			{
			}
			return directory;
		}

		/// <summary>
		/// Walks up from the given object, which counts itself if it is an IED or
		/// IED_COMMUNICATION, until it finds one; reaching the project, running out of parents or
		/// any exception gives null.
		/// </summary>
		private IPCMNavigatorStructureObject GetParentIEDNso(IPCMNavigatorStructureObject selectedNso)
		{
			IPCMNavigatorStructureObject current = selectedNso;
			try
			{
				while (current.Dso.DataStructureObjectType != DataStructureObjectType.IED &&
					current.Dso.DataStructureObjectType != DataStructureObjectType.IED_COMMUNICATION)
				{
					current = current.GetParent();
					if (current == null || current.Dso.DataStructureObjectType == DataStructureObjectType.PROJECT)
					{
						current = null;
						break;
					}
				}
			}
			catch
			{
				current = null;
			}
			return current;
		}

		/// <summary>
		/// Takes the first two letters of the culture name from the UMS tool; a missing kernel or
		/// tool, or a culture name shorter than two letters, throws inside the try and the result
		/// falls back to EN.
		/// </summary>
		private string GetLanguage()
		{
			string language = "";
			try
			{
				IPCMUserManagement userManagement = (IPCMUserManagement)kernel.GetToolDescriptorInstance("UMS");
				language = userManagement.GetCurrentCulture().Name.Substring(0, 2);
			}
			catch
			{
			}

			if (language == "")
				return "EN";
			return language;
		}

		/// <summary>
		/// The standard folders in the lookups below are built from this fixed value.
		/// </summary>
		private string GetStandard()
		{
			return "IEC";
		}

		/// <summary>
		/// Starts from the assembly's folder; when that folder's parent has the frame folder name,
		/// compared without case, it moves up to the grandparent of the assembly folder.
		/// </summary>
		private string GetConPackRootDirectory()
		{
			string directory = Path.GetDirectoryName(GetType().Assembly.Location);
			if (string.Compare(Directory.GetParent(directory).Name, "PCMFrame", true) == 0)
				directory = Directory.GetParent(directory).Parent.FullName;
			return directory;
		}

		/// <summary>
		/// Imports into the verb's object with no function blocks and no mimic file.
		/// </summary>
		private void import_Click(object sender, PCMVerbEventArgs e)
		{
			import.ImportConfiguration(e.Nso, null, null);
		}

		private void export_Click(object sender, PCMVerbEventArgs e)
		{
			import.ExportFile(e.Nso);
		}

		/// <summary>
		/// Finds the resource directory for the given language and standard, reporting and falling back to EN and IEC.
		/// </summary>
		private string ResolveResourceDirectory(IPCMNavigatorStructureObject nso, string baseName)
		{
			// The path shape is <description folder>/Language Support/<language>/<standard>/<base
			// name>.resources.
			string languageSupport = Path.Combine(GetDescriptionFileDirectory(nso), "Language Support");
			string directory = Path.Combine(languageSupport, GetLanguage());

			// The first check looks for the resources file in the language's standard folder; when
			// it is missing, that is reported and EN is used.
			if (!File.Exists(Path.Combine(Path.Combine(directory, GetStandard()), baseName + ".resources")))
			{
				new PCMToolMessage(resourceManager.GetString("languageNotSupported") + ": " + GetLanguage() + ". " + resourceManager.GetString("defaulting"),
					DRAVEVIO.PCM.Utility.Logging.Category.Information, "", nso.Caption);
				directory = Path.Combine(languageSupport, "EN");
			}

			directory = Path.Combine(directory, GetStandard());
			if (!File.Exists(Path.Combine(directory, baseName + ".resources")))
			{
				new PCMToolMessage(resourceManager.GetString("standardNotSupported") + ": " + GetStandard() + ". " + resourceManager.GetString("defaulting"),
					DRAVEVIO.PCM.Utility.Logging.Category.Information, "", nso.Caption);
				directory = Path.Combine(directory, "IEC");
			}
			return directory;
		}

		/// <summary>
		/// Finds the resource directory of an LN, falling back to EN and IEC without reporting.
		/// </summary>
		private string ResolveLNResourceDirectory(IPCMNavigatorStructureObject nso, string baseName)
		{
			// Same lookup as ResolveResourceDirectory but without messages; the description folder
			// is computed again for the EN fallback.
			string directory = Path.Combine(Path.Combine(GetDescriptionFileDirectory(nso), "Language Support"), GetLanguage());
			if (!File.Exists(Path.Combine(Path.Combine(directory, GetStandard()), baseName + ".resources")))
				directory = Path.Combine(Path.Combine(GetDescriptionFileDirectory(nso), "Language Support"), "EN");

			directory = Path.Combine(directory, GetStandard());
			if (!File.Exists(Path.Combine(directory, baseName + ".resources")))
				directory = Path.Combine(directory, "IEC");
			return directory;
		}

		/// <summary>
		/// Only FUNCTION objects get parameters. The FunctionID and FunctionRevision properties
		/// form the base name, so an ID F1 with revision A looks for F1_A.xml and F1_A.resources.
		/// </summary>
		public IParameterTypeData[] GetParameters(IPCMNavigatorStructureObject nso)
		{
			if (nso.PCMObjectType.Type != DataStructureObjectType.FUNCTION)
				return null;

			XmlTextReader reader = null;
			ResourceManager parameterResources = null;
			string functionId = "";
			string functionRevision = "";

			try
			{
				if (nso.Dso.HasProperty("FunctionID"))
					functionId = (string)nso.Dso.GetPropertyValue("FunctionID");
				if (nso.Dso.HasProperty("FunctionRevision"))
					functionRevision = (string)nso.Dso.GetPropertyValue("FunctionRevision");
			}
			catch
			{
				// A failed property read is reported, but the lookup goes on with whatever parts
				// were read, possibly empty ones in the base name.
				new PCMToolException(resourceManager.GetString("invalidProperties"));
			}

			string baseName = functionId + "_" + functionRevision;
			string descriptionFile = Path.Combine(GetDescriptionFileDirectory(nso), baseName + ".xml");
			string resourceDirectory = ResolveResourceDirectory(nso, baseName);

			// Both the XML description and the .resources file must exist; otherwise an
			// invalidPath exception object is created and null is returned.
			if (File.Exists(descriptionFile) && File.Exists(Path.Combine(resourceDirectory, baseName + ".resources")))
			{
				try
				{
					reader = new XmlTextReader(descriptionFile);
					// A null resolver stops the reader from fetching external resources such as
					// DTDs.
					reader.XmlResolver = null;
					parameterResources = ResourceManager.CreateFileBasedResourceManager(baseName, resourceDirectory, null);
				}
				catch (Exception ex)
				{
					new PCMToolException(resourceManager.GetString("invalidPath") + ex.Message);
				}

				ArrayList parameters = new ArrayList();
				try
				{
					// Each commonSA:Parameter start element becomes one ParameterData built from
					// its cases attribute and inner XML; ReadInnerXml moves the reader past the
					// element, so its nested content is not visited again.
					while (reader.Read())
					{
						if (reader.Prefix.Equals("commonSA") && reader.LocalName.Equals("Parameter") && reader.NodeType != XmlNodeType.EndElement)
							parameters.Add(new PST.ParameterData(reader.GetAttribute("cases"), reader.ReadInnerXml(), parameterResources));
					}
				}
				finally
				{
					reader.Close();
				}
				return (IParameterTypeData[])parameters.ToArray(typeof(IParameterTypeData));
			}
			else
			{
				new PCMToolException(resourceManager.GetString("invalidPath"));
				return null;
			}
		}

		/// <summary>
		/// Same file lookup as GetParameters, but the whole XML is loaded into a document for
		/// MenuBuilder; a failed load or resource creation returns null.
		/// </summary>
		public IParameterMenu GetMenu(IPCMNavigatorStructureObject nso)
		{
			if (nso.PCMObjectType.Type != DataStructureObjectType.FUNCTION)
				return null;

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			ResourceManager parameterResources = null;
			string functionId = "";
			string functionRevision = "";

			try
			{
				if (nso.Dso.HasProperty("FunctionID"))
					functionId = (string)nso.Dso.GetPropertyValue("FunctionID");
				if (nso.Dso.HasProperty("FunctionRevision"))
					functionRevision = (string)nso.Dso.GetPropertyValue("FunctionRevision");
			}
			catch
			{
				new PCMToolException(resourceManager.GetString("invalidProperties"));
			}

			string baseName = functionId + "_" + functionRevision;
			string descriptionFile = Path.Combine(GetDescriptionFileDirectory(nso), baseName + ".xml");
			string resourceDirectory = ResolveResourceDirectory(nso, baseName);

			if (File.Exists(descriptionFile) && File.Exists(Path.Combine(resourceDirectory, baseName + ".resources")))
			{
				try
				{
					document.Load(descriptionFile);
					parameterResources = ResourceManager.CreateFileBasedResourceManager(baseName, resourceDirectory, null);
				}
				catch
				{
					new PCMToolException(resourceManager.GetString("invalidPath"));
					return null;
				}
			}
			else
			{
				new PCMToolException(resourceManager.GetString("invalidPath"));
				return null;
			}

			PST.MenuBuilder builder = new PST.MenuBuilder();
			IParameterMenu menu = builder.GetMenu(document, parameterResources);
			// An empty caption from the builder is replaced by the object's caption; the cast
			// requires MenuBuilder to return a PST.ParameterMenu.
			if (((PST.ParameterMenu)menu).Caption == "")
				((PST.ParameterMenu)menu).Caption = nso.Caption;
			return menu;
		}

		public DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcher GetParameterDispatcher()
		{
			// A new dispatcher is created on every call.
			return new ParameterDispatcher.ParameterDispatcher();
		}

		public DRAVEVIO.PCM.PCMConfigurationWizard.IPCMConfigurationWizard GetConfigurationWizard()
		{
			// A new wizard is created on every call and the latest one is kept in otw.
			otw = new ObjectTypeWizard.ObjectTypeWizardMain();
			return otw;
		}

		public void ImportConfigurationFromWizard(IPCMNavigatorStructureObject nso, string[] fbs, string mimicFilePath)
		{
			import.ImportConfiguration(nso, fbs, mimicFilePath);
		}

		/// <summary>
		/// Shows the configuration wizard modally, centered on its parent and without minimize or
		/// maximize buttons; the call returns once the dialog closes.
		/// </summary>
		private void StartWizard(IPCMNavigatorStructureObject nso)
		{
			configWizard = new DRAVEVIO.PCM.PCMConfigurationWizard.PCMConfigurationWizard(nso);
			configWizard.EnableNextButton = Crownwood.DotNetMagic.Controls.Status.Default;
			configWizard.MinimizeBox = false;
			configWizard.MaximizeBox = false;
			configWizard.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			configWizard.ShowDialog();
		}

		public void wizard_Click(object sender, PCMVerbEventArgs e)
		{
			StartWizard(e.Nso);
		}

		public IPCMDRDispatcher GetDRDispatcher()
		{
			return new DRAVEVIO.PCM.DRCON.DRCommDispatcherMedrec16();
		}

		[Browsable(false)]
		public PCMProtocolDefinition[] SupportedProtocols
		{
			get
			{
				// SPA declares no file transfer and LON declares it supported; the other arguments
				// are the same for both.
				PCMProtocolDefinition spa = new PCMProtocolDefinition("SPA", 100, "V203", FileTransferType.None, ParameterAccessType.Default);
				PCMProtocolDefinition lon = new PCMProtocolDefinition("LON", 100, "V203", FileTransferType.Supported, ParameterAccessType.Default);
				return new PCMProtocolDefinition[] { spa, lon };
			}
		}

		/// <summary>
		/// Looks in Documents/&lt;language&gt;/&lt;standard&gt; beside the assembly and falls back
		/// to Documents/EN/IEC when that folder is missing. The user guide is a PDF whose name
		/// starts with FI_ConnPack_; if several match, the last one listed wins, and the default
		/// folder is searched when the localized one has none.
		/// </summary>
		public PCMDocumentVerbCollection GetDocumentVerbs(IPCMNavigatorStructureObject nso)
		{
			PCMDocumentVerbCollection verbs = new PCMDocumentVerbCollection();
			string userGuide = "";
			string assemblyDirectory = Path.GetDirectoryName(GetType().Assembly.Location);
			string defaultDirectory = Path.Combine(Path.Combine(Path.Combine(assemblyDirectory, "Documents"), "EN"), "IEC");
			string documentDirectory = Path.Combine(Path.Combine(Path.Combine(assemblyDirectory, "Documents"), GetLanguage()), GetStandard());
			if (!Directory.Exists(documentDirectory))
				documentDirectory = defaultDirectory;

			try
			{
				foreach (string file in Directory.GetFiles(documentDirectory))
				{
					if (Path.GetFileName(file).StartsWith("FI_ConnPack_") && string.Compare(Path.GetExtension(file), ".pdf", true) == 0)
						userGuide = file;
				}

				if (userGuide == "")
				{
					foreach (string file in Directory.GetFiles(defaultDirectory))
					{
						if (Path.GetFileName(file).StartsWith("FI_ConnPack_") && string.Compare(Path.GetExtension(file), ".pdf", true) == 0)
							userGuide = file;
					}
				}
			}
			catch
			{
				// A failure listing either folder is reported and returns the collection while it
				// is still empty.
				new PCMToolException(resourceManager.GetString("registryReadFailure"));
				return verbs;
			}

			if (File.Exists(userGuide))
				verbs.Add(new PCMDocumentVerb(resourceManager.GetString("userGuide"), userGuide));

			// Each row pairs a resource key for the verb caption with a file name; the localized
			// file is preferred, then the default one, and a guide found in neither folder is left
			// out.
			string[,] guides = {
				{ "confGuide", "RE_5__confENg.pdf" },
				{ "instGuide", "re_5__instENh.pdf" },
				{ "operGuide", "RE_54_operENk.pdf" },
				{ "techGuide", "rem54_techene.pdf" },
				{ "modbusGuide", "rem54_modbusprotmanena.pdf" } };

			try
			{
				for (int index = 0; index < guides.GetLength(0); index++)
				{
					string localized = Path.Combine(documentDirectory, guides[index, 1]);
					string fallback = Path.Combine(defaultDirectory, guides[index, 1]);
					if (File.Exists(localized))
						verbs.Add(new PCMDocumentVerb(resourceManager.GetString(guides[index, 0]), localized));
					else if (File.Exists(fallback))
						verbs.Add(new PCMDocumentVerb(resourceManager.GetString(guides[index, 0]), fallback));
				}
			}
			catch
			{
			}
			return verbs;
		}

		/// <summary>
		/// Only clears the references to the wizards, the importer and the kernel.
		/// </summary>
		public void Dispose()
		{
			otw = null;
			configWizard = null;
			import = null;
			kernel = null;
		}

		/// <summary>
		/// Children can't be deleted, renamed, moved or copied through these hooks, since all four
		/// return false.
		/// </summary>
		public bool AcceptChildDelete(IPCMNavigatorStructureObject nso)
		{
			return false;
		}

		public bool AcceptChildCaptionChange(IPCMNavigatorStructureObject nso)
		{
			return false;
		}

		public bool AcceptChildMove(IPCMNavigatorStructureObject nso)
		{
			return false;
		}

		public bool AcceptChildCopy(IPCMNavigatorStructureObject nso)
		{
			return false;
		}

		public IPCMSignalMonitoringDispatcher GetSignalMonitoringDispatcher()
		{
			return new DRAVEVIO.FI.SignalMonitoringDispatcher.SignalMonitoringDispatcher();
		}

		public ParameterTypeDataInterfaceVersion GetSelectedInterfaceVersion(IPCMNavigatorStructureObject nso)
		{
			// Version2 is returned for every object.
			return ParameterTypeDataInterfaceVersion.Version2;
		}

		/// <summary>
		/// Clears deprecated, so PropertyChange no longer toggles revisions, and shows once the
		/// revision property that fits the current IED type.
		/// </summary>
		public void InitializePropertyAttributes(DRAVEVIO.PCM.Data.IDataStructureObject dso, IPCMObjectType objectType)
		{
			deprecated = false;
			if (dso.HasProperty("IEDType"))
				ShowRevisionOf((DRAVEVIO.PCM.Data.PropertyBag)dso.GetPropertyTable(), dso.GetPropertyValue("IEDType").ToString().ToUpper());
		}

		/// <summary>
		/// Unlike GetParameters it accepts only LN objects and throws otherwise. It reads the
		/// function properties from the DRAVEVIOParameterDataPropertyTable table and picks the
		/// resource folder by whether a folder exists rather than a file. The chosen folder is
		/// passed back through resourceFileDirectory even when null is returned.
		/// </summary>
		public IParameterTypeData[] GetParametersForLNs(IPCMNavigatorStructureObject nso, out string resourceFileDirectory)
		{
			resourceFileDirectory = "";
			if (nso.Dso.DataStructureObjectType != DataStructureObjectType.LN)
				throw new Exception("Given nso was not of type LN.");

			XmlTextReader reader = null;
			ResourceManager parameterResources = null;
			string functionId = "";
			string functionRevision = "";
			bool propertiesRead = true;

			try
			{
				if (nso.Dso.HasProperty("FunctionID", "DRAVEVIOParameterDataPropertyTable"))
					functionId = (string)nso.Dso.GetPropertyValue("FunctionID", "DRAVEVIOParameterDataPropertyTable");
				if (nso.Dso.HasProperty("FunctionRevision", "DRAVEVIOParameterDataPropertyTable"))
					functionRevision = (string)nso.Dso.GetPropertyValue("FunctionRevision", "DRAVEVIOParameterDataPropertyTable");
			}
			catch
			{
				// A failed property read makes the method return null without any message.
				propertiesRead = false;
			}

			string baseName = functionId + "_" + functionRevision;
			string descriptionFile = Path.Combine(GetDescriptionFileDirectory(nso), baseName + ".xml");
			resourceFileDirectory = Path.Combine(Path.Combine(GetDescriptionFileDirectory(nso), "Language Support"), GetLanguage());
			if (!Directory.Exists(resourceFileDirectory))
				resourceFileDirectory = Path.Combine(Path.Combine(GetDescriptionFileDirectory(nso), "Language Support"), "EN");
			resourceFileDirectory = Path.Combine(resourceFileDirectory, GetStandard());
			if (!Directory.Exists(resourceFileDirectory))
				resourceFileDirectory = Path.Combine(resourceFileDirectory, "IEC");

			if (propertiesRead && File.Exists(descriptionFile) && File.Exists(Path.Combine(resourceFileDirectory, baseName + ".resources")))
			{
				try
				{
					reader = new XmlTextReader(descriptionFile);
					reader.XmlResolver = null;
					parameterResources = ResourceManager.CreateFileBasedResourceManager(baseName, resourceFileDirectory, null);
				}
				catch (Exception ex)
				{
					new PCMToolException(resourceManager.GetString("invalidPath") + ex.Message);
				}

				ArrayList parameters = new ArrayList();
				try
				{
					while (reader.Read())
					{
						if (reader.Prefix.Equals("commonSA") && reader.LocalName.Equals("Parameter") && reader.NodeType != XmlNodeType.EndElement)
							parameters.Add(new PST.ParameterData(reader.GetAttribute("cases"), reader.ReadInnerXml(), parameterResources));
					}
				}
				finally
				{
					reader.Close();
				}
				return (IParameterTypeData[])parameters.ToArray(typeof(IParameterTypeData));
			}
			return null;
		}

		public Hashtable GetACTDescriptions(CultureInfo culture, string standard)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Reads key=value lines from Communication/Language
		/// Support/&lt;lang&gt;/&lt;standard&gt;/&lt;lang&gt;_&lt;standard&gt;.txt under the
		/// package root; when that file is missing, the en/IEC file is used and a message is
		/// created.
		/// </summary>
		public Hashtable GetCommunicationEventDescriptions(CultureInfo culture, string standard)
		{
			Hashtable descriptions = new Hashtable();
			string usedStandard = standard;
			string rootDirectory = GetConPackRootDirectory();

			if (rootDirectory != "")
			{
				string languageSupport = Path.Combine(Path.Combine(rootDirectory, "Communication"), "Language Support");
				// Only the first two letters of the culture name choose the folder, so de-DE uses
				// de.
				string language = culture.Name.Substring(0, 2);
				string mappingFile = Path.Combine(Path.Combine(languageSupport, language), usedStandard);
				mappingFile = Path.Combine(mappingFile, language + "_" + usedStandard + ".txt");

				if (!File.Exists(mappingFile))
				{
					usedStandard = "IEC";
					mappingFile = Path.Combine(Path.Combine(languageSupport, "en"), usedStandard);
					mappingFile = Path.Combine(mappingFile, "en_" + usedStandard + ".txt");
					new PCMToolException("The language (" + culture.Name + ") or standard (" + standard + ") is not supported. Returning defaults.");
				}

				char[] separator = "=".ToCharArray();
				try
				{
					using (StreamReader reader = new StreamReader(mappingFile))
					{
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							// Lines without = are skipped; with several = signs, everything after
							// the first is joined again, so a=b=c maps a to b=c. The first
							// occurrence of a key wins.
							string[] parts = line.Split(separator);
							if (parts.Length == 2)
							{
								if (!descriptions.Contains(parts[0]))
									descriptions.Add(parts[0], parts[1]);
							}
							else if (parts.Length > 2)
							{
								string text = string.Join("=", parts, 1, parts.Length - 1);
								if (!descriptions.Contains(parts[0]))
									descriptions.Add(parts[0], text);
							}
						}
						reader.Close();
					}
				}
				catch (Exception ex)
				{
					// Any read error, such as a missing fallback file, is thrown again as a plain
					// Exception carrying the original message.
					throw new Exception("Error while getting language mappings.\n" + ex.Message);
				}
			}
			return descriptions;
		}

		public Hashtable GetEventListDescriptions(CultureInfo culture, string standard)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public Hashtable GetGDEDescriptions(CultureInfo culture, string standard)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Merges every file in Parameters/Language Support/&lt;lang&gt;/&lt;standard&gt; as a
		/// binary .resources file, where the first file that supplies a key wins; a missing folder
		/// falls back to en/IEC with a message.
		/// </summary>
		public Hashtable GetParameterDescriptions(CultureInfo culture, string standard)
		{
			Hashtable descriptions = new Hashtable();
			string rootDirectory = GetConPackRootDirectory();

			if (rootDirectory != "")
			{
				string languageSupport = Path.Combine(Path.Combine(rootDirectory, "Parameters"), "Language Support");
				string mappingDirectory = Path.Combine(Path.Combine(languageSupport, culture.Name.Substring(0, 2)), standard);
				if (!Directory.Exists(mappingDirectory))
				{
					mappingDirectory = Path.Combine(Path.Combine(languageSupport, "en"), "IEC");
					new PCMToolException("The language (" + culture.Name + ") or standard (" + standard + ") is not supported. Returning defaults.");
				}

				try
				{
					foreach (string file in Directory.GetFiles(mappingDirectory))
					{
						// ResourceReader throws for a file not in .resources format, and that ends
						// the whole method with an Exception.
						IResourceReader reader = new ResourceReader(file);
						IDictionaryEnumerator entries = reader.GetEnumerator();
						while (entries.MoveNext())
						{
							if (!descriptions.Contains(entries.Key))
								descriptions.Add(entries.Key, entries.Value);
						}
						reader.Close();
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Error while getting language mappings.\n" + ex.Message);
				}
			}
			return descriptions;
		}

		public Hashtable GetSMTDescriptions(CultureInfo culture, string standard)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public Hashtable GetSignalMonitoringDescriptions(CultureInfo culture, string standard)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Takes the last path segment of each subfolder of Parameters/Language Support as a
		/// culture name and turns it into a specific culture, skipping duplicates; a missing
		/// Language Support folder throws.
		/// </summary>
		public ArrayList GetSupportedCultures()
		{
			ArrayList cultures = new ArrayList();
			string rootDirectory = GetConPackRootDirectory();

			if (rootDirectory != "")
			{
				string languageSupport = Path.Combine(Path.Combine(rootDirectory, "Parameters"), "Language Support");
				if (Directory.Exists(languageSupport))
				{
					char[] separator = Path.DirectorySeparatorChar.ToString().ToCharArray();
					try
					{
						foreach (string directory in Directory.GetDirectories(languageSupport))
						{
							string[] parts = directory.Split(separator);
							// A folder name that is not a valid culture name makes
							// CreateSpecificCulture throw, and the catch below throws again with
							// its own message.
							if (parts.Length > 1 && !cultures.Contains(CultureInfo.CreateSpecificCulture(parts[parts.Length - 1])))
								cultures.Add(CultureInfo.CreateSpecificCulture(parts[parts.Length - 1]));
						}
					}
					catch (Exception ex)
					{
						throw new Exception("Error while getting count of language mappings.\n" + ex.Message);
					}
				}
				else
					throw new Exception("Connectivity package doesn't have valid language structures!");
			}
			return cultures;
		}

		/// <summary>
		/// Returns null for anything but LN objects and whenever the properties, the XML or the
		/// .resources file are missing. The menu is built without a resource manager, while
		/// paramResDir tells the caller where the resources are.
		/// </summary>
		public IParameterMenu GetMenusForLNs(IPCMNavigatorStructureObject nso, out string paramResDir)
		{
			paramResDir = "";
			if (nso.Dso.DataStructureObjectType != DataStructureObjectType.LN)
				return null;

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			string functionId = "";
			string functionRevision = "";
			bool propertiesRead = true;

			try
			{
				// LN properties are read from the "DRAVEVIOParameterDataPropertyTable" table.
				if (nso.Dso.HasProperty("FunctionID", "DRAVEVIOParameterDataPropertyTable"))
					functionId = (string)nso.Dso.GetPropertyValue("FunctionID", "DRAVEVIOParameterDataPropertyTable");
				if (nso.Dso.HasProperty("FunctionRevision", "DRAVEVIOParameterDataPropertyTable"))
					functionRevision = (string)nso.Dso.GetPropertyValue("FunctionRevision", "DRAVEVIOParameterDataPropertyTable");
			}
			catch
			{
				propertiesRead = false;
			}

			string baseName = functionId + "_" + functionRevision;
			string descriptionFile = Path.Combine(GetDescriptionFileDirectory(nso), baseName + ".xml");
			paramResDir = ResolveLNResourceDirectory(nso, baseName);

			if (propertiesRead && File.Exists(descriptionFile) && File.Exists(Path.Combine(paramResDir, baseName + ".resources")))
			{
				try
				{
					document.Load(descriptionFile);
				}
				catch
				{
					new PCMToolException(resourceManager.GetString("invalidPath"));
					return null;
				}
			}
			else
				return null;

			PST.MenuBuilder builder = new PST.MenuBuilder();
			IParameterMenu menu = builder.GetMenu(document, null);
			if (((PST.ParameterMenu)menu).Caption == "")
				((PST.ParameterMenu)menu).Caption = nso.Caption;
			return menu;
		}

		/// <summary>
		/// Same as GetMenusForLNs, but it also creates a file-based ResourceManager for the
		/// resolved folder and passes it to MenuBuilder.
		/// </summary>
		public IParameterMenu GetLanguageMappedMenusForLNs(IPCMNavigatorStructureObject nso, out string paramResDir)
		{
			paramResDir = "";
			if (nso.Dso.DataStructureObjectType != DataStructureObjectType.LN)
				return null;

			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			ResourceManager parameterResources = null;
			string functionId = "";
			string functionRevision = "";
			bool propertiesRead = true;

			try
			{
				if (nso.Dso.HasProperty("FunctionID", "DRAVEVIOParameterDataPropertyTable"))
					functionId = (string)nso.Dso.GetPropertyValue("FunctionID", "DRAVEVIOParameterDataPropertyTable");
				if (nso.Dso.HasProperty("FunctionRevision", "DRAVEVIOParameterDataPropertyTable"))
					functionRevision = (string)nso.Dso.GetPropertyValue("FunctionRevision", "DRAVEVIOParameterDataPropertyTable");
			}
			catch
			{
				propertiesRead = false;
			}

			string baseName = functionId + "_" + functionRevision;
			string descriptionFile = Path.Combine(GetDescriptionFileDirectory(nso), baseName + ".xml");
			paramResDir = ResolveLNResourceDirectory(nso, baseName);

			if (propertiesRead && File.Exists(descriptionFile) && File.Exists(Path.Combine(paramResDir, baseName + ".resources")))
			{
				try
				{
					document.Load(descriptionFile);
					parameterResources = ResourceManager.CreateFileBasedResourceManager(baseName, paramResDir, null);
				}
				catch
				{
					new PCMToolException(resourceManager.GetString("invalidPath"));
					return null;
				}
			}
			else
				return null;

			PST.MenuBuilder builder = new PST.MenuBuilder();
			IParameterMenu menu = builder.GetMenu(document, parameterResources);
			if (((PST.ParameterMenu)menu).Caption == "")
				((PST.ParameterMenu)menu).Caption = nso.Caption;
			return menu;
		}

		/// <summary>
		/// LN counterpart of GetParameters that also hands the object to every ParameterData; a
		/// non-LN object throws, and paramResDir is set before any file check.
		/// </summary>
		public IParameterTypeData[] GetLanguageMappedParametersForLNs(IPCMNavigatorStructureObject nso, out string paramResDir)
		{
			if (nso.Dso.DataStructureObjectType != DataStructureObjectType.LN)
				throw new Exception("Given nso was not of type LN.");

			XmlTextReader reader = null;
			ResourceManager parameterResources = null;
			string functionId = "";
			string functionRevision = "";
			bool propertiesRead = true;

			try
			{
				if (nso.Dso.HasProperty("FunctionID", "DRAVEVIOParameterDataPropertyTable"))
					functionId = (string)nso.Dso.GetPropertyValue("FunctionID", "DRAVEVIOParameterDataPropertyTable");
				if (nso.Dso.HasProperty("FunctionRevision", "DRAVEVIOParameterDataPropertyTable"))
					functionRevision = (string)nso.Dso.GetPropertyValue("FunctionRevision", "DRAVEVIOParameterDataPropertyTable");
			}
			catch
			{
				propertiesRead = false;
			}

			string baseName = functionId + "_" + functionRevision;
			string descriptionFile = Path.Combine(GetDescriptionFileDirectory(nso), baseName + ".xml");
			paramResDir = ResolveLNResourceDirectory(nso, baseName);

			if (propertiesRead && File.Exists(descriptionFile) && File.Exists(Path.Combine(paramResDir, baseName + ".resources")))
			{
				try
				{
					reader = new XmlTextReader(descriptionFile);
					reader.XmlResolver = null;
					parameterResources = ResourceManager.CreateFileBasedResourceManager(baseName, paramResDir, null);
				}
				catch (Exception ex)
				{
					new PCMToolException(resourceManager.GetString("invalidPath") + ex.Message);
				}

				ArrayList parameters = new ArrayList();
				try
				{
					while (reader.Read())
					{
						if (reader.Prefix.Equals("commonSA") && reader.LocalName.Equals("Parameter") && reader.NodeType != XmlNodeType.EndElement)
							parameters.Add(new PST.ParameterData(reader.GetAttribute("cases"), reader.ReadInnerXml(), parameterResources, nso));
					}
				}
				finally
				{
					reader.Close();
				}
				return (IParameterTypeData[])parameters.ToArray(typeof(IParameterTypeData));
			}
			return null;
		}

		/// <summary>
		/// Category attribute whose text is read from the object type's resources.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property)]
		internal class LocalizableCategoryAttribute : CategoryAttribute
		{
			public LocalizableCategoryAttribute(string name) : base(name)
			{
			}

			/// <summary>
			/// CategoryAttribute calls this to translate a category; the category name is used as
			/// the key into the object type's resources.
			/// </summary>
			protected override string GetLocalizedString(string value)
			{
				return resourceManager.GetString(value);
			}
		}

		/// <summary>
		/// Values are letter positions as getAlphabetEnumIndex computes them, so B (2) is not a
		/// valid voltage.
		/// </summary>
		public enum AuxilaryVoltageEnum
		{
			A = 1,
			C = 3,
		}

		public enum DisplaySupportEnum
		{
			A = 1,
			B = 2,
		}

		public enum FunctionalityLevelEnum
		{
			M = 1,
			G = 2,
		}

		/// <summary>
		/// Each value is the hardware number minus 211, the same rule getHardwareEnumIndex applies;
		/// 220 and 221 would give 9 and 10, which are absent.
		/// </summary>
		public enum HardwareNumberEnum
		{
			_212 = 1,
			_213 = 2,
			_214 = 3,
			_215 = 4,
			_216 = 5,
			_217 = 6,
			_218 = 7,
			_219 = 8,
			_222 = 11,
			_223 = 12,
			_224 = 13,
			_225 = 14,
			_226 = 15,
			_227 = 16,
			_228 = 17,
			_229 = 18,
		}

		public enum REM543RRevision
		{
			A = 1,
			B = 2,
		}

		public enum REM543Revision
		{
			A = 1,
			B = 2,
			C = 3,
		}

		public enum REM545RRevision
		{
			A = 1,
			B = 2,
		}

		public enum REM545Revision
		{
			A = 1,
			B = 2,
		}

		/// <summary>
		/// The values 1 to 4 are what getTypeEnumIndex returns and what ApplyOrderNumber casts back
		/// to a type.
		/// </summary>
		[Editor(typeof(DRAVEVIO.PCM.ObjectTypes.FI.REM.SingleChoiceEditor), typeof(DRAVEVIO.PCM.ObjectTypes.FI.REM.ListboxEditor))]
		[Flags]
		public enum REMType
		{
			REM543 = 1,
			REM543R = 2,
			REM545 = 3,
			REM545R = 4,
		}

		public enum SensorSupportEnum
		{
			A = 1,
			B = 2,
		}

		/// <summary>
		/// Used only to cast letter positions when an order number sets the voltage, sensor and
		/// display properties.
		/// </summary>
		private enum alphabetEnum
		{
			A = 1,
			B = 2,
			C = 3,
		}
	}
}
