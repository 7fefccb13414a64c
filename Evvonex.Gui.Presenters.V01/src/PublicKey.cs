/// <summary>
/// Holds a single hex-encoded constant, Token, built by concatenating literals into one
/// compile-time string.
/// </summary>
internal class PublicKey
{
    public const string Token = "0024000004800000940000000602000000240000525341310004000001000100"
    + "1b1159dfa11889b21a0d899ea686b0bad4bf9b2397596b2eb43f178932f1e9c"
    + "3543eea6e3711b540327fd4054d84522a25b52003f360e15fe28ffda6c66c7d"
    + "08076c811d1cf1e448c2678e5893d907de9e986ef1c1356e47a7f7dcd9e3a2f"
    + "08b8a2dce938e8dfbecd2972e4a3425b6e8d5044ca8765d8a455421c24c574f"
    + "16e1";
}
