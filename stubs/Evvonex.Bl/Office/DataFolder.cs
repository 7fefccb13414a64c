// Stand-in for where the business layer keeps the office database and the user preferences: a
// folder that is a setting (environment variable EVVONEX_DATA, default "Evvonex" under the user's
// application data).
using System;
using System.IO;

namespace Evvonex.Bl.Office
{
   public static class DataFolder
   {
      public const string Variable = "EVVONEX_DATA";

      public static string Path
      {
         get
         {
            string folder = Environment.GetEnvironmentVariable(Variable);
            if (string.IsNullOrEmpty(folder))
            {
               folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evvonex");
            }
            Directory.CreateDirectory(folder);
            return folder;
         }
      }

      public static string File(string name) => System.IO.Path.Combine(Path, name);
   }
}
