using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>Turns the string ids the business layer hands out into tokens.</summary>
   public static class TranslationHelper
   {
      public static Token GetToken(string id) => Token.FromId(id ?? "");

      public static Token GetToken(object id) => Token.FromId(id == null ? "" : id.ToString());

      /// <summary>The business layer's ids are translated when a token's text is read; nothing to load here.</summary>
      public static void TranslateBLStrings(object componentManager)
      {
      }
   }
}
