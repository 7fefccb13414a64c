/*
 * Response graph for REM fitting. Each activation sets the response graph type, clears the
 * program, input-signal and subtitle tokens, and retranslates. The write-only property later
 * passes an input-signal token straight to the graph.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.AudioGraph.Common;
using Evvonex.Localization;
namespace Evvonex.Gui.Presenters.V01
{
	public class RemFitGraphPresenter : ResponseGraphPresenter
	{
		protected override void OnActivate()
		{
			base.OnActivate();
			this.AudioGraph.GraphType = GraphType.Response;
			this.AudioGraph.ProgramToken = new Token?();
			this.AudioGraph.InputSignalTypeToken = new Token?();
			this.AudioGraph.SubTitleToken = new Token?();
			this.AudioGraph.Translate();
		}

		public Token? InputSignalTypeToken
		{
			set
			{
				this.AudioGraph.InputSignalTypeToken = value;
			}
		}
	}
}
