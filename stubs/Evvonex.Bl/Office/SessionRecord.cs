// Stand-in for a session of a client in the office database (part of the business-layer stand-in).
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evvonex.Common;

namespace Evvonex.Bl.Office
{
   public class SessionRecord
   {
      public DateTime Date;
      public string Comment;
      public string LeftHI;
      public string RightHI;
      /// <summary>The session was saved with a started fitting, which it takes up again when opened.</summary>
      public bool FittingStarted;
      /// <summary>That fitting as it was saved (what the fitting's snapshot holds); none in an older file.</summary>
      public SavedFitting Fitting;

      public class SavedFitting
      {
         public string AudibleSlot;
         /// <summary>Each slot's content and description (side None), and each side's slots (the instrument's own features under the slot "").</summary>
         public List<Slot> Slots = new List<Slot>();
      }

      /// <summary>A slot, or a side's slot: its gains and MPO with those it began from, each grid row by row, and its features.</summary>
      public class Slot
      {
         [XmlAttribute] public Side Side;
         [XmlAttribute] public string Id, Content, Description;
         [XmlAttribute] public int[] Gains, InitialGains, Mpo, InitialMpo;
         public List<Feature> Features = new List<Feature>();
      }

      public class Feature
      {
         [XmlAttribute] public string Id;
         [XmlAttribute] public int State;
      }
   }
}
