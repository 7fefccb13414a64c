// Stand-in for Evvonex.Gui.Views.IView of the GUI framework: the view of a presenter: a WinForms control holding one control per bound presenter field, and hosts for the views of child presenters, found by name.
using System.Windows.Forms;
using Evvonex.Localization;

namespace Evvonex.Gui.Views
{
	public interface IView
	{
		/// <summary>The WinForms control that shows the view.</summary>
		Control Control { get; }
		/// <summary>The title of the view (a dialog's caption).</summary>
		Token? Token { get; set; }
		Token? TitleToken { get; set; }
		string Text { get; set; }
		Token? DialogResult { get; set; }
		bool IsVisible { get; }
		/// <summary>The control bound to a presenter field of this name, or null.</summary>
		object FindControl(string name);
		/// <summary>The place (made on first use) where the view of a child presenter with this view name goes.</summary>
		Control GetHost(string viewName);
		/// <summary>Takes the view of a child presenter out of this view.</summary>
		void RemoveChild(IView child);
		void CalculateLayout();
	}
}
