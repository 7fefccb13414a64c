// Stand-in for Evvonex.Localization.IViewTranslation of the product family's common library: a view that asks for its texts to be translated again.
using System;

namespace Evvonex.Localization
{
	public interface IViewTranslation
	{
		event EventHandler ViewTranslation;
	}
}
