// Stand-in for Evvonex.Vcl.Common.BfKeys of the GUI framework (Evvonex.Vcl): the keys the views report (values of System.Windows.Forms.Keys).
namespace Evvonex.Vcl.Common
{
	public enum BfKeys
	{
		None = 0, Left = 37, Up = 38, Right = 39, Down = 40, Home = 36, Space = 32,
		H = 72, L = 76, R = 82, S = 83, U = 85,
	}
}
