// Stand-in for the business layer's base type libraries (Evvonex.Basetype, Evvonex.Audiology,
// Evvonex.Service.Componentmanager, Evvonex.Bl.Base): the types the facade (part 001) names.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Basetype
{
   public enum EAudiogramSource { Office, InSitu, FittingOffice }
   public enum ESide { ESideLeft, ESideRight, Left = ESideLeft, Right = ESideRight }
   public interface IPoint : IDisposable { double GetX(); double GetY(); }
   public interface ISides : IDisposable { bool Contains(Side side); Sides ToSides(); }
}

namespace Evvonex.Audiology
{
   public enum EMeasurementTransducer { Headphones, InsertEarphones, BoneConductor, SoundField }
}

namespace Evvonex.Bl.Base
{
   public enum ELanguagePropertyType { Default, Variation }
}

namespace Evvonex.Service.Componentmanager
{
   /// <summary>A business-layer component, found by name through the component manager.</summary>
   public interface IComponent : IDisposable { }
   public interface IComponentManager : IDisposable { object GetComponent(string name); }
}
