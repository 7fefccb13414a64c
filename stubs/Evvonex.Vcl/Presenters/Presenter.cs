// Stand-in for Evvonex.Gui.Presenters.Presenter of the GUI framework: the base of all presenters.
// A presenter is made by the PresenterProvider under an owner and a view name, with its view, and its
// public control fields bound to the view's controls of the same name (or of their [View("name")]),
// so an owner can set them up before it initializes the presenter; Initialize runs DoInitialize and
// DoInitializeAfterView. Show puts the view in its
// owner's view under the view name (or in a dialog window) and activates it; child presenters
// follow their owner's activation and disposal.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters
{
	public abstract partial class Presenter : IPresenter, INotifyPropertyChanged
	{
		private ISessionBase _session;
		private readonly List<Presenter> _children = new List<Presenter>();
		private IDialogViewContainer _viewContainer;
		private int _layoutLocks;

		/// <summary>Makes the view of a presenter; the program sets it (the views live in the program).</summary>
		public static Func<Presenter, IView> ViewFactory { get; set; }

		/// <summary>The main presenter of the program.</summary>
		public static BaseMainPresenter MainPresenter { get; internal set; }

		public string Name { get; internal set; }
		public Presenter Owner { get; internal set; }
		/// <summary>The name of the place in the owner's view where this presenter's view goes.</summary>
		public string ViewName { get; set; }
		public SapphireContext Context { get; internal set; }
		public IView View { get; private set; }
		public bool HasView => View != null;
		public bool IsInitialized { get; private set; }
		public bool IsDisposed { get; private set; }
		public bool IsActive { get; private set; }
		public IReadOnlyList<Presenter> Children => _children;
		public IViewContainer ViewContainer => _viewContainer;
		public PresenterProvider PresenterProvider => Presenters.PresenterProvider.Default;

		// ----- session -----

		// a handle on a session discarded under the presenter (a selection's or a detection's new session) gives way to the active one
		protected ISessionBase Session => _session != null && !_session.IsDisposed ? _session : (_session = CreateActiveSessionClone());
		public bool HasSessionClone => _session != null;

		protected virtual ISessionBase CreateActiveSessionClone() => Context.GetActiveSession<ISessionBase>();

		/// <summary>Drops the session handle; the next use of Session takes a new one.</summary>
		public void DiscardSession()
		{
			var session = _session;
			_session = null;
			session?.Dispose();
		}

		// ----- lifecycle -----

		internal void Attach(string name, Presenter owner, SapphireContext context, string viewName)
		{
			Name = name;
			Owner = owner;
			Context = context ?? owner?.Context;
			ViewName = viewName;
			owner?._children.Add(this);
		}

		/// <summary>Called when a child presenter has been made under this one.</summary>
		internal void OnChildCreated(Presenter child) => OnCustomControlPresenterInitializing(child);

		/// <summary>Makes the view and binds the control fields to its controls (once); the provider does it as soon as it makes a presenter.</summary>
		internal void CreateView()
		{
			if (View != null || ViewFactory == null) return;
			View = ViewFactory(this);
			BindControls();
		}

		public void Initialize()
		{
			if (IsInitialized) return;
			if (ViewFactory == null && View == null) throw new InvalidOperationException("Presenter.ViewFactory is not set");
			CreateView();
			DoInitialize();
			IsInitialized = true;
			InitializeView();
			DoInitializeAfterView();
			// a dialog's view goes into its own window when shown, not into its owner's view
			if (!IsDialog && Owner != null && Owner.HasView) PlaceInOwner();
		}

		/// <summary>Initializes a presenter made without a context (a child made before its owner had one) in this context.</summary>
		public void Initialize(SapphireContext context)
		{
			if (Context == null) Context = context;
			Initialize();
		}

		protected virtual void DoInitialize() { }
		protected virtual void InitializeView() { }
		protected virtual void DoInitializeAfterView() { }
		protected virtual void DoActivateAfterView() { }
		protected virtual void OnActivate() { }
		protected virtual void OnDeactivate() { }
		protected virtual void DoRefresh() { }
		protected virtual void DoDisposeManagedResources() { }
		protected virtual bool MayActivate(IPresenter presenter) => true;
		protected virtual IDisposable GetActivationContext() => null;
		protected virtual void OnCustomControlPresenterInitializing(Presenter presenter) { }
		public virtual bool CanClose => true;

		/// <summary>True when the presenter is shown as a modal dialog in this container.</summary>
		public virtual bool IsModalDialog(IViewContainer viewContainer) => false;

		/// <summary>Shows the view: in a dialog window for a dialog presenter, else in its owner's view; then activates.</summary>
		public virtual void Show()
		{
			if (!IsInitialized) Initialize();
			if (IsDialog)
			{
				var container = _viewContainer as DialogViewContainer ?? (DialogViewContainer)CreateDialogViewContainer();
				container.Text = View.Token?.Text ?? View.Text ?? Name;
				Activate();
				if (IsModalDialog(container))
				{
						container.ShowDialog(DialogOwnerWindow);
					Deactivate();
				}
				else container.Show(DialogOwnerWindow);
				return;
			}
			PlaceInOwner();
			View.Control.Visible = true;
			Activate();
		}

		/// <summary>A presenter without a view name of its own, or a modal dialog, is shown in a dialog window.</summary>
		protected bool IsDialog => string.IsNullOrEmpty(ViewName) || IsModalDialog(null);

		/// <summary>The view whose window owns this presenter's dialog; else the main window.</summary>
		public IView ViewOwner { get; set; }

		private IWin32Window DialogOwnerWindow =>
			(IWin32Window)ViewOwner?.Control.FindForm() ?? Owner?.View?.Control.FindForm() ?? (MainPresenter?.MainWindow?.IsDisposed == false ? MainPresenter.MainWindow : null);

		/// <summary>Asked when the user closes the dialog window; false keeps it open.</summary>
		internal virtual bool MayCloseDialog() => CanClose;

		public IDialogViewContainer CreateDialogViewContainer()
		{
			if (!IsInitialized) Initialize();
			if (_viewContainer == null)
			{
				var container = new DialogViewContainer(View);
				container.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing && !MayCloseDialog()) e.Cancel = true; };
				container.FormClosed += (s, e) => { Deactivate(); _viewContainer = null; };
				_viewContainer = container;
			}
			return _viewContainer;
		}

		private void PlaceInOwner()
		{
			if (Owner == null || !Owner.HasView || View == null) return;
			Control host = Owner.View.GetHost(string.IsNullOrEmpty(ViewName) ? Name : ViewName);
			if (View.Control.Parent == host) return;
			host.SuspendLayout();
			foreach (Control other in host.Controls.Cast<Control>().ToArray()) other.Visible = false;
			host.Controls.Add(View.Control);
			host.ResumeLayout();
		}

		public void Hide()
		{
			Deactivate();
			if (HasView) View.Control.Visible = false;
		}

		public virtual void Close()
		{
			if (!CanClose) return;
			if (_viewContainer is Form form) form.Close();
			else Hide();
		}

		public void Activate()
		{
			if (IsActive || IsDisposed) return;
			if (!IsInitialized) Initialize();
			if (Owner != null && !Owner.MayActivate(this)) return;
			using (GetActivationContext())
			{
				IsActive = true;
				OnActivate();
				foreach (var child in _children.ToArray())
					// a child shown in this presenter's view (by its view name, or placed there by this presenter), not a dialog
					if ((!string.IsNullOrEmpty(child.ViewName) || child.View?.Control.Parent != null) && child.IsInitialized) child.Activate();
				DoActivateAfterView();
			}
		}

		public void Deactivate()
		{
			if (!IsActive) return;
			foreach (var child in _children.ToArray()) child.Deactivate();
			IsActive = false;
			OnDeactivate();
		}

		public void Refresh() => DoRefresh();

		public void Dispose()
		{
			if (IsDisposed) return;
			Deactivate();
			IsDisposed = true;
			DoDisposeManagedResources();
			foreach (var child in _children.ToArray()) child.Dispose();
			Owner?._children.Remove(this);
			if (_viewContainer is Form form) { form.Close(); form.Dispose(); }
			if (View != null) View.Control.Dispose();
			DiscardSession();
		}

		/// <summary>Disposes the object, when it is disposable, and clears the reference.</summary>
		public static void DisposeSafely<T>(ref T disposable) where T : class
		{
			var value = disposable as IDisposable;
			disposable = null;
			value?.Dispose();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		// ----- layout -----

		public void CalculateLayout() { if (HasView) View.CalculateLayout(); }
		public void SuspendLayoutRecursively() { if (_layoutLocks++ == 0 && HasView) View.Control.SuspendLayout(); }
		public void ResumeLayoutRecursively() { if (_layoutLocks > 0 && --_layoutLocks == 0 && HasView) View.Control.ResumeLayout(); }

		/// <summary>Holds the layout of a presenter's view while it is changed.</summary>
		public class LayoutLock : IDisposable
		{
			private Presenter _presenter;
			public LayoutLock(Presenter presenter) { _presenter = presenter; presenter.SuspendLayoutRecursively(); }
			public void Dispose() { _presenter?.ResumeLayoutRecursively(); _presenter = null; }
		}

		/// <summary>Sets the texts of the bound controls again from their tokens.</summary>
		public void ChangeLanguage()
		{
			foreach (var field in ControlFields(GetType()))
				{
				object control = field.GetValue(this);
				if (control is ILabel label) label.Token = label.Token;
				else if (control is ITrigger trigger && trigger.Token != null) trigger.Token = trigger.Token;
				else if (control is IBool check) check.Token = check.Token;
			}
		}

		// ----- binding -----

		/// <summary>A public field (or settable property) of a presenter that a view control is bound to.</summary>
		public sealed class ControlField
		{
			public string Name;
			public Type Type;
			public string ViewName;
			public Action<object, object> SetValue;
			public Func<object, object> GetValue;
		}

		/// <summary>The public control-interface fields and settable properties of a presenter type, bound to view controls.</summary>
		public static IEnumerable<ControlField> ControlFields(Type presenterType)
		{
			foreach (FieldInfo field in presenterType.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (IsControlType(field.FieldType))
					yield return new ControlField { Name = field.Name, Type = field.FieldType, ViewName = field.GetCustomAttribute<ViewAttribute>()?.Name ?? field.Name,
						SetValue = field.SetValue, GetValue = field.GetValue };
			foreach (PropertyInfo property in presenterType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (IsControlType(property.PropertyType) && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
					yield return new ControlField { Name = property.Name, Type = property.PropertyType, ViewName = property.GetCustomAttribute<ViewAttribute>()?.Name ?? property.Name,
						SetValue = property.SetValue, GetValue = o => property.GetGetMethod() != null ? property.GetValue(o) : null };
		}

		private static bool IsControlType(Type type) => type.IsInterface && typeof(IControlBase).IsAssignableFrom(type);

		private void BindControls()
		{
			foreach (var field in ControlFields(GetType()))
			{
				object control = View.FindControl(field.ViewName);
				if (control != null && field.Type.IsInstanceOfType(control)) field.SetValue(this, control);
			}
		}
	}
}
