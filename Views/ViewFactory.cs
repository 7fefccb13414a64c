// Makes the view of each presenter: the typed view a presenter asks for (by the presenter's class or a
// base class of it), else the generic view. Register() hands it to the framework.
using System;
using System.Collections.Generic;
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public static class ViewFactory
	{
		private static readonly Dictionary<string, Func<Presenter, GenericView>> _typedViews = new Dictionary<string, Func<Presenter, GenericView>>
		{
			{ "MessageBoxDialogPresenter", p => new MessageBoxDialogView(p) },
		};

		public static void Register() => Presenter.ViewFactory = Create;

		public static IView Create(Presenter presenter)
		{
			for (Type type = presenter.GetType(); type != null; type = type.BaseType)
				if (_typedViews.TryGetValue(type.Name, out var create)) return create(presenter);
			return new GenericView(presenter);
		}
	}
}
