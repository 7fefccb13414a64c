// Stand-in for a client of the office database (part of the business-layer stand-in): what the
// business layer keeps of a client, in the form it is written to the database file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Office
{
   public class ClientRecord
   {
      public string Id;
      public DateTime CreationDate;
      public DateTime BirthDate;
      public Gender Gender;
      public List<Field> Fields = new List<Field>();
      public Clientdataeditor.EAgeGroup AgeGroup;
      public Clientdataeditor.EExperienceLevel ExperienceLevel;
      public Clientdataeditor.EFittingRationalId FittingRationale;
      public List<string> Languages = new List<string>();
      public List<string> LanguageShortlist = new List<string>();
      public List<Audiogram> Audiograms = new List<Audiogram>();
      public List<Transducer> Transducers = new List<Transducer>();
      public AudiogramSource CurrentAudiogramSource = AudiogramSource.BaseData;
      public List<RemCurve> RemCurves = new List<RemCurve>();
      public string LifestyleCategory;
      public List<Choice> LifestyleChoices = new List<Choice>();
      public List<Field> ListeningSituations = new List<Field>();
      public List<SessionRecord> Sessions = new List<SessionRecord>();

      public class Field
      {
         public string Name;
         public string Value;
      }

      public class Choice
      {
         public string Id;
         public string Value;
      }

      public class Point
      {
         public double Frequency;
         public double Level;
      }

      public class Audiogram
      {
         public AudiogramSource Source;
         public Evvonex.Common.Side Side;
         public AudiogramMeasurement Type;
         public DateTime Date;
         public List<Point> Points = new List<Point>();
      }

      public class Transducer
      {
         public AudiogramSource Source;
         public Evvonex.Audiology.EMeasurementTransducer Value;
      }

      public class RemCurve
      {
         public RemDataType Type;
         public Evvonex.Common.Side Side;
         public RemDataSource Source;
         public Clientdataeditor.ERemCondition Condition;
         public DateTime Date;
         public List<Point> Points = new List<Point>();
      }

      public string Get(string name) => Fields.Find(f => f.Name == name)?.Value ?? "";

      public void Set(string name, string value)
      {
         var field = Fields.Find(f => f.Name == name);
         if (field == null)
         {
            Fields.Add(field = new Field { Name = name });
         }
         field.Value = value ?? "";
      }

      private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ClientRecord));

      public ClientRecord Clone()
      {
         var writer = new StringWriter();
         Serializer.Serialize(writer, this);
         return (ClientRecord)Serializer.Deserialize(new StringReader(writer.ToString()));
      }

      /// <summary>Whether the other record holds the same (as the serializer writes both).</summary>
      public bool SameAs(ClientRecord other)
      {
         var mine = new StringWriter();
         var others = new StringWriter();
         Serializer.Serialize(mine, this);
         Serializer.Serialize(others, other);
         return mine.ToString() == others.ToString();
      }

      /// <summary>Makes this record hold what the other holds; with the record a step changed it to or from (undo and redo),
      /// only what differs between the two (a personal data field by its name), so what was changed elsewhere stays.</summary>
      public void CopyFrom(ClientRecord other, ClientRecord changed = null)
      {
         var copy = other.Clone();
         foreach (var field in typeof(ClientRecord).GetFields())
         {
            if (changed != null && field.Name == nameof(Fields))
            {
               foreach (string name in other.Fields.Concat(changed.Fields).Select(f => f.Name).Distinct().ToList()) if (other.Get(name) != changed.Get(name)) Set(name, other.Get(name));
               continue;
            }
            var probe = changed?.Clone();
            if (probe != null) field.SetValue(probe, field.GetValue(other));
            if (probe == null || !probe.SameAs(changed))
            {
               field.SetValue(this, field.GetValue(copy));
            }
         }
      }
   }
}
