// Stand-in for Evvonex.Gui.Presenters.PresenterProvider of the GUI framework: makes presenters: the class named (simple or full name; else the type asked for) under an owner presenter or the context, for a named place in the owner's view.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters
{
	public class PresenterProvider
	{
		private static readonly Dictionary<string, Type> _typesByName = new Dictionary<string, Type>();

		public static T CreatePresenter<T>(IPresenter owner, string viewName) where T : class => Create<T>(null, owner, null, viewName);
		public static T CreatePresenter<T>(string name, IPresenter owner) where T : class => Create<T>(name, owner, null, null);
		public static T CreatePresenter<T>(string name, IPresenter owner, string viewName) where T : class => Create<T>(name, owner, null, viewName);
		public static T CreatePresenter<T>(string name, SapphireContext context) where T : class => Create<T>(name, null, context, null);
		public static T CreatePresenter<T>(Type presenterType, IPresenter owner, string viewName) where T : class => Create<T>(presenterType.FullName, owner, null, viewName);

		public static T CreateAndInitializePresenter<T>(IPresenter owner) where T : class => Initialized(CreatePresenter<T>(owner, null));
		public static T CreateAndInitializePresenter<T>(IPresenter owner, string viewName) where T : class => Initialized(CreatePresenter<T>(owner, viewName));
		public static T CreateAndInitializePresenter<T>(string name, IPresenter owner) where T : class => Initialized(CreatePresenter<T>(name, owner));
		public static T CreateAndInitializePresenter<T>(string name, IPresenter owner, string viewName) where T : class => Initialized(CreatePresenter<T>(name, owner, viewName));
		public static T CreateAndInitializePresenter<T>(string name, SapphireContext context) where T : class => Initialized(CreatePresenter<T>(name, context));
		public static T CreateAndInitializePresenter<T>(Type presenterType, IPresenter owner, string viewName) where T : class => Initialized(CreatePresenter<T>(presenterType, owner, viewName));

		/// <summary>Shows a presenter in the place of this name in the owner's view.</summary>
		public static void ShowPresenter(IPresenter presenter, IPresenter owner, string viewName)
		{
			var child = (Presenter)presenter;
			if (child.Owner != owner) child.Attach(child.Name, (Presenter)owner, null, viewName);
			child.ViewName = viewName;
			child.Show();
		}

		private static T Initialized<T>(T presenter) where T : class
		{
			((Presenter)(object)presenter)?.Initialize();
			return presenter;
		}

		private static T Create<T>(string name, IPresenter owner, SapphireContext context, string viewName) where T : class
		{
			Type type = FindType(name, typeof(T)) ?? typeof(T);
			if (type.IsAbstract || !typeof(Presenter).IsAssignableFrom(type))
				throw new ArgumentException(string.Format("No presenter class '{0}' for {1}", name, typeof(T).Name));
			var presenter = (Presenter)Activator.CreateInstance(type, true);
			var ownerPresenter = owner as Presenter;
			presenter.Attach(name ?? type.Name, ownerPresenter, context ?? ownerPresenter?.Context, viewName);
			presenter.CreateView();
			ownerPresenter?.OnChildCreated(presenter);
			return (T)(object)presenter;
		}

		/// <summary>The loaded class of this simple or full name that is a <paramref name="baseType"/>.</summary>
		internal static Type FindType(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (_typesByName)
			{
				string key = baseType.FullName + "|" + name;
				if (_typesByName.TryGetValue(key, out Type cached)) return cached;
				Type found = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => !a.IsDynamic)
					.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
					.FirstOrDefault(t => (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract);
				_typesByName[key] = found;
				return found;
			}
		}

		/// <summary>The provider as presenters hold it (Presenter.PresenterProvider); its methods are the static ones.</summary>
		public static PresenterProvider Default { get; } = new PresenterProvider();
	}
}
