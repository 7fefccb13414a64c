/*
 * Pointer-level helpers for the ConnectionType, DataSource, EffectStatus and EnvironmentType id
 * wrappers and for their map and vector storage. Each wrapper is a single int, and InvalidId marks
 * the unset state; validity, equality, ordering and hashing all work on that raw int. A map holds
 * a pointer to its data block, which keeps an end sentinel at offset 8, the root at offset 12 and
 * a first node at offset 20. Nodes keep a left child at 4, a right child at 8, the int key at 12
 * and an Item pointer at 16. Lookups run FindNode, then NodeLowerBound, then read the value slot,
 * while copy and teardown recurse over the same child links. Vector helpers step over 4-byte
 * elements and read the element count as an int at offset 4 of the array header.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Exact-key lookup that returns the node whose int key equals *akey, or null when the map is
    /// empty or no key matches.
    /// </summary>
    internal static unsafe ConnectionTypeMapNode* ConnectionTypeMapFindNode(ConnectionTypeMapData* a, alohacom.ConnectionType.Id* akey)
    {
        // Offset 12 of the data block is the root; a null root means the map is empty and no
        // search runs.
        ConnectionTypeMapNode* root = *(ConnectionTypeMapNode**)((byte*)a + 12);
        if (root != null)
        {
            // The lower bound is the node with the smallest key that is not less than *akey, or
            // null if every key is smaller.
            ConnectionTypeMapNode* lowerBound = ConnectionTypeNodeLowerBound(root, akey);
            // The lower bound already ensures node key >= search key, so !(search < node key)
            // proves they are equal. With keys 10, 20, 30 and a search for 25, the bound is 30; 25
            // < 30, so null is returned.
            if (lowerBound != null && !(*(int*)akey < *(int*)((byte*)lowerBound + 12)))
            {
                return lowerBound;
            }
        }
        return null;
    }

    /// <summary>
    /// Recursively clones the subtree under a into map data d, keeping its shape and node colours.
    /// The new root is created with a null parent, so the caller must link it into place.
    /// </summary>
    internal static unsafe ConnectionTypeMapNode* ConnectionTypeNodeCopy(ConnectionTypeMapNode* a, ConnectionTypeMapData* d)
    {
        // Passes the addresses of a's key slot (offset 12) and value slot (offset 16), with a null
        // parent, to the node factory for d.
        ConnectionTypeMapNode* copy = ConnectionTypeMapDataCreateNode(d, (alohacom.ConnectionType.Id*)((byte*)a + 12), (alohacom.ConnectionType.Item**)((byte*)a + 16), null, false);
        // The colour is taken from the source node, so the cloned tree keeps the same colouring
        // and needs no rebalancing.
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)a));

        ConnectionTypeMapNode* left = *(ConnectionTypeMapNode**)((byte*)a + 4);
        if (left != null)
        {
            // Recursion depth equals the height of the subtree being copied.
            ConnectionTypeMapNode* leftCopy = ConnectionTypeNodeCopy(left, d);
            *(ConnectionTypeMapNode**)((byte*)copy + 4) = leftCopy;
            // The parent link is set only after the child copy returns, because each copy is
            // created with a null parent.
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(ConnectionTypeMapNode**)((byte*)copy + 4) = null;
        }

        ConnectionTypeMapNode* right = *(ConnectionTypeMapNode**)((byte*)a + 8);
        if (right != null)
        {
            ConnectionTypeMapNode* rightCopy = ConnectionTypeNodeCopy(right, d);
            *(ConnectionTypeMapNode**)((byte*)copy + 8) = rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(ConnectionTypeMapNode**)((byte*)copy + 8) = null;
        }

        return copy;
    }

    /// <summary>
    /// The body is empty, so calling this over any range changes nothing.
    /// </summary>
    internal static unsafe void ConnectionTypeRangeNoOp(ConnectionTypeVector* a, alohacom.ConnectionType* from, alohacom.ConnectionType* to)
    {
    }

    internal static unsafe ConnectionTypeVectorData* AllocateConnectionTypeArray(uint capacity, QArrayDataAllocationOptions options)
    {
        // Passes 4 and 4 along with the requested capacity; the 4 matches the 4-byte stride that
        // DestructConnectionTypeRange steps by.
        return (ConnectionTypeVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionTypeIdLess(alohacom.ConnectionType.Id* key1, alohacom.ConnectionType.Id* key2)
    {
        // Keys order by signed int value, so negative ids sort before zero.
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Descends from a and returns the node with the smallest key &gt;= *key. Example: root 20 with
    /// children 10 and 30, searching 15: 20 &gt;= 15 records 20 and goes left; 10 &lt; 15 goes
    /// right to null; the result is 20.
    /// </summary>
    internal static unsafe ConnectionTypeMapNode* ConnectionTypeNodeLowerBound(ConnectionTypeMapNode* a, alohacom.ConnectionType.Id* key)
    {
        ConnectionTypeMapNode* node = a;
        ConnectionTypeMapNode* lastNode = null;
        if (a != null)
        {
            int keyValue = *(int*)key;
            do
            {
                // This node's key is >= the search key, so it becomes the candidate. A smaller
                // qualifying key can only lie in the left subtree.
                if (!(*(int*)((byte*)node + 12) < keyValue))
                {
                    lastNode = node;
                    node = *(ConnectionTypeMapNode**)((byte*)node + 4);
                }
                else
                {
                    // This node's key is smaller, and so is every key to its left, so only the
                    // right subtree can hold the bound.
                    node = *(ConnectionTypeMapNode**)((byte*)node + 8);
                }
            }
            while (node != null);
        }
        // Stays null when the tree is empty or every key is smaller than the search key.
        return lastNode;
    }

    /// <summary>
    /// Walks [from, to) in 4-byte steps and overwrites each element's int with InvalidId; when from
    /// == to it does nothing. to must be reachable from from in 4-byte steps, or the while test
    /// never ends the loop.
    /// </summary>
    internal static unsafe void DestructConnectionTypeRange(ConnectionTypeVector* a, alohacom.ConnectionType* from, alohacom.ConnectionType* to)
    {
        if (from != to)
        {
            do
            {
                void* memory = from;
                // from advances before the try, so the continue below still makes progress.
                from = (alohacom.ConnectionType*)((byte*)from + 4);
                alohacom.ConnectionType* item = (alohacom.ConnectionType*)memory;
                bool constructed = false;
                try
                {
                    if (memory == null)
                    {
                        constructed = true;
                        // continue in a do-while jumps to the while test, skipping a null slot
                        // without writing to it.
                        continue;
                    }
                    *(int*)memory = InvalidId;
                    constructed = true;
                }
                finally
                {
                    // constructed stays false only if the InvalidId write throws before the flag
                    // is set, and only then does delete run.
                    if (!constructed)
                    {
                        delete((void*)item, memory);
                    }
                }
            }
            while (from != to);
        }
    }

    /// <summary>
    /// Runs the registry destructor every time. Bit 0 of flags decides whether the registry's
    /// storage is also released. a is returned in both cases, so after a freeing call the returned
    /// pointer must not be dereferenced.
    /// </summary>
    internal static unsafe void* DeleteDataSourceRegistry(alohacom.DataSource.Registry* a, uint flags)
    {
        DataSourceRegistryDestruct(a);
        if ((flags & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Stores id as the wrapper's only int with no check, so passing InvalidId builds an invalid
    /// value.
    /// </summary>
    internal static unsafe alohacom.DataSource* InitDataSource(alohacom.DataSource* a, alohacom.DataSource.Id id)
    {
        *(int*)a = (int)id;
        return a;
    }

    /// <summary>
    /// The default constructor stores the sentinel value that IsDataSourceValid treats as "no identifier".
    /// </summary>
    internal static unsafe alohacom.DataSource* InitDataSource(alohacom.DataSource* a)
    {
        *(int*)a = InvalidId;
        return a;
    }

    /// <summary>
    /// Copies the int from assign into a, then returns assign, not a.
    /// </summary>
    internal static unsafe alohacom.DataSource.Id* AssignDataSource(alohacom.DataSource* a, alohacom.DataSource.Id* assign)
    {
        *(int*)a = *(int*)assign;
        return assign;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDataSourceValid(alohacom.DataSource* a)
    {
        // Any int other than InvalidId counts as valid, negative values included.
        return *(int*)a != InvalidId;
    }

    internal static unsafe void SetDataSource(alohacom.DataSource* a, alohacom.DataSource.Id id)
    {
        *(int*)a = (int)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceEquals(alohacom.DataSource* a, alohacom.DataSource* compare)
    {
        // The raw ints are compared, so two invalid values compare equal.
        return *(int*)a == *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceEquals(alohacom.DataSource* a, alohacom.DataSource.Id* id)
    {
        return *(int*)a == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceNotEquals(alohacom.DataSource* a, alohacom.DataSource* compare)
    {
        return *(int*)a != *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceNotEquals(alohacom.DataSource* a, alohacom.DataSource.Id* id)
    {
        return *(int*)a != *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceLess(alohacom.DataSource* a, alohacom.DataSource* compare)
    {
        return *(int*)a < *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceLessOrEqual(alohacom.DataSource* a, alohacom.DataSource* compare)
    {
        // Written as not-greater, which for ints gives the same result as <=.
        return !(*(int*)a > *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceGreater(alohacom.DataSource* a, alohacom.DataSource* compare)
    {
        return *(int*)a > *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceGreaterOrEqual(alohacom.DataSource* a, alohacom.DataSource* compare)
    {
        return !(*(int*)a < *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.DataSource.Id* id, alohacom.DataSource* value)
    {
        // Same comparison as DataSourceEquals, with the Id given first.
        return *(int*)value == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.DataSource.Id* id, alohacom.DataSource* value)
    {
        return *(int*)value != *(int*)id;
    }

    internal static unsafe alohacom.DataSource.Id DataSourceItemId(alohacom.DataSource.Item* a)
    {
        // The Item keeps its id int at offset 12.
        return (alohacom.DataSource.Id)(*(int*)((byte*)a + 12));
    }

    internal static unsafe uint qHash(alohacom.DataSource* value)
    {
        // The hash is the value reinterpreted as uint, so equal values always hash alike; a
        // negative int such as -1 becomes 4294967295.
        return (uint)DataSourceValue(value);
    }

    /// <summary>
    /// Stores the raw registry pointer in the first field; no reference count changes here.
    /// </summary>
    internal static unsafe boost.DataSourceRegistryPtr* InitDataSourceRegistryPtr(boost.DataSourceRegistryPtr* a, alohacom.DataSource.Registry* p)
    {
        *(alohacom.DataSource.Registry**)a = p;
        return a;
    }

    internal static unsafe alohacom.DataSource.Registry* GetDataSourceRegistry(boost.DataSourceRegistryPtr* a)
    {
        // Reads back the stored pointer without affecting ownership.
        return *(alohacom.DataSource.Registry**)a;
    }

    /// <summary>
    /// Returns begin. The non-const form calls DataSourceMapDetach first, while the const form does not.
    /// </summary>
    internal static unsafe DataSourceMap.iterator* DataSourceMapBegin(DataSourceMap* a, DataSourceMap.iterator* b)
    {
        // The data pointer is read only after Detach returns, so the iterator refers to the block
        // the map holds at that point.
        DataSourceMapDetach(a);
        DataSourceMapData* data = *(DataSourceMapData**)a;

        DataSourceMapNode* first;
        // A nonzero root at offset 12 means the map has nodes, and begin is then the node stored
        // at offset 20. An empty map gets the sentinel at offset 8 instead, so begin equals end.
        if (*(int*)((byte*)data + 12) != 0)
        {
            first = *(DataSourceMapNode**)((byte*)data + 20);
        }
        else
        {
            first = (DataSourceMapNode*)((byte*)data + 8);
        }
        *(DataSourceMapNode**)b = first;
        return b;
    }

    internal static unsafe DataSourceMap.const_iterator* DataSourceMapBegin(DataSourceMap* a, DataSourceMap.const_iterator* b)
    {
        // Nothing here calls Detach, so taking a const begin leaves the map's data block
        // unchanged.
        DataSourceMapData* data = *(DataSourceMapData**)a;

        DataSourceMapNode* first;
        if (*(int*)((byte*)data + 12) != 0)
        {
            first = *(DataSourceMapNode**)((byte*)data + 20);
        }
        else
        {
            first = (DataSourceMapNode*)((byte*)data + 8);
        }
        *(DataSourceMapNode**)b = first;
        return b;
    }

    internal static unsafe DataSourceMap.iterator* DataSourceMapEnd(DataSourceMap* a, DataSourceMap.iterator* b)
    {
        // Detaches before taking the sentinel address, so end refers to the same block as a
        // non-const begin.
        DataSourceMapDetach(a);
        *(DataSourceMapNode**)b = (DataSourceMapNode*)((byte*)*(DataSourceMapData**)a + 8);
        return b;
    }

    /// <summary>
    /// End is the address of the sentinel at offset 8 of the data block, the same value begin
    /// yields for an empty map.
    /// </summary>
    internal static unsafe DataSourceMap.const_iterator* DataSourceMapEnd(DataSourceMap* a, DataSourceMap.const_iterator* b)
    {
        *(DataSourceMapNode**)b = (DataSourceMapNode*)((byte*)*(DataSourceMapData**)a + 8);
        return b;
    }

    internal static unsafe alohacom.DataSource.Item** DataSourceIteratorValue(DataSourceMap.iterator* a)
    {
        // Returns the address of the node's value slot at offset 16, so callers can read or
        // replace the Item pointer.
        return (alohacom.DataSource.Item**)((byte*)*(DataSourceMapNode**)a + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceIteratorNotEquals(DataSourceMap.iterator* a, DataSourceMap.iterator* o)
    {
        // Iterators compare the node address stored in their first field, read as an int.
        return *(int*)a != *(int*)o;
    }

    internal static unsafe alohacom.DataSource.Item** DataSourceConstIteratorValue(DataSourceMap.const_iterator* a)
    {
        return (alohacom.DataSource.Item**)((byte*)*(DataSourceMapNode**)a + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceConstIteratorNotEquals(DataSourceMap.const_iterator* a, DataSourceMap.const_iterator* o)
    {
        return *(int*)a != *(int*)o;
    }

    /// <summary>
    /// Wraps a raw node pointer; passing the sentinel address gives an end iterator.
    /// </summary>
    internal static unsafe DataSourceMap.iterator* InitDataSourceIterator(DataSourceMap.iterator* a, DataSourceMapNode* node)
    {
        *(DataSourceMapNode**)a = node;
        return a;
    }

    internal static unsafe DataSourceMap.const_iterator* InitDataSourceConstIterator(DataSourceMap.const_iterator* a, DataSourceMapNode* node)
    {
        *(DataSourceMapNode**)a = node;
        return a;
    }

    /// <summary>
    /// The same sentinel address that the End functions hand out.
    /// </summary>
    internal static unsafe DataSourceMapNode* DataSourceMapDataEnd(DataSourceMapData* a)
    {
        return (DataSourceMapNode*)((byte*)a + 8);
    }

    /// <summary>
    /// Same begin rule as DataSourceMapBegin, applied straight to the data block with no Detach.
    /// </summary>
    internal static unsafe DataSourceMapNode* DataSourceMapDataBegin(DataSourceMapData* a)
    {
        if (*(int*)((byte*)a + 12) != 0)
        {
            return *(DataSourceMapNode**)((byte*)a + 20);
        }
        return (DataSourceMapNode*)((byte*)a + 8);
    }

    /// <summary>
    /// Walks the tree first, then frees node storage from the root, and frees the data block last;
    /// an empty map skips straight to freeing the block.
    /// </summary>
    internal static unsafe void DestroyDataSourceMapData(DataSourceMapData* a)
    {
        DataSourceMapNode* root = *(DataSourceMapNode**)((byte*)a + 12);
        if (root != null)
        {
            DestroyDataSourceSubTree(root);
            // The root is read again from offset 12; the subtree walk only reads links, so this is
            // the same root.
            MapDataFreeTree((QMapDataBase*)a, (QMapNodeBase*)*(DataSourceMapNode**)((byte*)a + 12), 4);
        }
        MapDataFreeData((QMapDataBase*)a);
    }

    /// <summary>
    /// Reinterprets the node as QMapNodeBase for the shared in-order step, then casts the result
    /// back.
    /// </summary>
    internal static unsafe DataSourceMapNode* DataSourceNodeNext(DataSourceMapNode* a)
    {
        return (DataSourceMapNode*)NodeNext((QMapNodeBase*)a);
    }

    internal static unsafe DataSourceMapNode* DataSourceNodePrevious(DataSourceMapNode* a)
    {
        return (DataSourceMapNode*)NodePrevious((QMapNodeBase*)a);
    }

    internal static unsafe DataSourceMapNode* DataSourceMapDataRoot(DataSourceMapData* a)
    {
        return *(DataSourceMapNode**)((byte*)a + 12);
    }

    internal static unsafe alohacom.DataSource.Item* DataSourceMapValue(DataSourceMap* a, alohacom.DataSource.Id* key)
    {
        // A missing key and an empty map both give null, and so does a stored null Item, so
        // callers cannot tell these cases apart.
        DataSourceMapNode* node = DataSourceMapFindNode(*(DataSourceMapData**)a, key);

        alohacom.DataSource.Item* result;
        if (node != null)
        {
            result = *(alohacom.DataSource.Item**)((byte*)node + 16);
        }
        else
        {
            result = null;
        }
        return result;
    }

    internal static unsafe void FreeDataSourceVectorData(DataSourceVector* a, DataSourceVectorData* d)
    {
        ArrayDataPointer((QArrayData*)d);
        ArrayDataPointer((QArrayData*)d);
        // Deallocates with the same 4 and 4 that AllocateDataSourceArray passes.
        ArrayDataDeallocate((QArrayData*)d, 4u, 4u);
    }

    /// <summary>
    /// Recurses into left children and loops down right children, so only left links add stack
    /// depth. The body only reads child links; no per-node work happens here.
    /// </summary>
    internal static unsafe void DestroyDataSourceSubTree(DataSourceMapNode* a)
    {
        while (true)
        {
            DataSourceMapNode* left = *(DataSourceMapNode**)((byte*)a + 4);
            if (left != null)
            {
                DestroyDataSourceSubTree(left);
            }
            DataSourceMapNode* right = *(DataSourceMapNode**)((byte*)a + 8);
            if (right == null) break;
            // Continuing with the right child in the loop avoids a call frame for each right link.
            a = right;
        }
    }

    /// <summary>
    /// Same value-slot address as DataSourceIteratorValue.
    /// </summary>
    internal static unsafe alohacom.DataSource.Item** DataSourceIteratorDereference(DataSourceMap.iterator* a)
    {
        return (alohacom.DataSource.Item**)((byte*)*(DataSourceMapNode**)a + 16);
    }

    internal static unsafe alohacom.DataSource* DataSourceArrayBegin(DataSourceVectorData* a, alohacom.DataSource* unused)
    {
        // The second parameter is never read.
        return (alohacom.DataSource*)ArrayDataPointer((QArrayData*)a);
    }

    internal static unsafe alohacom.DataSource* DataSourceArrayEnd(DataSourceVectorData* a, alohacom.DataSource* unused)
    {
        alohacom.DataSource* begin = (alohacom.DataSource*)ArrayDataPointer((QArrayData*)a);
        // End is begin plus count × 4 bytes, with the count read as an int at offset 4 of the
        // header. A count of 3 gives begin + 12; a count of 0 gives begin itself.
        return (alohacom.DataSource*)((byte*)begin + *(int*)((byte*)a + 4) * 4);
    }

    internal static unsafe void DataSourceArrayDeallocate(QArrayData* data)
    {
        ArrayDataDeallocate(data, 4u, 4u);
    }

    internal static unsafe DataSourceMapData* CreateDataSourceMapData()
    {
        // Returns a block from MapDataCreate, reinterpreted as data-source map data.
        return (DataSourceMapData*)MapDataCreate();
    }

    internal static unsafe DataSourceMapNode* DataSourceNodeLeft(DataSourceMapNode* a)
    {
        return *(DataSourceMapNode**)((byte*)a + 4);
    }

    internal static unsafe DataSourceMapNode* DataSourceNodeRight(DataSourceMapNode* a)
    {
        return *(DataSourceMapNode**)((byte*)a + 8);
    }

    internal static unsafe alohacom.DataSource* DataSourceArrayData(DataSourceVectorData* a)
    {
        return (alohacom.DataSource*)ArrayDataPointer((QArrayData*)a);
    }

    /// <summary>
    /// On a miss it returns *defaultValue instead of null, and defaultValue is dereferenced only on
    /// a miss.
    /// </summary>
    internal static unsafe alohacom.DataSource.Item* DataSourceMapValueOrDefault(DataSourceMap* a, alohacom.DataSource.Id* key, alohacom.DataSource.Item** defaultValue)
    {
        DataSourceMapNode* node = DataSourceMapFindNode(*(DataSourceMapData**)a, key);

        alohacom.DataSource.Item* result;
        if (node != null)
        {
            result = *(alohacom.DataSource.Item**)((byte*)node + 16);
        }
        else
        {
            result = *defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Exact-key lookup for the data-source map. It follows the same rules as ConnectionTypeMapFindNode: null for an
    /// empty map or a missing key.
    /// </summary>
    internal static unsafe DataSourceMapNode* DataSourceMapFindNode(DataSourceMapData* a, alohacom.DataSource.Id* akey)
    {
        // Reads the root from offset 12; an empty map returns null without descending.
        DataSourceMapNode* root = *(DataSourceMapNode**)((byte*)a + 12);
        if (root != null)
        {
            DataSourceMapNode* lowerBound = DataSourceNodeLowerBound(root, akey);
            // With keys 5 and 9: a search for 9 finds bound 9, and !(9 < 9) holds, so the node is
            // returned. A search for 7 also finds bound 9, but 7 < 9, so the result is null.
            if (lowerBound != null && !(*(int*)akey < *(int*)((byte*)lowerBound + 12)))
            {
                return lowerBound;
            }
        }
        return null;
    }

    /// <summary>
    /// Deep copy for data-source nodes. Children are relinked to the copy exactly as in ConnectionTypeNodeCopy.
    /// </summary>
    internal static unsafe DataSourceMapNode* DataSourceNodeCopy(DataSourceMapNode* a, DataSourceMapData* d)
    {
        // Both child links are written in every branch below, so nothing the factory stores in
        // them survives.
        DataSourceMapNode* copy = DataSourceMapDataCreateNode(d, (alohacom.DataSource.Id*)((byte*)a + 12), (alohacom.DataSource.Item**)((byte*)a + 16), null, false);
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)a));

        DataSourceMapNode* left = *(DataSourceMapNode**)((byte*)a + 4);
        if (left != null)
        {
            // Each recursive call returns a fully linked subtree whose root has a null parent.
            DataSourceMapNode* leftCopy = DataSourceNodeCopy(left, d);
            *(DataSourceMapNode**)((byte*)copy + 4) = leftCopy;
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(DataSourceMapNode**)((byte*)copy + 4) = null;
        }

        DataSourceMapNode* right = *(DataSourceMapNode**)((byte*)a + 8);
        if (right != null)
        {
            DataSourceMapNode* rightCopy = DataSourceNodeCopy(right, d);
            *(DataSourceMapNode**)((byte*)copy + 8) = rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(DataSourceMapNode**)((byte*)copy + 8) = null;
        }

        return copy;
    }

    /// <summary>
    /// The body is empty; the range is left untouched.
    /// </summary>
    internal static unsafe void DataSourceRangeNoOp(DataSourceVector* a, alohacom.DataSource* from, alohacom.DataSource* to)
    {
    }

    internal static unsafe DataSourceVectorData* AllocateDataSourceArray(uint capacity, QArrayDataAllocationOptions options)
    {
        // Same 4-byte stride that DestructDataSourceRange and DataSourceArrayEnd use.
        return (DataSourceVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DataSourceIdLess(alohacom.DataSource.Id* key1, alohacom.DataSource.Id* key2)
    {
        // Signed int order, the same order DataSourceNodeLowerBound descends by.
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Example: root 20 with left child 10, searching 10. 20 &gt;= 10 records 20 and goes left; 10
    /// &gt;= 10 records 10 and goes left to null; the result is 10.
    /// </summary>
    internal static unsafe DataSourceMapNode* DataSourceNodeLowerBound(DataSourceMapNode* a, alohacom.DataSource.Id* key)
    {
        DataSourceMapNode* node = a;
        DataSourceMapNode* lastNode = null;
        if (a != null)
        {
            int keyValue = *(int*)key;
            do
            {
                // Equal keys are recorded and the search keeps going left, so the leftmost node
                // among equal keys wins.
                if (!(*(int*)((byte*)node + 12) < keyValue))
                {
                    lastNode = node;
                    node = *(DataSourceMapNode**)((byte*)node + 4);
                }
                else
                {
                    node = *(DataSourceMapNode**)((byte*)node + 8);
                }
            }
            while (node != null);
        }
        return lastNode;
    }

    /// <summary>
    /// Resets each 4-byte element in [from, to) to InvalidId. from must reach to exactly in 4-byte
    /// steps.
    /// </summary>
    internal static unsafe void DestructDataSourceRange(DataSourceVector* a, alohacom.DataSource* from, alohacom.DataSource* to)
    {
        if (from != to)
        {
            do
            {
                void* memory = from;
                // The pointer advances before the try, so the skip for a null slot cannot stall
                // the loop.
                from = (alohacom.DataSource*)((byte*)from + 4);
                alohacom.DataSource* item = (alohacom.DataSource*)memory;
                bool constructed = false;
                try
                {
                    if (memory == null)
                    {
                        constructed = true;
                        continue;
                    }
                    *(int*)memory = InvalidId;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                    {
                        delete((void*)item, memory);
                    }
                }
            }
            while (from != to);
        }
    }

    /// <summary>
    /// Destructor first; bit 0 of flags decides whether storage is also released, and a is returned
    /// either way.
    /// </summary>
    internal static unsafe void* DeleteEffectStatusRegistry(alohacom.EffectStatus.Registry* a, uint flags)
    {
        EffectStatusRegistryDestruct(a);
        if ((flags & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Stores id unchecked, so InvalidId is accepted.
    /// </summary>
    internal static unsafe alohacom.EffectStatus* InitEffectStatus(alohacom.EffectStatus* a, alohacom.EffectStatus.Id id)
    {
        *(int*)a = (int)id;
        return a;
    }

    /// <summary>
    /// The default value is InvalidId, which IsEffectStatusValid reports as not valid.
    /// </summary>
    internal static unsafe alohacom.EffectStatus* InitEffectStatus(alohacom.EffectStatus* a)
    {
        *(int*)a = InvalidId;
        return a;
    }

    /// <summary>
    /// Returns the source pointer assign, not the target a.
    /// </summary>
    internal static unsafe alohacom.EffectStatus.Id* AssignEffectStatus(alohacom.EffectStatus* a, alohacom.EffectStatus.Id* assign)
    {
        *(int*)a = *(int*)assign;
        return assign;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEffectStatusValid(alohacom.EffectStatus* a)
    {
        // Every int except InvalidId passes.
        return *(int*)a != InvalidId;
    }

    internal static unsafe void SetEffectStatus(alohacom.EffectStatus* a, alohacom.EffectStatus.Id id)
    {
        *(int*)a = (int)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusEquals(alohacom.EffectStatus* a, alohacom.EffectStatus* compare)
    {
        // Raw int comparison; two default-constructed values are equal.
        return *(int*)a == *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusEquals(alohacom.EffectStatus* a, alohacom.EffectStatus.Id* id)
    {
        return *(int*)a == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusNotEquals(alohacom.EffectStatus* a, alohacom.EffectStatus* compare)
    {
        return *(int*)a != *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusNotEquals(alohacom.EffectStatus* a, alohacom.EffectStatus.Id* id)
    {
        return *(int*)a != *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusLess(alohacom.EffectStatus* a, alohacom.EffectStatus* compare)
    {
        return *(int*)a < *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusLessOrEqual(alohacom.EffectStatus* a, alohacom.EffectStatus* compare)
    {
        // Not-greater, which is the same as <= for ints.
        return !(*(int*)a > *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusGreater(alohacom.EffectStatus* a, alohacom.EffectStatus* compare)
    {
        return *(int*)a > *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusGreaterOrEqual(alohacom.EffectStatus* a, alohacom.EffectStatus* compare)
    {
        return !(*(int*)a < *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.EffectStatus.Id* id, alohacom.EffectStatus* value)
    {
        // Id-first form of EffectStatusEquals over the same ints.
        return *(int*)value == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.EffectStatus.Id* id, alohacom.EffectStatus* value)
    {
        return *(int*)value != *(int*)id;
    }

    internal static unsafe alohacom.EffectStatus.Id EffectStatusItemId(alohacom.EffectStatus.Item* a)
    {
        // The Item's id int lives at offset 12.
        return (alohacom.EffectStatus.Id)(*(int*)((byte*)a + 12));
    }

    internal static unsafe uint qHash(alohacom.EffectStatus* value)
    {
        // Equal values give equal hashes because the hash is the value cast to uint.
        return (uint)EffectStatusValue(value);
    }

    /// <summary>
    /// Keeps the raw pointer in the first field with no ownership bookkeeping.
    /// </summary>
    internal static unsafe boost.EffectStatusRegistryPtr* InitEffectStatusRegistryPtr(boost.EffectStatusRegistryPtr* a, alohacom.EffectStatus.Registry* p)
    {
        *(alohacom.EffectStatus.Registry**)a = p;
        return a;
    }

    internal static unsafe alohacom.EffectStatus.Registry* GetEffectStatusRegistry(boost.EffectStatusRegistryPtr* a)
    {
        return *(alohacom.EffectStatus.Registry**)a;
    }

    internal static unsafe EffectStatusMap.iterator* EffectStatusMapBegin(EffectStatusMap* a, EffectStatusMap.iterator* b)
    {
        // Detach must run before the data pointer below is loaded.
        EffectStatusMapDetach(a);
        EffectStatusMapData* data = *(EffectStatusMapData**)a;

        EffectStatusMapNode* first;
        // A nonzero root means begin is the node at offset 20; otherwise it is the sentinel at
        // offset 8, equal to end.
        if (*(int*)((byte*)data + 12) != 0)
        {
            first = *(EffectStatusMapNode**)((byte*)data + 20);
        }
        else
        {
            first = (EffectStatusMapNode*)((byte*)data + 8);
        }
        *(EffectStatusMapNode**)b = first;
        return b;
    }

    /// <summary>
    /// Does not detach; it only reads the current data block.
    /// </summary>
    internal static unsafe EffectStatusMap.const_iterator* EffectStatusMapBegin(EffectStatusMap* a, EffectStatusMap.const_iterator* b)
    {
        EffectStatusMapData* data = *(EffectStatusMapData**)a;

        EffectStatusMapNode* first;
        if (*(int*)((byte*)data + 12) != 0)
        {
            first = *(EffectStatusMapNode**)((byte*)data + 20);
        }
        else
        {
            first = (EffectStatusMapNode*)((byte*)data + 8);
        }
        *(EffectStatusMapNode**)b = first;
        return b;
    }

    internal static unsafe EffectStatusMap.iterator* EffectStatusMapEnd(EffectStatusMap* a, EffectStatusMap.iterator* b)
    {
        // Detaches first so that end and a non-const begin see the same block.
        EffectStatusMapDetach(a);
        *(EffectStatusMapNode**)b = (EffectStatusMapNode*)((byte*)*(EffectStatusMapData**)a + 8);
        return b;
    }

    /// <summary>
    /// Sentinel address at offset 8, with no detach.
    /// </summary>
    internal static unsafe EffectStatusMap.const_iterator* EffectStatusMapEnd(EffectStatusMap* a, EffectStatusMap.const_iterator* b)
    {
        *(EffectStatusMapNode**)b = (EffectStatusMapNode*)((byte*)*(EffectStatusMapData**)a + 8);
        return b;
    }

    /// <summary>
    /// Address of the Item pointer at offset 16 of the current node.
    /// </summary>
    internal static unsafe alohacom.EffectStatus.Item** EffectStatusIteratorValue(EffectStatusMap.iterator* a)
    {
        return (alohacom.EffectStatus.Item**)((byte*)*(EffectStatusMapNode**)a + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusIteratorNotEquals(EffectStatusMap.iterator* a, EffectStatusMap.iterator* o)
    {
        // Compares stored node addresses read as int; two end iterators of the same block compare
        // equal.
        return *(int*)a != *(int*)o;
    }

    internal static unsafe alohacom.EffectStatus.Item** EffectStatusConstIteratorValue(EffectStatusMap.const_iterator* a)
    {
        return (alohacom.EffectStatus.Item**)((byte*)*(EffectStatusMapNode**)a + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusConstIteratorNotEquals(EffectStatusMap.const_iterator* a, EffectStatusMap.const_iterator* o)
    {
        return *(int*)a != *(int*)o;
    }

    /// <summary>
    /// Any node pointer is accepted; the sentinel gives end.
    /// </summary>
    internal static unsafe EffectStatusMap.iterator* InitEffectStatusIterator(EffectStatusMap.iterator* a, EffectStatusMapNode* node)
    {
        *(EffectStatusMapNode**)a = node;
        return a;
    }

    internal static unsafe EffectStatusMap.const_iterator* InitEffectStatusConstIterator(EffectStatusMap.const_iterator* a, EffectStatusMapNode* node)
    {
        *(EffectStatusMapNode**)a = node;
        return a;
    }

    internal static unsafe EffectStatusMapNode* EffectStatusMapDataEnd(EffectStatusMapData* a)
    {
        return (EffectStatusMapNode*)((byte*)a + 8);
    }

    /// <summary>
    /// Empty when the root at offset 12 is zero, in which case begin is the sentinel.
    /// </summary>
    internal static unsafe EffectStatusMapNode* EffectStatusMapDataBegin(EffectStatusMapData* a)
    {
        if (*(int*)((byte*)a + 12) != 0)
        {
            return *(EffectStatusMapNode**)((byte*)a + 20);
        }
        return (EffectStatusMapNode*)((byte*)a + 8);
    }

    /// <summary>
    /// Order matters: walk the nodes, free the node storage, then free the block. Freeing the block
    /// first would leave the root read invalid.
    /// </summary>
    internal static unsafe void DestroyEffectStatusMapData(EffectStatusMapData* a)
    {
        EffectStatusMapNode* root = *(EffectStatusMapNode**)((byte*)a + 12);
        if (root != null)
        {
            DestroyEffectStatusSubTree(root);
            // The root is re-read after the walk, which changes no links.
            MapDataFreeTree((QMapDataBase*)a, (QMapNodeBase*)*(EffectStatusMapNode**)((byte*)a + 12), 4);
        }
        MapDataFreeData((QMapDataBase*)a);
    }

    /// <summary>
    /// Shared base-node successor step, cast back to an effect-status node.
    /// </summary>
    internal static unsafe EffectStatusMapNode* EffectStatusNodeNext(EffectStatusMapNode* a)
    {
        return (EffectStatusMapNode*)NodeNext((QMapNodeBase*)a);
    }

    internal static unsafe EffectStatusMapNode* EffectStatusNodePrevious(EffectStatusMapNode* a)
    {
        return (EffectStatusMapNode*)NodePrevious((QMapNodeBase*)a);
    }

    internal static unsafe EffectStatusMapNode* EffectStatusMapDataRoot(EffectStatusMapData* a)
    {
        return *(EffectStatusMapNode**)((byte*)a + 12);
    }

    /// <summary>
    /// Null for both a missing key and a stored null Item.
    /// </summary>
    internal static unsafe alohacom.EffectStatus.Item* EffectStatusMapValue(EffectStatusMap* a, alohacom.EffectStatus.Id* key)
    {
        EffectStatusMapNode* node = EffectStatusMapFindNode(*(EffectStatusMapData**)a, key);

        alohacom.EffectStatus.Item* result;
        if (node != null)
        {
            result = *(alohacom.EffectStatus.Item**)((byte*)node + 16);
        }
        else
        {
            result = null;
        }
        return result;
    }

    internal static unsafe void FreeEffectStatusVectorData(EffectStatusVector* a, EffectStatusVectorData* d)
    {
        ArrayDataPointer((QArrayData*)d);
        ArrayDataPointer((QArrayData*)d);
        // Deallocation uses 4 and 4, as in AllocateEffectStatusArray.
        ArrayDataDeallocate((QArrayData*)d, 4u, 4u);
    }

    /// <summary>
    /// Recursion follows left links; right links are followed by looping, and no node is modified.
    /// </summary>
    internal static unsafe void DestroyEffectStatusSubTree(EffectStatusMapNode* a)
    {
        while (true)
        {
            EffectStatusMapNode* left = *(EffectStatusMapNode**)((byte*)a + 4);
            if (left != null)
            {
                DestroyEffectStatusSubTree(left);
            }
            EffectStatusMapNode* right = *(EffectStatusMapNode**)((byte*)a + 8);
            if (right == null) break;
            a = right;
        }
    }

    /// <summary>
    /// Identical to EffectStatusIteratorValue: the slot at node offset 16.
    /// </summary>
    internal static unsafe alohacom.EffectStatus.Item** EffectStatusIteratorDereference(EffectStatusMap.iterator* a)
    {
        return (alohacom.EffectStatus.Item**)((byte*)*(EffectStatusMapNode**)a + 16);
    }

    /// <summary>
    /// The second argument is not read.
    /// </summary>
    internal static unsafe alohacom.EffectStatus* EffectStatusArrayBegin(EffectStatusVectorData* a, alohacom.EffectStatus* unused)
    {
        return (alohacom.EffectStatus*)ArrayDataPointer((QArrayData*)a);
    }

    internal static unsafe alohacom.EffectStatus* EffectStatusArrayEnd(EffectStatusVectorData* a, alohacom.EffectStatus* unused)
    {
        alohacom.EffectStatus* begin = (alohacom.EffectStatus*)ArrayDataPointer((QArrayData*)a);
        // begin + count × 4 bytes, with the count taken from offset 4; a count of 2 gives begin +
        // 8.
        return (alohacom.EffectStatus*)((byte*)begin + *(int*)((byte*)a + 4) * 4);
    }

    internal static unsafe void EffectStatusArrayDeallocate(QArrayData* data)
    {
        ArrayDataDeallocate(data, 4u, 4u);
    }

    internal static unsafe EffectStatusMapData* CreateEffectStatusMapData()
    {
        // A fresh block from MapDataCreate, cast to effect-status map data.
        return (EffectStatusMapData*)MapDataCreate();
    }

    internal static unsafe EffectStatusMapNode* EffectStatusNodeLeft(EffectStatusMapNode* a)
    {
        return *(EffectStatusMapNode**)((byte*)a + 4);
    }

    internal static unsafe EffectStatusMapNode* EffectStatusNodeRight(EffectStatusMapNode* a)
    {
        return *(EffectStatusMapNode**)((byte*)a + 8);
    }

    internal static unsafe alohacom.EffectStatus* EffectStatusArrayData(EffectStatusVectorData* a)
    {
        return (alohacom.EffectStatus*)ArrayDataPointer((QArrayData*)a);
    }

    /// <summary>
    /// The default is read through defaultValue only when the key is absent.
    /// </summary>
    internal static unsafe alohacom.EffectStatus.Item* EffectStatusMapValueOrDefault(EffectStatusMap* a, alohacom.EffectStatus.Id* key, alohacom.EffectStatus.Item** defaultValue)
    {
        EffectStatusMapNode* node = EffectStatusMapFindNode(*(EffectStatusMapData**)a, key);

        alohacom.EffectStatus.Item* result;
        if (node != null)
        {
            result = *(alohacom.EffectStatus.Item**)((byte*)node + 16);
        }
        else
        {
            result = *defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Exact-key lookup built on the lower bound from EffectStatusNodeLowerBound. It confirms the match by checking that
    /// the key is not less than the node's key.
    /// </summary>
    internal static unsafe EffectStatusMapNode* EffectStatusMapFindNode(EffectStatusMapData* a, alohacom.EffectStatus.Id* akey)
    {
        EffectStatusMapNode* root = *(EffectStatusMapNode**)((byte*)a + 12);
        if (root != null)
        {
            EffectStatusMapNode* lowerBound = EffectStatusNodeLowerBound(root, akey);
            // Example with keys 1 and 4: searching 4 returns node 4; searching 2 gets bound 4, and
            // 2 < 4 gives null.
            if (lowerBound != null && !(*(int*)akey < *(int*)((byte*)lowerBound + 12)))
            {
                return lowerBound;
            }
        }
        return null;
    }

    /// <summary>
    /// Deep-copies the subtree into d, preserving colours and parent links; the returned root has a
    /// null parent.
    /// </summary>
    internal static unsafe EffectStatusMapNode* EffectStatusNodeCopy(EffectStatusMapNode* a, EffectStatusMapData* d)
    {
        // The key and value slots are passed by address, with a null parent and false.
        EffectStatusMapNode* copy = EffectStatusMapDataCreateNode(d, (alohacom.EffectStatus.Id*)((byte*)a + 12), (alohacom.EffectStatus.Item**)((byte*)a + 16), null, false);
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)a));

        EffectStatusMapNode* left = *(EffectStatusMapNode**)((byte*)a + 4);
        if (left != null)
        {
            EffectStatusMapNode* leftCopy = EffectStatusNodeCopy(left, d);
            *(EffectStatusMapNode**)((byte*)copy + 4) = leftCopy;
            // The link to the copy's parent is set after the recursive copy finishes.
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(EffectStatusMapNode**)((byte*)copy + 4) = null;
        }

        EffectStatusMapNode* right = *(EffectStatusMapNode**)((byte*)a + 8);
        if (right != null)
        {
            EffectStatusMapNode* rightCopy = EffectStatusNodeCopy(right, d);
            *(EffectStatusMapNode**)((byte*)copy + 8) = rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(EffectStatusMapNode**)((byte*)copy + 8) = null;
        }

        return copy;
    }

    internal static unsafe void EffectStatusRangeNoOp(EffectStatusVector* a, alohacom.EffectStatus* from, alohacom.EffectStatus* to)
    {
    }

    /// <summary>
    /// The capacity is passed through; the 4-byte stride matches EffectStatusArrayEnd.
    /// </summary>
    internal static unsafe EffectStatusVectorData* AllocateEffectStatusArray(uint capacity, QArrayDataAllocationOptions options)
    {
        return (EffectStatusVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStatusIdLess(alohacom.EffectStatus.Id* key1, alohacom.EffectStatus.Id* key2)
    {
        // Ordered by signed int.
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Lower-bound descent; returns null when the tree is empty or every key is below *key.
    /// </summary>
    internal static unsafe EffectStatusMapNode* EffectStatusNodeLowerBound(EffectStatusMapNode* a, alohacom.EffectStatus.Id* key)
    {
        EffectStatusMapNode* node = a;
        EffectStatusMapNode* lastNode = null;
        if (a != null)
        {
            int keyValue = *(int*)key;
            do
            {
                // A node with key >= search becomes the candidate, and the search moves left to
                // look for a smaller one.
                if (!(*(int*)((byte*)node + 12) < keyValue))
                {
                    lastNode = node;
                    node = *(EffectStatusMapNode**)((byte*)node + 4);
                }
                else
                {
                    // Smaller keys send the search right, leaving the current candidate unchanged.
                    node = *(EffectStatusMapNode**)((byte*)node + 8);
                }
            }
            while (node != null);
        }
        return lastNode;
    }

    /// <summary>
    /// Overwrites each 4-byte slot in [from, to) with InvalidId; an empty range does nothing.
    /// </summary>
    internal static unsafe void DestructEffectStatusRange(EffectStatusVector* a, alohacom.EffectStatus* from, alohacom.EffectStatus* to)
    {
        if (from != to)
        {
            do
            {
                void* memory = from;
                // Advancing before the try keeps the loop moving even when continue is taken.
                from = (alohacom.EffectStatus*)((byte*)from + 4);
                alohacom.EffectStatus* item = (alohacom.EffectStatus*)memory;
                bool constructed = false;
                try
                {
                    if (memory == null)
                    {
                        constructed = true;
                        // A null slot is skipped without a write and without delete.
                        continue;
                    }
                    *(int*)memory = InvalidId;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                    {
                        delete((void*)item, memory);
                    }
                }
            }
            while (from != to);
        }
    }

    /// <summary>
    /// The destructor always runs; bit 0 of flags also frees the storage, and a is returned
    /// regardless.
    /// </summary>
    internal static unsafe void* DeleteEnvironmentTypeRegistry(alohacom.EnvironmentType.Registry* a, uint flags)
    {
        EnvironmentTypeRegistryDestruct(a);
        if ((flags & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Stores id directly as the wrapper's int.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType* InitEnvironmentType(alohacom.EnvironmentType* a, alohacom.EnvironmentType.Id id)
    {
        *(int*)a = (int)id;
        return a;
    }

    /// <summary>
    /// The default state is InvalidId, which IsEnvironmentTypeValid rejects.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType* InitEnvironmentType(alohacom.EnvironmentType* a)
    {
        *(int*)a = InvalidId;
        return a;
    }

    /// <summary>
    /// Copies the int, then returns assign rather than a.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Id* AssignEnvironmentType(alohacom.EnvironmentType* a, alohacom.EnvironmentType.Id* assign)
    {
        *(int*)a = *(int*)assign;
        return assign;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEnvironmentTypeValid(alohacom.EnvironmentType* a)
    {
        // Valid means any int other than InvalidId.
        return *(int*)a != InvalidId;
    }

    /// <summary>
    /// Overwrites the int with no check, so it can also reset the value to InvalidId.
    /// </summary>
    internal static unsafe void SetEnvironmentType(alohacom.EnvironmentType* a, alohacom.EnvironmentType.Id id)
    {
        *(int*)a = (int)id;
    }
}
