// Makes the view of each presenter: the typed view a presenter asks for (by the presenter's class or a
// base class of it), else the generic view. Register() hands it to the framework.
using System;
using System.Collections.Generic;
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	/// <summary>
	/// Chooses and builds the view for a presenter at runtime: the presenter's class chain is
	/// searched in the name table below, and a GenericView is used if nothing matches. Nothing is
	/// cached, so every call to Create builds a new view object.
	/// </summary>
	public static class ViewFactory
	{
		/// <summary>
		/// Keys are simple class names as given by Type.Name, so namespaces are ignored and a
		/// generic class would need its arity suffix, as in "Name`1". Several keys may share one
		/// view, as FlowStateInfoView does. Keys naming base classes, such as BaseGridPresenter,
		/// cover every subclass that has no entry of its own. The order of entries does not matter.
		/// A duplicate key makes the collection initializer throw during type initialization, so
		/// the first use of the class would fail.
		/// </summary>
		private static readonly Dictionary<string, Func<Presenter, GenericView>> _typedViews = new Dictionary<string, Func<Presenter, GenericView>>
		{
			{ "MessageBoxDialogPresenter", p => new MessageBoxDialogView(p) },
			{ "NoProgrammingDeviceDialogPresenter", p => new NoProgrammingDeviceDialogView(p) },
			{ "ConnectionPresenter", p => new ConnectionView(p) },
			{ "ImagePresenter", p => new ImageView(p) },
			{ "ImportDialogPresenter", p => new ImportDialogView(p) },
			{ "InSituAudiometryDialogPresenter", p => new InSituAudiometryDialogView(p) },
			{ "InSituAudiometryDeleteDialogPresenter", p => new InSituAudiometryDeleteDialogView(p) },
			{ "AcousticSelectionSidePresenter", p => new AcousticSelectionSideView(p) },
			{ "AudiogramEditorDeleteDialogPresenter", p => new AudiogramEditorDeleteDialogView(p) },
			{ "AudiogramEditorDialogPresenter", p => new AudiogramEditorDialogView(p) },
			{ "AudiogramNavigationPresenter", p => new AudiogramNavigationView(p) },
			{ "ReportUnexpectedErrorDialogPresenter", p => new ReportUnexpectedErrorDialogView(p) },
			{ "BaseDataLoggingPagePresenter", p => new DataLoggingPageView(p) },
			{ "DataLoggingVCAdjustPagePresenter", p => new DataLoggingVCAdjustPageView(p) },
			{ "BaseImportExportDialogPresenter", p => new ImportExportDialogView(p) },
			{ "ClientEditorDialogPresenter", p => new ClientEditorDialogView(p) },
			{ "ClientManagerPagePresenter", p => new ClientManagerPageView(p) },
			{ "CopyLR1PagePresenter", p => new CopyLR1PageView(p) },
			{ "DataLoggingFineTuningProposalSidePresenter", p => new DataLoggingFineTuningProposalSideView(p) },
			{ "DataLoggingSidePresenter", p => new DataLoggingSideView(p) },
			{ "LifestyleProfilePagePresenter", p => new DynamicView(p) },
			{ "EasyFitTuningPagePresenter", p => new EasyFitTuningPageView(p) },
			{ "FamilySelectionPagePresenter", p => new FamilySelectionPageView(p) },
			{ "FeedbackManagerControlsPresenter", p => new FeedbackManagerControlsView(p) },
			{ "FeedbackManagerSidePresenter", p => new FeedbackManagerSideView(p) },
			{ "FlowStateInfoPresenter", p => new FlowStateInfoView(p) },
			{ "HIDetectionStateInfoPresenter", p => new FlowStateInfoView(p) },
			{ "FrameStatePresenter", p => new FrameView(p) },
			{ "BaseHIAndGraphPagePresenter", p => new HIAndGraphView(p) },
			{ "HISelectionWizardPresenter", p => new HISelectionWizardView(p) },
			{ "TransferSelectionSidePresenterBase", p => new TransferSelectionSideView(p) },
			{ "InSituAudiometryGraphPresenter", p => new InSituAudiometryGraphView(p) },
			{ "LearningPagePresenter", p => new LearningPageView(p) },
			{ "LearningDialogPresenter", p => new LearningDialogView(p) },
			{ "LifestyleProfileStatePresenter", p => new LifestyleProfileStateView(p) },
			{ "PersonalDataPagePresenter", p => new PersonalDataPageView(p) },
			{ "PreferencesLanguagePagePresenter", p => new PreferencesLanguagePageView(p) },
			{ "ProgramAssignmentPagePresenter", p => new ProgramAssignmentPageView(p) },
			{ "EasyFitProgramAssignmentPagePresenter", p => new ProgramAssignmentPageView(p) },
			{ "ProgramAssignmentSlotPresenter", p => new ProgramAssignmentSlotView(p) },
			{ "EasyFitProgramAssignmentPresenter", p => new ProgramAssignmentSlotView(p) },
			{ "ProgramLinkingPresenter", p => new ProgramLinkingView(p) },
			{ "RemFitDialogPresenter", p => new RemFitDialogView(p) },
			{ "RemGridPresenter", p => new RemGridView(p) },
			{ "BaseDynamicPagePresenter", p => new SideCouplingView(p) },
			{ "SoftNoiseManagementPresenter", p => new SoftNoiseManagementView(p) },
			{ "SubNavigationPresenter", p => new SubNavigationView(p) },
			{ "PreferencesStatePresenter", p => new SubNavigationView(p) },
			{ "BaseToolBarPresenter", p => new ToolBarView(p) },
			{ "TuningControlsPresenter", p => new TuningControlsView(p) },
			{ "BaseGridPresenter", p => new TuningGridView(p) },
			{ "BaseGraphPresenter", p => new GraphView(p) },
			{ "BaseAdvancedTuningPagePresenter", p => new TuningGridView(p) },
			{ "AmplificationStatePresenter", p => new TuningGridView(p) },
		};

		/// <summary>
		/// Installs Create as the presenter framework's view factory through a method-group
		/// conversion. Calling this more than once just assigns the same method again.
		/// </summary>
		public static void Register() => Presenter.ViewFactory = Create;

		/// <summary>
		/// Looks for the nearest entry in the presenter's own class chain. A null presenter throws
		/// at GetType.
		/// </summary>
		public static IView Create(Presenter presenter)
		{
			// Walks from the most derived class up to System.Object, whose BaseType is null, so
			// the first hit is the most specific one. Example: a class X that derives from
			// BaseGridPresenter and has no entry misses on "X", then hits "BaseGridPresenter" and
			// gets a TuningGridView. A class that has its own entry always wins over any of its
			// bases.
			for (Type type = presenter.GetType(); type != null; type = type.BaseType)
				if (_typedViews.TryGetValue(type.Name, out var create)) return create(presenter);
			// Reached only when no class in the chain, object included, has an entry.
			return new GenericView(presenter);
		}
	}
}
