// Stand-in for a string field of the business layer's personal data (Evvonex.Bl.Clientdataeditor):
// a value and the maximum size the office database takes.
namespace Evvonex.Bl.Clientdataeditor
{
   public class StringField : IStringField
   {
      private readonly string _value;
      private readonly int _maximumSize;

      public StringField(string value, int maximumSize)
      {
         _value = value ?? "";
         _maximumSize = maximumSize;
      }

      public string GetValue() => _value;

      public int GetMaximumSize() => _maximumSize;

      public void Dispose()
      {
      }
   }
}
