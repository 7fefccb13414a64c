using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ClientIdentification, as the presenters read it.</summary>
   public interface IClientIdentification
   {
      string Id { get; set; }
      string FirstName { get; set; }
      string LastName { get; set; }
      DateTime Birthday { get; set; }
   }
}
