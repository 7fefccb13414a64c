// Stand-in for the presenter provider of the GUI framework, called through a presenter's provider
// (this.PresenterProvider.CreatePresenter...): the same as the static PresenterProvider methods.
using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters
{
	public static class PresenterProviderExtensions
	{
		public static T CreatePresenter<T>(this PresenterProvider provider, IPresenter owner, string viewName) where T : class => PresenterProvider.CreatePresenter<T>(owner, viewName);
		public static T CreatePresenter<T>(this PresenterProvider provider, string name, IPresenter owner) where T : class => PresenterProvider.CreatePresenter<T>(name, owner);
		public static T CreatePresenter<T>(this PresenterProvider provider, string name, IPresenter owner, string viewName) where T : class => PresenterProvider.CreatePresenter<T>(name, owner, viewName);
		public static T CreatePresenter<T>(this PresenterProvider provider, string name, SapphireContext context) where T : class => PresenterProvider.CreatePresenter<T>(name, context);
		public static T CreateAndInitializePresenter<T>(this PresenterProvider provider, IPresenter owner) where T : class => PresenterProvider.CreateAndInitializePresenter<T>(owner);
		public static T CreateAndInitializePresenter<T>(this PresenterProvider provider, IPresenter owner, string viewName) where T : class => PresenterProvider.CreateAndInitializePresenter<T>(owner, viewName);
		public static T CreateAndInitializePresenter<T>(this PresenterProvider provider, string name, IPresenter owner) where T : class => PresenterProvider.CreateAndInitializePresenter<T>(name, owner);
		public static T CreateAndInitializePresenter<T>(this PresenterProvider provider, string name, IPresenter owner, string viewName) where T : class => PresenterProvider.CreateAndInitializePresenter<T>(name, owner, viewName);
		public static T CreateAndInitializePresenter<T>(this PresenterProvider provider, string name, SapphireContext context) where T : class => PresenterProvider.CreateAndInitializePresenter<T>(name, context);
		public static void ShowPresenter(this PresenterProvider provider, IPresenter presenter, IPresenter owner, string viewName) => PresenterProvider.ShowPresenter(presenter, owner, viewName);
	}
}
