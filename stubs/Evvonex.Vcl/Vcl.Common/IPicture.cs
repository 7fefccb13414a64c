// Stand-in for Evvonex.Vcl.Common.IPicture of the GUI framework (Evvonex.Vcl): an image found by its relative name in the image folder.
namespace Evvonex.Vcl.Common
{
	public interface IPicture : IControl
	{
		string ImageName { get; set; }
		string Role { get; set; }
	}
}
