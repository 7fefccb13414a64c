/*
 * Exposes a business-layer problem/solution tree to the GUI as ITreeNode objects and applies a
 * chosen solution to the affected hearing-aid slots and sides. Construction enters the BL
 * client-interactive mode and subscribes to slot events; disposal reverses both and releases the
 * BL nodes. The Problems getter builds the tree once on first read and selects the first deepest
 * problem. Selecting a problem clears the solution, and SolutionsChanged fires on every change of
 * either. Curve bounds, the applicable-side map, CanApply and Apply all read the selected
 * solution's BL leaf together with the slot data's affected slot names.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
    using System;
    using System.Collections.Generic;
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Gui.Common;
    using Evvonex.Localization;
    using Evvonex.Bl.Fittinghelper.Clientinteractive;
    using System.Collections.Specialized;
    using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
    using Convert = Evvonex.Gui.BLFacade.V01.Convert;

    internal class ClientInteractiveData : BaseData, IClientInteractiveDataInternal
    {
        /// <summary>
        /// Kept only between construction and disposal; it is set to null after
        /// ExitClientInteractive.
        /// </summary>
        private IClientInteractive BlClientInteractive { get; set; }

        internal ClientInteractiveData(SessionNode session)
            : base(session)
        {
            _slotsData = (SlotsData) session.Fitting.Slots.Data;

            BlClientInteractive = SessionData.BlClientInteractive;
            // Pairs with ExitClientInteractive in DoDisposeManagedResources, so each instance must
            // be disposed to leave the mode.
            BlClientInteractive.EnterClientInteractive();

            // Linking programs or switching the active slot can change the affected slot names, so
            // the whole tree is re-announced to listeners.
            _slotsData.ProgramsAreLinkedChanged += SlotsData_ProgramsAreLinkedChanged;
            _slotsData.ActiveSlotChanged += SlotsData_ActiveSlotChanged;
        }

        /// <summary>
        /// Unsubscribes first, so no slot event can refresh the tree while the BL mode is being
        /// exited and the nodes are disposed.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            _slotsData.ActiveSlotChanged -= SlotsData_ActiveSlotChanged;
            _slotsData.ProgramsAreLinkedChanged -= SlotsData_ProgramsAreLinkedChanged;

            BlClientInteractive.ExitClientInteractive();
            BlClientInteractive = null;

            // Disposes every wrapper and its BL node recursively, then nulls the list so a later
            // Problems read would rebuild it.
            TreeNode.Dispose(ref _problems);

            base.DoDisposeManagedResources();
        }

        #region IClientInteractiveData Member
        public bool IsAvailable { get { return true; } }

        /// <summary>
        /// Lazy: the first read builds the wrappers and then disposes only the BL root. Afterwards
        /// the field is reused until disposal.
        /// </summary>
        public IList<ITreeNode> Problems
        {
            get
            {
                if (_problems == null)
                {
                    using (ICITreeComposite root = BlClientInteractive.GetTreeRoot())
                    {
                        _problems = TreeNode.BuildTree(root, null, this);
                    }
                    // Follows the first child at each level down to a node with no sub-problems.
                    // For example, the tree Root to A to A1 (leaves only) selects A1.
                    if (_problems != null && _problems.Count > 0)
                    {
                        ITreeNode node = _problems[0];
                        while (node.Nodes != null && node.Nodes.Count > 0)
                        {
                            node = node.Nodes[0];
                        }
                        SelectedProblem = node;
                    }
                }
                return _problems;
            }
        }

        /// <summary>
        /// A solution node passed here is redirected to SelectedSolution and the problem stays
        /// unchanged. Setting the same problem again does nothing.
        /// </summary>
        public ITreeNode SelectedProblem
        {
            get { return _selectedProblem; }
            set
            {
                if (value != null && ((TreeNode)value).IsSolution)
                {
                    SelectedSolution = value;
                }
                else if (!ReferenceEquals(value, _selectedProblem))
                {
                    // Clearing the old node's Selected makes the TreeNode setter null
                    // _selectedProblem and sync its Other twin; the field is overwritten on the
                    // next line anyway.
                    if (_selectedProblem != null) _selectedProblem.Selected = false;
                    // The field is assigned before Selected = true. The TreeNode setter then sees
                    // itself as already selected and does not call back into this setter.
                    _selectedProblem = value as TreeNode;
                    if (_selectedProblem != null) _selectedProblem.Selected = true;
                    // A new problem has a different solution list, so any previous solution choice
                    // is dropped.
                    _selectedSolution = null;
                    // The sender is the problem, not the solution, in both setters.
                    if (SolutionsChanged != null) SolutionsChanged(_selectedProblem, EventArgs.Empty);
                }
            }
        }

        public ITreeNode SelectedSolution
        {
            get { return _selectedSolution; }
            set
            {
                if (!ReferenceEquals(value, _selectedSolution))
                {
                    _selectedSolution = value as TreeNode;
                    if (SolutionsChanged != null) SolutionsChanged(_selectedProblem, EventArgs.Empty);
                }
            }
        }

        public event EventHandler SolutionsChanged;

        /// <summary>
        /// The solution list of the selected problem. It is null when nothing is selected or the
        /// problem has no leaf children.
        /// </summary>
        public IList<ITreeNode> Solutions { get { return _selectedProblem == null ? null : _selectedProblem.Solutions; } }

        /// <summary>
        /// Maps each affected slot to the sides on which the selected solution applies. Slots
        /// applicable on no side are left out, and the map is empty when no solution is selected.
        /// </summary>
        public IDictionary<SlotId, Sides> ApplicableSidesPerSlotId
        {
            get
            {
                IDictionary<SlotId, Sides> result = new Dictionary<SlotId, Sides>();
                if (SelectedSolution != null)
                {
                    // Only Left and Right are pre-filled, and the lookups below assume
                    // AvailableSides holds just these.
                    IDictionary<Side, IList<SlotId>> solutionApplicableSlotIds = new Dictionary<Side, IList<SlotId>>
							{
							    { Side.Left, new List<SlotId>() },
							    { Side.Right, new List<SlotId>() }
							};
                    foreach (Side side in SessionData.AvailableSides)
                    {
                        StringCollection slotNames = BlSolutionNode.GetApplicableSlotIds(side);
                        foreach (string slotName in slotNames)
                        {
                            solutionApplicableSlotIds[side].Add(_slotsData.GetSlotId(slotName));
                        }
                    }

                    // For example, an affected slot named P1 that is listed for both sides gets
                    // Left combined with Right; if it is listed only for Left, it gets Left.
                    foreach (string slotName in AffectedSlotNames)
                    {
                        SlotId slotId = _slotsData.GetSlotId(slotName);
                        foreach (Side side in SessionData.AvailableSides)
                        {
                            if (solutionApplicableSlotIds[side].Contains(slotId))
                            {
                                // The entry starts at the default Sides so the OR below can
                                // accumulate each matching side.
                                if (!result.ContainsKey(slotId)) result.Add(slotId, default(Sides));
                                result[slotId] = result[slotId] | side;
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Reads the gain and MPO selection matrices of the solution for the audible slot of the
        /// given side and merges their bounds. Returns null when the BL provides neither.
        /// </summary>
        public SelectionBounds GetCurveSelectionBounds(Side side)
        {
            IBooleanMatrix blGainSelection = null;
            IBooleanMatrix blMpoSelection;

            try
            {
                // Requires a selected solution, because BlSolutionNode is null otherwise.
                string slotName = _slotsData.GetAudibleSlotName(side);
                blGainSelection = BlSolutionNode.GetGainSelection(side, slotName);
                blMpoSelection = BlSolutionNode.GetMpoSelection(side, slotName);
            }
            catch (Exception exception)
            {
                // Only the gain matrix can exist here. The MPO matrix is assigned last, so a
                // failure before that leaves nothing else to release.
                BaseData.DisposeSafely(ref blGainSelection);
                // The BL exception is logged and rethrown wrapped in ApplicationException with the
                // logged message.
                string message = Log.Error(exception, "ClientInteractiveData.GetCurveSelectionBounds({0}): Exception thrown by BL!", side);
                throw new ApplicationException(message, exception);
            }

            if (blGainSelection == null && blMpoSelection == null) return null;

            try
            {
                SelectionBounds result;
                if (blGainSelection != null)
                {
                    Matrix<Boolean> gainSelection = Convert.BooleanMatrix(blGainSelection);
                    result = Convert.SelectionBounds(TuningTypeHelper.Get(TuningType.Frequencyresponse), Convert.GridType.Gains, gainSelection);
                    if (blMpoSelection != null)
                    {
                        Matrix<Boolean> mpoSelection = Convert.BooleanMatrix(blMpoSelection);
                        // The MPO bounds are merged into the gain bounds with the SelectionBounds
                        // OR operator. Both use the frequency-response tuning type.
                        result |= Convert.SelectionBounds(TuningTypeHelper.Get(TuningType.Frequencyresponse), Convert.GridType.Mpos, mpoSelection);
                    }
                }
                else
                {
                    Matrix<Boolean> mpoSelection = Convert.BooleanMatrix(blMpoSelection);
                    result = Convert.SelectionBounds(TuningTypeHelper.Get(TuningType.Frequencyresponse), Convert.GridType.Mpos, mpoSelection);
                }
                return result;
            }
            finally
            {
                BaseData.DisposeSafely(ref blGainSelection);
                BaseData.DisposeSafely(ref blMpoSelection);
            }
        }

        /// <summary>
        /// False when no solution is selected. Otherwise the BL decides from the two side flags and
        /// the current affected slot names.
        /// </summary>
        public bool CanApply(Sides sides)
        {
            return SelectedSolution != null && BlSolutionNode.CanApply(sides.HasLeft, sides.HasRight, AffectedSlotNames);
        }

        /// <summary>
        /// With no selected solution the call does nothing; it does not throw.
        /// </summary>
        public void Apply(Sides sides)
        {
            if (SelectedSolution != null)
            {
                BlSolutionNode.Apply(sides.HasLeft, sides.HasRight, AffectedSlotNames);
            }
        }

        public event EventHandler ApplicableChanged;

        /// <summary>
        /// Does nothing until Problems has been read. Otherwise it raises Changed on every problem
        /// and solution node, depth-first, so views re-read Enabled and Visible.
        /// </summary>
        public void RefreshTree()
        {
            if (_problems == null) return;
            foreach (TreeNode child in _problems)
            {
                RefreshTree(child);
            }
        }
        #endregion IClientInteractiveData Member

        #region IClientInteractiveDataInternal Member
        /// <summary>
        /// Read live from the slot data each time, so results follow the current active slot and
        /// linking.
        /// </summary>
        private StringCollection AffectedSlotNames { get { return _slotsData.AffectedSlotNames; } }
        #endregion IClientInteractiveDataInternal Member

        #region private
        private readonly SlotsData _slotsData;
        /// <summary>
        /// Top-level problem wrappers, null until Problems is first read and again after disposal.
        /// </summary>
        private IList<ITreeNode> _problems;
        private TreeNode _selectedProblem;
        private TreeNode _selectedSolution;

        /// <summary>
        /// The BL leaf behind the selected solution, or null. Solution nodes are built only from
        /// ICITreeLeaf elements, which makes the cast hold.
        /// </summary>
        private ICITreeLeaf BlSolutionNode
        {
            get
            {
                return _selectedSolution == null ? null : (ICITreeLeaf)_selectedSolution.BlNode;
            }
        }

        private void SlotsData_ProgramsAreLinkedChanged(object sender, EventArgs e)
        {
            RefreshTree();
        }

        private void SlotsData_ActiveSlotChanged(object sender, EventArgs e)
        {
            RefreshTree();
        }

        /// <summary>
        /// Parent before children, then its solutions. Nodes and Solutions may each be null.
        /// </summary>
        private void RefreshTree(ITreeNode node)
        {
            TreeNode clientInteractiveNode = (TreeNode)node;
            clientInteractiveNode.RaiseTreeNodeChanged();
            if (clientInteractiveNode.Nodes != null)
            {
                foreach (ITreeNode child in clientInteractiveNode.Nodes)
                {
                    RefreshTree(child);
                }
            }
            if (clientInteractiveNode.Solutions != null)
            {
                foreach (ITreeNode solution in clientInteractiveNode.Solutions)
                {
                    RefreshTree(solution);
                }
            }
        }
        #endregion private

        #region TreeNode
        class TreeNode : ITreeNodeWithToken
        {
            /// <summary>
            /// Wraps the children of a BL composite. Composites become problem nodes in the
            /// returned list, and leaves are attached to parent._solutions instead. Each recursive
            /// call stores its composites as the new node's _children.
            /// </summary>
            internal static IList<ITreeNode> BuildTree(ICITreeComposite root, TreeNode parent, ClientInteractiveData clientInteractiveData)
            {
                IList<ITreeNode> tree = new List<ITreeNode>();
                for (int c = root.GetChildrenCount(), i = 0; i < c; ++i)
                {
                    ICITreeElementBase cur = root.GetChild(i);
                    // The displayed text and Id come from the translation token for the BL title
                    // id.
                    Token token = TranslationHelper.GetToken(cur.GetTitleId());
                    TreeNode node = new TreeNode(cur, parent, token, clientInteractiveData);
                    if (cur is ICITreeComposite)
                    {
                        BuildTree((ICITreeComposite)cur, node, clientInteractiveData);
                        // The node is added after its subtree is built, so its Nodes and Solutions
                        // are complete once it appears in the list.
                        tree.Add(node);
                    }
                    else if (cur is ICITreeLeaf)
                    {
                        node.IsSolution = true;
                        if (parent._solutions == null) parent._solutions = new List<ITreeNode>();
                        parent._solutions.Add(node);
                    }
                }
                // A level holding only leaves yields null rather than an empty list, so Nodes is
                // null for such a problem.
                if (tree.Count > 0)
                {
                    if (parent != null) parent._children = tree;
                    return tree;
                }
                return null;
            }
            /// <summary>
            /// Nulls the caller's reference after disposing, so repeated calls are harmless.
            /// </summary>
            internal static void Dispose(ref IList<ITreeNode> tree)
            {
                if (tree != null)
                {
                    foreach (TreeNode node in tree) node.Dispose();
                    tree = null;
                }
            }

            /// <summary>
            /// Subscribes to the BL element's change event, which must be undone in Dispose before
            /// the BL node is disposed.
            /// </summary>
            private TreeNode(ICITreeElementBase blDisposableTreeNode, TreeNode parent, Token token, ClientInteractiveData clientInteractiveData)
            {
                _blTreeNode = blDisposableTreeNode;
                _parent = parent;
                _clientInteractiveData = clientInteractiveData;

                Token = token;

                if (_blTreeNode is ICITreeComposite)
                {
                    ((ICITreeComposite)_blTreeNode).ElementChanged += blTreeNode_ElementChanged;
                }
                else if (_blTreeNode is ICITreeLeaf)
                {
                    ((ICITreeLeaf)_blTreeNode).ElementChanged += blTreeNode_ElementChanged;
                }
            }

            /// <summary>
            /// Children and solutions are disposed before this node's own BL element is
            /// unsubscribed and disposed.
            /// </summary>
            private void Dispose()
            {
                Dispose(ref _children);
                Dispose(ref _solutions);

                if (_blTreeNode is ICITreeComposite)
                {
                    ((ICITreeComposite)_blTreeNode).ElementChanged -= blTreeNode_ElementChanged;
                }
                else if (_blTreeNode is ICITreeLeaf)
                {
                    ((ICITreeLeaf)_blTreeNode).ElementChanged -= blTreeNode_ElementChanged;
                }
                _blTreeNode.Dispose();
            }

            private readonly ICITreeElementBase _blTreeNode;
            private readonly TreeNode _parent;
            private readonly ClientInteractiveData _clientInteractiveData;
            private IList<ITreeNode> _children;
            private IList<ITreeNode> _solutions;

            #region TreeNode Member
            public string Id { get { return Token.Id; } }
            /// <summary>
            /// A paired node whose selection is mirrored by the Selected setter. Nothing in this
            /// class assigns it.
            /// </summary>
            public ITreeNode Other { get; set; }
            public string Text { get { return Token.Text; } }
            /// <summary>
            /// True only for the owner's current SelectedProblem, so a solution node reports false
            /// here.
            /// </summary>
            public bool Selected
            {
                get { return object.ReferenceEquals(this, _clientInteractiveData.SelectedProblem); }
                set
                {
                    // Selecting goes through the owner's setter, which also clears the solution
                    // and raises SolutionsChanged.
                    if (value && !object.ReferenceEquals(this, _clientInteractiveData.SelectedProblem))
                    {
                        _clientInteractiveData.SelectedProblem = this;
                    }
                    else if (!value && object.ReferenceEquals(this, _clientInteractiveData.SelectedProblem))
                    {
                        // Deselecting writes the field directly, so neither the solution is
                        // cleared nor SolutionsChanged raised.
                        _clientInteractiveData._selectedProblem = null;
                    }
                    // The inequality check stops the recursion between the two paired nodes.
                    if (Other != null && Other.Selected != value) Other.Selected = value;
                }
            }
            /// <summary>
            /// Evaluated by the BL against the current affected slot names on each read, so it can
            /// change without any tree rebuild.
            /// </summary>
            public bool Enabled
            {
                get { return _blTreeNode.IsEnabled(_clientInteractiveData.AffectedSlotNames); }
                set { throw new NotImplementedException("ClientInteractiveData.TreeNode.Enabled cannot be set!"); }
            }
            public bool Visible
            {
                get { return _blTreeNode.IsVisible(_clientInteractiveData.AffectedSlotNames); }
                set { throw new NotImplementedException("ClientInteractiveData.TreeNode.Visible cannot be set!"); }
            }
            public IList<ITreeNode> Nodes { get { return _children; } }

            public event EventHandler Changed;

            /// <summary>
            /// Set only by BuildTree for nodes made from BL leaves.
            /// </summary>
            public bool IsSolution { get; private set; }

            public Token Token { get; private set;}

            public IList<ITreeNode> Solutions { get { return _solutions; } }

            public ICITreeElementBase BlNode { get { return _blTreeNode; } }

            public void RaiseTreeNodeChanged()
            {
                if (Changed != null) Changed(this, EventArgs.Empty);
            }
            #endregion TreeNode Member

            #region Object override
            public override string ToString()
            {
                return string.Format("{{BLFacade.TreeNode {0}}}", Id);
            }
            #endregion Object override
            #region private
            /// <summary>
            /// A change in any BL element is reported as a change of the whole owner object, not of
            /// this node.
            /// </summary>
            private void blTreeNode_ElementChanged(object sender, EventArgs e)
            {
                _clientInteractiveData.RaiseChanged();
            }
            #endregion private
        }
        #endregion TreeNode
    }
}
