/*
 * Lets the user pick a problem and one of its solutions from the client-interactive data, then
 * apply that solution to the available sides. Both lists are mirrored in _problems and _solutions,
 * whose order matches the view's items, so a selected index maps straight back to a tree node.
 * Choices flow from the selections into Data. When Data raises SolutionsChanged, the solution list
 * is rebuilt and the curve areas are reported, and ApplicableChanged keeps the apply button in
 * step. OnActivate hooks the handlers only after the first fill, and OnDeactivate unhooks them in
 * reverse order.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Client-interactive tuning: the client's complaint is chosen from the problems
    /// ("sel1Problems"), one of its solutions ("sel1Solutions") is chosen and applied to the
    /// instruments ("btnApply"). The curve area a solution changes is reported through
    /// CurveSelectionChanged, so the graphs can show it.
    /// </summary>
    public class ClientInteractivePagePresenter : BasePagePresenter
    {
        public ISelectOne sel1Problems;
        public ISelectOne sel1Solutions;
        public ITrigger btnApply;

        /// <summary>
        /// Parallel to sel1Problems.Items: entry i is the node shown as item i, and _solutions does
        /// the same for sel1Solutions.
        /// </summary>
        private readonly List<ITreeNode> _problems = new List<ITreeNode>();
        private readonly List<ITreeNode> _solutions = new List<ITreeNode>();

        /// <summary>
        /// Raised for each side when the chosen solution changes; null bounds clear the area.
        /// </summary>
        public event EventHandler<CurveSelectionChangedEventArgs> CurveSelectionChanged;

        private IClientInteractiveData Data
        {
            // Read through the session on every access rather than stored, so each use sees the
            // data the session holds at that moment.
            get { return Session.Fitting.ClientInteractive.Data; }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Filled before the handlers below are attached, so the SelectedIndex set while
            // filling does not write back into Data.
            FillProblems();
            FillSolutions();

            sel1Problems.SelectionChanged += Sel1Problems_SelectionChanged;
            sel1Solutions.SelectionChanged += Sel1Solutions_SelectionChanged;
            btnApply.Click += BtnApply_Click;
            Data.SolutionsChanged += Data_SolutionsChanged;
            Data.ApplicableChanged += Data_ApplicableChanged;
        }

        protected override void OnDeactivate()
        {
            Data.ApplicableChanged -= Data_ApplicableChanged;
            Data.SolutionsChanged -= Data_SolutionsChanged;
            btnApply.Click -= BtnApply_Click;
            sel1Solutions.SelectionChanged -= Sel1Solutions_SelectionChanged;
            sel1Problems.SelectionChanged -= Sel1Problems_SelectionChanged;

            base.OnDeactivate();
        }

        /// <summary>
        /// Lists the problems that have no sub-problems, depth first, as the tree holds them.
        /// </summary>
        private void FillProblems()
        {
            _problems.Clear();
            sel1Problems.Items.Clear();
            AddLeafProblems(Data.Problems);
            foreach (var problem in _problems)
            {
                sel1Problems.Items.AddToken(new Token("{0}", problem.Text));
            }
            // IndexOf gives -1 when no problem is selected or when the selected one is not among
            // the listed leaves.
            sel1Problems.SelectedIndex = _problems.IndexOf(Data.SelectedProblem);
        }

        private void AddLeafProblems(IList<ITreeNode> nodes)
        {
            if (nodes == null)
            {
                return;
            }
            foreach (var node in nodes)
            {
                // A node whose Nodes is null or empty counts as a leaf. For A{A1, A2} followed by
                // B, the list becomes A1, A2, B.
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    AddLeafProblems(node.Nodes);
                }
                else
                {
                    _problems.Add(node);
                }
            }
        }

        private void FillSolutions()
        {
            _solutions.Clear();
            sel1Solutions.Items.Clear();
            if (Data.Solutions != null)
            {
                foreach (var solution in Data.Solutions)
                {
                    _solutions.Add(solution);
                    sel1Solutions.Items.AddToken(new Token("{0}", solution.Text));
                }
            }
            // As with problems, the index is -1 when Data.SelectedSolution is null or not among
            // the solutions. With null Solutions both lists stay empty.
            sel1Solutions.SelectedIndex = _solutions.IndexOf(Data.SelectedSolution);
            UpdateApplyButton();
        }

        private void UpdateApplyButton()
        {
            btnApply.Enabled = Data.CanApply(Session.AvailableSides);
        }

        private void RaiseCurveSelectionChanged()
        {
            // Without subscribers, no bounds are computed.
            if (CurveSelectionChanged == null)
            {
                return;
            }
            foreach (Side side in Session.AvailableSides)
            {
                // With no solution chosen, every side gets null bounds, which clears its area.
                SelectionBounds bounds = Data.SelectedSolution != null ? Data.GetCurveSelectionBounds(side) : null;
                CurveSelectionChanged(this, new CurveSelectionChangedEventArgs(bounds, (Sides)side));
            }
        }

        private void Sel1Problems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = sel1Problems.SelectedIndex;
            // Out-of-range indexes, such as -1 when the list has no selection, are ignored, and
            // Data keeps its problem.
            if (index >= 0 && index < _problems.Count)
            {
                // Choosing another problem clears the solution; the data raises SolutionsChanged.
                Data.SelectedProblem = _problems[index];
            }
        }

        private void Sel1Solutions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = sel1Solutions.SelectedIndex;
            if (index >= 0 && index < _solutions.Count)
            {
                Data.SelectedSolution = _solutions[index];
            }
        }

        private void Data_SolutionsChanged(object sender, EventArgs e)
        {
            // Unhooked while refilling, so the SelectedIndex set by FillSolutions is not sent back
            // to Data.SelectedSolution. The finally block re-hooks it even if filling throws.
            sel1Solutions.SelectionChanged -= Sel1Solutions_SelectionChanged;
            try
            {
                FillSolutions();
            }
            finally
            {
                sel1Solutions.SelectionChanged += Sel1Solutions_SelectionChanged;
            }
            // Raised after the refill, so listeners receive the bounds of the solution that is
            // selected now.
            RaiseCurveSelectionChanged();
        }

        private void Data_ApplicableChanged(object sender, EventArgs e)
        {
            UpdateApplyButton();
        }

        private void BtnApply_Click(object sender, EventArgs e)
        {
            var solution = Data.SelectedSolution;
            if (solution == null)
            {
                return;
            }
            // The scope is named by the solution's text and wraps the apply on all available sides
            // as one undoable action.
            using (Context.ActionManager.GetUndoableActionScope(new Token("{0}", solution.Text)))
            {
                Context.ShowWaitCursor(true);
                Data.Apply(Session.AvailableSides);
            }
            // The tree and the button are refreshed only after the undoable scope has been
            // disposed.
            Data.RefreshTree();
            UpdateApplyButton();
        }
    }
}
