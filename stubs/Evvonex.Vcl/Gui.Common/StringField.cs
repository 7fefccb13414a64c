// Stand-in for Evvonex.Gui.Common.StringField of the GUI framework: a text value with an optional
// maximum length (0: none).
namespace Evvonex.Gui.Common
{
	public class StringField
	{
		public StringField() { }
		public StringField(string value) { Value = value; }

		public string Value { get; set; }
		public int MaxLength { get; set; }
		public bool HasMaxLength => MaxLength > 0;

		public void Reset()
		{
			Value = null;
			MaxLength = 0;
		}

		public override string ToString() => Value;
		public static implicit operator string(StringField field) => field?.Value;
	}
}
