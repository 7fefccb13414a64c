/*
 * Checks two facade behaviours on a fresh session for each test. A cloned session handle can be
 * disposed without closing the session it came from. Resetting a slot side returns the audible
 * left response curve to the values it had when fitting started. Each test class instance owns its
 * own FacadeTestData and session, and Dispose releases them in reverse order of creation.
 */
using System;
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Xunit;

namespace Evvonex.Tests.Facade
{
	/// <summary>The facade session as the presenters hold it: handles on it, and the nodes of the fitting they walk.</summary>
	public class FacadeNodeTests : IDisposable
	{
		private readonly FacadeTestData _data = new FacadeTestData();
		private readonly ISession _session = FacadeV01.CreateSession();

		public void Dispose()
		{
			_session.Dispose();
			_data.Dispose();
		}

		[Fact]
		public void SessionHandle_DisposedByItsPresenter_LeavesTheSessionOpen()
		{
			// Clone gives a second ISession onto the same session, so the client saved through the
			// handle must then be readable through _session after the handle is gone.
			var handle = (ISession)_session.Clone();
			var client = handle.OfficeSessionManager.NewClient();
			client.FirstName.Value = "Anna";
			handle.OfficeSessionManager.SaveClient();

			handle.Dispose();

			Assert.True(handle.IsDisposed);
			Assert.False(_session.IsDisposed);
			Assert.Equal("Anna", _session.Client.Data.FirstName);
		}

		[Fact]
		public void G15_SlotSideReset_PutsTheResponseBackToTheSessionStart()
		{
			_session.OfficeSessionManager.NewClient();
			_session.OfficeSessionManager.SaveClient();
			Assert.True(_session.Detection.Data.Start(ProgrammingChannel.Undefined));
			Assert.True(_session.Data.StartFitting());
			var response = _session.Fitting.Slots.Audible[Side.Left].Graph.Data;
			double[] atStart = response.GetResponseCurve(40).YValues;
			var slotSide = _session.Fitting.Slots[SlotId.S1][Side.Left].Data;
			// Right after StartFitting nothing has been tuned, so the slot side has nothing to
			// reset.
			Assert.False(slotSide.CanReset);

			_session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data.Increase();
			Assert.NotEqual(atStart, response.GetResponseCurve(40).YValues);
			Assert.True(slotSide.CanReset);

			// ResetTargetChoices must hold exactly one key here, since Single throws if there are
			// none or several. Resetting to it must bring back the exact curve values taken at the
			// start and clear CanReset again.
			Assert.True(slotSide.Reset(slotSide.ResetTargetChoices.Keys.Single()));
			Assert.Equal(atStart, response.GetResponseCurve(40).YValues);
			Assert.False(slotSide.CanReset);
		}
	}
}
