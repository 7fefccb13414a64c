// The generic view of a presenter: one WinForms control per bound presenter field (ILabel a label,
// ITrigger a button, IText a text box, IBool a check box, ISelectOne a combo box, IPicture a picture
// box, a graph a drawing control ...), named after the field, in a plain top-down flow; the views of
// child presenters and the dynamic controls go into panels that are added, by name, when first asked for.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class GenericView : UserControl, IView, ITranslateable
	{
		private readonly FlowLayoutPanel _flow;
		private readonly Dictionary<string, Control> _hosts = new Dictionary<string, Control>();
		private Token? _token;

		public GenericView(Presenter presenter)
		{
			Name = presenter.Name;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_flow = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Dock = DockStyle.Fill };
			Controls.Add(_flow);
			foreach (var field in Presenter.ControlFields(presenter.GetType()))
			{
				if (_flow.Controls.ContainsKey(field.ViewName)) continue;
				Control control = CreateControl(field.Type, field.ViewName);
				if (control != null) _flow.Controls.Add(control);
			}
		}

		/// <summary>The control for a field of this type; the views' own control interfaces first, then the framework's.</summary>
		protected virtual Control CreateControl(System.Type controlInterface, string name) =>
			controlInterface == typeof(Evvonex.Vcl.Common.ISelectOneLanguage) ? new SelectOneLanguageControl { Name = name } : VclControls.Create(controlInterface, name);

		public Control Control => this;
		public Token? Token { get { return _token; } set { _token = value; Text = value?.Text; } }
		public Token? TitleToken { get { return Token; } set { Token = value; } }
		public Token? DialogResult { get; set; }
		public bool IsVisible => Visible;

		public object FindControl(string name) => _flow.Controls.Find(name, true).FirstOrDefault();

		public Control GetHost(string viewName)
		{
			if (_hosts.TryGetValue(viewName, out Control host)) return host;
			host = new FlowLayoutPanel { Name = viewName, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false,
				FlowDirection = viewName == "ToolBar" || viewName == "Commands" || viewName == "States" || viewName == "Navigation" ? FlowDirection.LeftToRight : FlowDirection.TopDown };
			_hosts[viewName] = host;
			_flow.Controls.Add(host);
			return host;
		}

		/// <summary>Gives a choice the entries (by id, shown by their token) that the presenter expects it to hold from the start.</summary>
		protected void AddItems(string name, params string[] ids)
		{
			if (FindControl(name) is Evvonex.Vcl.Common.ISelectBase choice)
				foreach (string id in ids) choice.Items.Add(new Evvonex.Vcl.Common.Item(id, new Token(id)));
		}

		public void RemoveChild(IView child) => child?.Control.Parent?.Controls.Remove(child.Control);

		public void CalculateLayout() => PerformLayout();
	}
}
