/*
 * Sets the assembly version through an attribute and exposes a long constant string, Token, that
 * other code can reference at compile time.
 */
using System.Reflection;

[assembly: AssemblyVersionAttribute("18.3.0.0")]

internal class PublicKey 
{
  public const string Token = "00240000048000009400000006020000002400005253413100040000010001001b1159dfa11889b21a0d899ea686b0bad4bf9b2397596b2eb43f178932f1e9c3543eea6e3711b540327fd4054d84522a25b52003f360e15fe28ffda6c66c7d08076c811d1cf1e448c2678e5893d907de9e986ef1c1356e47a7f7dcd9e3a2f08b8a2dce938e8dfbecd2972e4a3425b6e8d5044ca8765d8a455421c24c574f16e1";
}
