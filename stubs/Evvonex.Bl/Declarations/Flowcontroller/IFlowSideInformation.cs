// Stand-in for the business layer's flow controller library (Evvonex.Flowcontroller): wizard-like
// flows with states, decisions, choices and information items.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Flowcontroller
{
   public interface IFlowSideInformation : IFlowInformation
   {
      bool IsHIAvailable(); string GetHIFamilyId(); string GetHINameId(); event EventHandler HiChanged;
   }
}
