/*
 * Extends ITreeNode with a string id, a display Token, the Selected, Enabled and Visible flags,
 * child nodes and solutions, a settable link to another node, and a Changed event paired with
 * RaiseTreeNodeChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of TreeNode, as the presenters read it.</summary>
   public interface ITreeNodeWithToken : ITreeNode
   {
      string Id { get; }
      ITreeNode Other { get; set; }
      bool Selected { get; set; }
      bool Enabled { get; set; }
      bool Visible { get; set; }
      IList<ITreeNode> Nodes { get; }
      event EventHandler Changed;
      bool IsSolution { get; }
      Token Token { get; }
      IList<ITreeNode> Solutions { get; }
      void RaiseTreeNodeChanged();
      /// <summary>
      /// ToString is redeclared so that it appears in the interface's own contract; every object
      /// already has it.
      /// </summary>
      string ToString();
   }
}
