// Stand-in for the state machine of the GUI framework of the GUI framework: read from a StateMachine.*.xml file beside the program, it lists the states (id, state presenter, navigation text), the toolbar and navigation presenters and the toolbar commands; it shows one state at a time in the main view's "StateView".
// Format:
// <StateMachine initial="stateId" toolbar="ToolBarPresenter" navigation="NavigationPresenter" connection="ConnectionPresenter">
//   <Command id="Save"/>                                     toolbar buttons, in order (optional)
//   <Image presenter="ImagePresenter" side="Right"/>         an instrument picture of a side (optional)
//   <State id="stateId" presenter="XStatePresenter" token="NAV_X" navigation="true|false">
//     <Page presenter="XPagePresenter"/>                     pages shown in the state (optional)
//   </State>
// A state without a presenter is a plain state that shows its pages.
// </StateMachine>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters
{
	public class StateMachine
	{
		public class State
		{
			public string Id;
			public string PresenterName;
			public Token Token;
			public bool InNavigation;
			public List<string> Pages = new List<string>();
		}

		private readonly BaseMainPresenter _main;
		private readonly Dictionary<string, BaseStatePresenter> _presenters = new Dictionary<string, BaseStatePresenter>();

		public StateMachine(BaseMainPresenter main) { _main = main; }

		public string FileName { get; private set; }
		public IList<State> States { get; private set; } = new List<State>();
		public IList<string> ToolBarCommands { get; private set; } = new List<string>();
		public string ToolBarPresenterName { get; private set; }
		public string NavigationPresenterName { get; private set; }
		public string ConnectionPresenterName { get; private set; }
		/// <summary>The image presenters by side.</summary>
		public IList<KeyValuePair<Side, string>> ImagePresenters { get; private set; } = new List<KeyValuePair<Side, string>>();
		public string InitialStateId { get; private set; }
		public string ActiveStateId { get; private set; }
		public BaseStatePresenter ActiveState => ActiveStateId != null && _presenters.TryGetValue(ActiveStateId, out var p) ? p : null;

		/// <summary>Raised after another state became the active one.</summary>
		public event EventHandler StateChanged;
		/// <summary>Raised after another state machine file was loaded.</summary>
		public event EventHandler Loaded;

		/// <summary>Reads a state machine file (a name beside the program, or a path).</summary>
		public void Load(string fileName)
		{
			string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
			XElement root = XDocument.Load(path).Root;
			var states = root.Elements("State").Select(e => new State
			{
				Id = (string)e.Attribute("id"),
				PresenterName = (string)e.Attribute("presenter"),
				Token = new Token((string)e.Attribute("token") ?? (string)e.Attribute("id")),
				InNavigation = (bool?)e.Attribute("navigation") ?? true,
				Pages = e.Elements("Page").Select(p => (string)p.Attribute("presenter")).ToList(),
			}).ToList();
			using (Log.GetIndenter("StateMachine.Load({0}): {1} states", fileName, states.Count))
			{
				string previous = ActiveStateId;
				Clear();
				FileName = fileName;
				States = states;
				ToolBarCommands = root.Elements("Command").Select(e => (string)e.Attribute("id")).ToList();
				ToolBarPresenterName = (string)root.Attribute("toolbar");
				NavigationPresenterName = (string)root.Attribute("navigation");
				ConnectionPresenterName = (string)root.Attribute("connection");
				ImagePresenters = root.Elements("Image").Select(e => new KeyValuePair<Side, string>(
					(Side)Enum.Parse(typeof(Side), (string)e.Attribute("side")), (string)e.Attribute("presenter"))).ToList();
				InitialStateId = (string)root.Attribute("initial") ?? states.FirstOrDefault()?.Id;
				Loaded?.Invoke(this, EventArgs.Empty);
				string initial = _main.GetInitialStateId(previous);
				ActivateState(States.Any(s => s.Id == initial) ? initial : InitialStateId);
			}
		}

		/// <summary>Makes the state with this id the active one, after the active state agreed to close and committed what it had not committed.</summary>
		public bool ActivateState(string stateId)
		{
			State state = States.FirstOrDefault(s => s.Id == stateId);
			if (state == null) throw new ArgumentException("No state " + stateId + " in " + FileName);
			if (stateId == ActiveStateId) return true;
			BaseStatePresenter old = ActiveState;
			if (old != null)
			{
				if (!old.CanClose || (old.HasUncommittedChanges && !old.CommitChanges())) return false;
				old.Hide();
			}
			if (!_presenters.TryGetValue(stateId, out BaseStatePresenter presenter))
			{
				presenter = PresenterProvider.CreatePresenter<BaseStatePresenter>(state.PresenterName ?? typeof(PlainStatePresenter).FullName, _main, "StateView");
				presenter.StateId = stateId;
				for (int i = 0; i < state.Pages.Count; i++) PresenterProvider.CreatePresenter<Presenter>(state.Pages[i], presenter, "Page" + i);
				_presenters[stateId] = presenter;
			}
			string oldId = ActiveStateId;
			ActiveStateId = stateId;
			presenter.Show();
			_main.RaiseStateChanged(stateId, oldId, presenter);
			StateChanged?.Invoke(this, EventArgs.Empty);
			return true;
		}

		/// <summary>Commits the active state; false when it refused.</summary>
		public bool CommitActiveState() => ActiveState == null || !ActiveState.HasUncommittedChanges || ActiveState.CommitChanges();

		private void Clear()
		{
			foreach (var presenter in _presenters.Values) presenter.Dispose();
			_presenters.Clear();
			ActiveStateId = null;
		}
	}
}
