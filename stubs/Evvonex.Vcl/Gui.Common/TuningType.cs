// Stand-in for Evvonex.Gui.Common.TuningType of the GUI framework: the kinds of fine tuning.
// The level names of the preferences and the business layer's tuning classes (Post_1000, Post_500, Post_2000) are
// the tuning pages 1 to 3.
namespace Evvonex.Gui.Common
{
	public enum TuningType
	{
		NotSet = 0,
		Unknown = NotSet,
		Tuning1,
		Tuning2,
		Tuning3,
		Level1Basic = Tuning1,
		Level2Intermediate = Tuning2,
		Level3Advanced = Tuning3,
		Wizard,
		Expert,
		Brand,
		Amplification,
		EasyFit,
		Frequencyresponse,
		NonPartialCombos,
		Open,
		ResponseOnly,
		Post_500 = Tuning2,
		Post_1000 = Tuning1,
		Post_2000 = Tuning3,
		AMPLIFICATIONS_CHANGES,
	}
}
