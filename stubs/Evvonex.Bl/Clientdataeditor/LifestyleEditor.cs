// Stand-in for the business layer's lifestyle editor (Evvonex.Bl.Clientdataeditor): the client's
// listening situations, found from categories of criteria (read from Lifestyle.xml beside the
// program) and kept in priority order with a note each.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvonex.Bl.Office;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class LifestyleEditor : ILifestyleEditor
   {
      private static XElement _definitions;
      private readonly ClientDataEditor _editor;
      private bool _changed;

      internal LifestyleEditor(ClientDataEditor editor)
      {
         _editor = editor;
      }

      /// <summary>The lifestyle definitions, or null when the program ships none.</summary>
      internal static XElement Definitions
      {
         get
         {
            if (_definitions == null)
            {
               string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lifestyle.xml");
               if (File.Exists(path))
               {
                  _definitions = XElement.Load(path);
               }
            }
            return _definitions;
         }
      }

      private ClientRecord Client => _editor.Client;

      private static StringCollection Ids(System.Collections.Generic.IEnumerable<XElement> elements)
      {
         var ids = new StringCollection();
         ids.AddRange(elements.Select(e => (string)e.Attribute("id")).ToArray());
         return ids;
      }

      public StringCollection GetCategoryIdList() => Ids(Definitions.Elements("Category"));

      private XElement SelectedCategoryElement => Definitions.Elements("Category").FirstOrDefault(c => (string)c.Attribute("id") == Client.LifestyleCategory);

      public ICategory GetSelectedCategory() => SelectedCategoryElement == null ? null : new Category(this, SelectedCategoryElement);

      public bool SetSelectedCategory(string id)
      {
         if (!GetCategoryIdList().Contains(id))
         {
            return false;
         }
         Client.LifestyleCategory = id;
         return true;
      }

      internal string GetChoice(string id) => Client.LifestyleChoices.FirstOrDefault(c => c.Id == id)?.Value;

      internal void SetChoice(string id, string value)
      {
         Client.LifestyleChoices.RemoveAll(c => c.Id == id);
         Client.LifestyleChoices.Add(new ClientRecord.Choice { Id = id, Value = value });
      }

      /// <summary>The listening situation of the first chosen criterion value of the selected category's subcategory that names one.</summary>
      public string GetResultingListeningSituationId()
      {
         var subCategory = (GetSelectedCategory()?.GetSelectedSubCategory() as SubCategory)?.Element;
         foreach (var value in subCategory?.Descendants("Value") ?? Enumerable.Empty<XElement>())
         {
            var criterion = value.Parent;
            string criterionId = (string)criterion.Parent.Attribute("id") + "__" + (string)criterion.Attribute("index");
            if (GetChoice(criterionId) == (string)value.Attribute("id") && value.Attribute("situation") != null)
            {
               return (string)value.Attribute("situation");
            }
         }
         return "";
      }

      public int GetMaxNoteLength() => (int)Definitions.Attribute("maxNoteLength");

      public int GetPriorityCount() => (int)Definitions.Attribute("priorityCount");

      public StringCollection GetListeningSituationIdList() => Ids(Client.ListeningSituations.Select(s => new XElement("s", new XAttribute("id", s.Name))));

      public bool CanAddResultingListeningSituation()
      {
         string id = GetResultingListeningSituationId();
         return id != "" && Client.ListeningSituations.Count < GetPriorityCount() && Client.ListeningSituations.All(s => s.Name != id);
      }

      public bool AddResultingListeningSituation(string note)
      {
         if (!CanAddResultingListeningSituation())
         {
            return false;
         }
         Client.ListeningSituations.Add(new ClientRecord.Field { Name = GetResultingListeningSituationId(), Value = note ?? "" });
         _changed = true;
         return true;
      }

      public string GetListeningSituationNote(string id) => Client.ListeningSituations.FirstOrDefault(s => s.Name == id)?.Value;

      public bool SetListeningSituationNote(string id, string note)
      {
         var situation = Client.ListeningSituations.FirstOrDefault(s => s.Name == id);
         if (situation == null || (note ?? "").Length > GetMaxNoteLength())
         {
            return false;
         }
         situation.Value = note ?? "";
         return true;
      }

      public bool DeleteListeningSituation(int index)
      {
         if (index < 0 || index >= Client.ListeningSituations.Count)
         {
            return false;
         }
         Client.ListeningSituations.RemoveAt(index);
         _changed = true;
         return true;
      }

      public bool MovePriority(int sourceIndex, int destinationIndex)
      {
         var list = Client.ListeningSituations;
         if (sourceIndex < 0 || sourceIndex >= list.Count || destinationIndex < 0 || destinationIndex >= list.Count)
         {
            return false;
         }
         var situation = list[sourceIndex];
         list.RemoveAt(sourceIndex);
         list.Insert(destinationIndex, situation);
         _changed = true;
         return true;
      }

      /// <summary>Changed priorities reassign the programs of a calculated fitting.</summary>
      public ELifestyleEditingConsequence GetConsequence() =>
         _changed && _editor.Session.GetState() == Sessionmanager.ESessionState.ESessionState_SessionLoaded ? ELifestyleEditingConsequence.a_PROGRAM : ELifestyleEditingConsequence.a_NONE;

      public bool ApplyResolution(ELifestyleEditingResolution resolution)
      {
         _changed = false;
         return true;
      }

      public bool ApplyResolution(LifestyleEditingResolution resolution) => ApplyResolution(resolution == LifestyleEditingResolution.SAVE ? ELifestyleEditingResolution.a_SAVE : ELifestyleEditingResolution.a_DISCARD);

      public void Dispose()
      {
      }

      private class Category : ICategory
      {
         private readonly LifestyleEditor _owner;
         private readonly XElement _element;

         public Category(LifestyleEditor owner, XElement element)
         {
            _owner = owner;
            _element = element;
         }

         private string ChoiceId => (string)_element.Attribute("id") + "__subcategory";

         public StringCollection GetSubCategoryIdList() => Ids(_element.Elements("SubCategory"));

         public ISubCategory GetSelectedSubCategory()
         {
            var sub = _element.Elements("SubCategory").FirstOrDefault(s => (string)s.Attribute("id") == _owner.GetChoice(ChoiceId));
            return sub == null ? null : new SubCategory(_owner, sub);
         }

         public bool SetSelectedSubCategory(string id)
         {
            if (!GetSubCategoryIdList().Contains(id))
            {
               return false;
            }
            _owner.SetChoice(ChoiceId, id);
            return true;
         }

         public void Dispose()
         {
         }
      }

      private class SubCategory : ISubCategory
      {
         private readonly LifestyleEditor _owner;
         private readonly XElement _element;

         public SubCategory(LifestyleEditor owner, XElement element)
         {
            _owner = owner;
            _element = element;
         }

         internal XElement Element => _element;
         public string GetId() => (string)_element.Attribute("id");
         public int GetCriterionCount() => _element.Elements("Criterion").Count();
         public ICriterion GetCriterion(int index) => new Criterion(_owner, _element.Elements("Criterion").ElementAt(index));

         public void Dispose()
         {
         }
      }

      private class Criterion : ICriterion
      {
         private readonly LifestyleEditor _owner;
         private readonly XElement _element;

         public Criterion(LifestyleEditor owner, XElement element)
         {
            _owner = owner;
            _element = element;
         }

         private string ChoiceId => (string)_element.Parent.Attribute("id") + "__" + GetIndex();

         public int GetIndex() => (int)_element.Attribute("index");
         public StringCollection GetCriterionValueList() => Ids(_element.Elements("Value"));
         public string GetSelectedCriterionValue() => _owner.GetChoice(ChoiceId);
         public bool IsSelectable(string value) => GetCriterionValueList().Contains(value);

         public bool SetSelectedCriterionValue(string value)
         {
            if (!IsSelectable(value))
            {
               return false;
            }
            _owner.SetChoice(ChoiceId, value);
            return true;
         }

         public void Dispose()
         {
         }
      }
   }
}
