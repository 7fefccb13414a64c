using System;

class SharedAssemblyVersionFile {
	public const string MajorMinor = "18.3";
	public const string MajorMinorRevision = "18.3.0";
	public const string MajorMinorRevisionBuild = "18.3.0.0";
	/// <summary>
	/// These numeric parts repeat the version strings above, and nothing links the two, so both
	/// must be changed together.
	/// </summary>
	public const Int32 Major = 18;
	public const Int32 Minor = 3;
	public const Int32 Revision = 0;
	public const Int32 Build = 0;
	public const string CompanyName = "Belverio AG";
	public const string ProductName = "FS Sap Evvonex";
	public const string Copyright = "Copyright 2018 Belverio AG";
	public const string BaseLine = "Sap_RelSap18.3_20180906.1";
	public const string BuildVersionString = "18.3.0";
};
