using System.Collections.Generic;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>A node of the client-interactive problem / solution tree.</summary>
   public interface ITreeNode
   {
      string Id { get; }
      string Text { get; }
      bool Selected { get; set; }
      IList<ITreeNode> Nodes { get; }
      IList<ITreeNode> Solutions { get; }
   }
}
