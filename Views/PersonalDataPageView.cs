// The view of the personal-data page: the generic view whose experience-level choice holds one entry per experience level of the session's client (the presenter only names them).
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01
{
	public class PersonalDataPageView : GenericView
	{
		public PersonalDataPageView(Presenter presenter) : base(presenter)
		{
			if (!(FindControl("socExperienceLevel") is ISelectOne experienceLevel)) return;
			using (var session = presenter.Context?.GetActiveSession<ISession>())
			{
				int count = session?.Client.Data.ExperienceLevelList.Count ?? 0;
				for (int index = experienceLevel.Items.Count; index < count; index++) experienceLevel.Items.Add(new Item("ExperienceLevel" + index, null));
			}
		}
	}
}
