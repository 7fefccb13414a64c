/// <summary>
/// Collects compile-time version numbers in dotted-string and integer form, plus naming and
/// baseline strings. The strings and the four integers carry the same values and must be changed
/// together. Because these are const fields, the values are copied into any assembly that uses them
/// when it is compiled.
/// </summary>
internal class SharedAssemblyVersionFile
{
    public const string MajorMinor         = "18.3";
    public const string MajorMinorRevision = "18.3.0";
    public const string MajorMinorRevisionBuild = "18.3.0.0";

    public const int Major    = 18;
    public const int Minor    = 3;
    public const int Revision = 0;
    public const int Build    = 0;

    public const string CompanyName   = "Belverio AG";
    public const string ProductName   = "FS Sap Evvonex";
    public const string Copyright     = "Copyright 2018 Belverio AG";

    public const string BaseLine = "Sap_RelSap18.3_20180906.1";
    public const string BuildVersionString = "18.3.0";
}
