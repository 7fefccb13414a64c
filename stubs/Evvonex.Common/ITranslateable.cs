// Stand-in for Evvonex.Localization.ITranslateable of the product family's common library: an object shown through a text token.
namespace Evvonex.Localization
{
	public interface ITranslateable
	{
		Token? Token { get; set; }
	}
}
