/*
 * Provides raw-pointer helpers for ordered tree maps, contiguous arrays and single-int error
 * wrappers, all laid out in 32-bit memory. A map is reached through one word that points at its
 * data block, and the header node embedded in that block doubles as the end position. A lookup
 * descends from the root with a lower-bound walk and then checks for an exact match, returning the
 * header when nothing matches. Array helpers find begin and end from the shared array data, with
 * four bytes per element. The error wrappers hold one int id, use a fixed sentinel to mean unset,
 * and compare by that int. Every pointer is read and written as an int, so these helpers only fit
 * a layout where addresses fit in 32 bits.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Node layout: left child pointer at byte 4, right child at byte 8, key at byte 12 and value
    /// at byte 16; no helper in this file reads bytes 0 to 3 directly.
    /// </summary>
    private const int NodeLeftOffset = 4;
    private const int NodeRightOffset = 8;
    private const int NodeKeyOffset = 12;
    private const int NodeValueOffset = 16;
    /// <summary>
    /// Map data layout: the header node starts at byte 8 and acts as end(). Its left-child slot (8
    /// + 4 = 12) is the root, and byte 20 caches the leftmost node that begin() returns.
    /// </summary>
    private const int MapHeaderOffset = 8;
    private const int MapRootOffset = 12;
    private const int MapFirstNodeOffset = 20;
    /// <summary>
    /// Array data keeps its element count at byte 4. Each element here is one 4-byte int or
    /// pointer, so end = begin + count * 4.
    /// </summary>
    private const int ArraySizeOffset = 4;
    private const int ElementSize = 4;
    /// <summary>
    /// Sentinel id written by default construction and by the vector destruct loops; the IsValid
    /// helpers treat only this value as invalid.
    /// </summary>
    private const int InvalidId = -1234567;

    /// <summary>
    /// Reads the data pointer from the map's first word and searches for the exact key. On a miss
    /// it substitutes the header node, so the result equals end() rather than null. The iterator is
    /// written into the caller's slot, and that same slot pointer is returned.
    /// </summary>
    internal static unsafe StringKeyMap.const_iterator* StringKeyMapFind(StringKeyMap* map, StringKeyMap.const_iterator* result, QString* key)
    {
        StringKeyMapNode* node = StringKeyMapDataFindNode((StringKeyMapData*)*(int*)map, key);
        // The result written below is never null, so callers detect a miss by comparing it with
        // end, not with null.
        if (node == null)
            node = (StringKeyMapNode*)(*(int*)map + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Same miss handling as the string version, but keys are compared as plain signed ints by the
    /// int lower-bound walk.
    /// </summary>
    internal static unsafe IntKeyMap.const_iterator* IntKeyMapFind(IntKeyMap* map, IntKeyMap.const_iterator* result, int* key)
    {
        IntKeyMapNode* node = IntKeyMapDataFindNode((IntKeyMapData*)*(int*)map, key);
        if (node == null)
            node = (IntKeyMapNode*)(*(int*)map + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Returns the stored item pointer for an exact key match, or null when the key is absent. A
    /// stored null and a missing key give the same result, so callers that must tell them apart
    /// need Find or ValueOrDefault.
    /// </summary>
    internal static unsafe alohacom.ApplyChangesStrategy.Item* ApplyChangesMapValue(ApplyChangesMap* map, alohacom.ApplyChangesStrategy.Id* key)
    {
        ApplyChangesMapNode* node = ApplyChangesMapDataFindNode((ApplyChangesMapData*)*(int*)map, key);
        int value;
        if (node != null)
            value = *(int*)((byte*)node + NodeValueOffset);
        else
            value = 0;
        return (alohacom.ApplyChangesStrategy.Item*)value;
    }

    internal static unsafe void ApplyChangesVectorFreeData(ApplyChangesVector* vector, ApplyChangesVectorData* data)
    {
        ArrayDataPointer((QArrayData*)data);
        ArrayDataPointer((QArrayData*)data);
        // Releases the whole array block with element size 4 and alignment 4, the same values the
        // allocate helper uses. No element is visited, so any per-element work has to happen
        // before this call.
        ArrayDataDeallocate((QArrayData*)data, 4u, 4u);
    }

    /// <summary>
    /// Walks a subtree by recursing into each left child and looping down the right spine, so
    /// recursion depth grows only with left links. No node is modified or released during the walk.
    /// </summary>
    internal static unsafe void ApplyChangesMapNodeDestroySubTree(ApplyChangesMapNode* node)
    {
        while (true)
        {
            ApplyChangesMapNode* left = (ApplyChangesMapNode*)*(int*)((byte*)node + NodeLeftOffset);
            if (left != null)
                ApplyChangesMapNodeDestroySubTree(left);
            ApplyChangesMapNode* right = (ApplyChangesMapNode*)*(int*)((byte*)node + NodeRightOffset);
            // A missing right child ends the loop; otherwise the right child becomes the node for
            // the next round, in place of a tail call.
            if (right == null)
                break;
            node = right;
        }
    }

    /// <summary>
    /// Returns the address of the value slot, not the value, so callers can read or overwrite the
    /// stored item pointer in place. The iterator must point at a real node, not at end().
    /// </summary>
    internal static unsafe alohacom.ApplyChangesStrategy.Item** ApplyChangesMapIteratorValue(ApplyChangesMap.iterator* iterator)
    {
        return (alohacom.ApplyChangesStrategy.Item**)(*(int*)iterator + NodeValueOffset);
    }

    /// <summary>
    /// The return-slot argument is not used; the start of the element storage comes straight from
    /// the array data.
    /// </summary>
    internal static unsafe alohacom.ApplyChangesStrategy* ApplyChangesVectorDataBegin(ApplyChangesVectorData* data, alohacom.ApplyChangesStrategy* returnSlot)
    {
        return (alohacom.ApplyChangesStrategy*)ArrayDataPointer((QArrayData*)data);
    }

    internal static unsafe alohacom.ApplyChangesStrategy* ApplyChangesVectorDataEnd(ApplyChangesVectorData* data, alohacom.ApplyChangesStrategy* returnSlot)
    {
        alohacom.ApplyChangesStrategy* begin = (alohacom.ApplyChangesStrategy*)ArrayDataPointer((QArrayData*)data);
        // Example: with count 3 at byte 4 and storage starting at address 1000, the result is 1000
        // + 3 * 4 = 1012, one past the last element.
        return (alohacom.ApplyChangesStrategy*)(*(int*)((byte*)data + ArraySizeOffset) * ElementSize + (int)begin);
    }

    internal static unsafe void ApplyChangesVectorDeallocate(QArrayData* data)
    {
        // Size and alignment must match the 4 and 4 used by ApplyChangesVectorDataAllocate.
        ArrayDataDeallocate(data, 4u, 4u);
    }

    internal static unsafe ApplyChangesMapData* ApplyChangesMapDataCreate()
    {
        // Creates an empty map block through the shared map allocator; the cast only retypes the
        // pointer.
        return (ApplyChangesMapData*)MapDataCreate();
    }

    internal static unsafe ApplyChangesMapNode* ApplyChangesMapNodeLeft(ApplyChangesMapNode* node)
    {
        // A null result means the node has no left subtree; the lower-bound walk stops there.
        return (ApplyChangesMapNode*)*(int*)((byte*)node + NodeLeftOffset);
    }

    internal static unsafe ApplyChangesMapNode* ApplyChangesMapNodeRight(ApplyChangesMapNode* node)
    {
        return (ApplyChangesMapNode*)*(int*)((byte*)node + NodeRightOffset);
    }

    internal static unsafe alohacom.ApplyChangesStrategy* ApplyChangesVectorDataPointer(ApplyChangesVectorData* data)
    {
        return (alohacom.ApplyChangesStrategy*)ArrayDataPointer((QArrayData*)data);
    }

    /// <summary>
    /// Same result as StringKeyMapFind for the same map and key, including the header node on a
    /// miss.
    /// </summary>
    internal static unsafe StringKeyMap.const_iterator* StringKeyMapConstFind(StringKeyMap* map, StringKeyMap.const_iterator* result, QString* key)
    {
        StringKeyMapNode* node = StringKeyMapDataFindNode((StringKeyMapData*)*(int*)map, key);
        if (node == null)
            node = (StringKeyMapNode*)(*(int*)map + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Same result as IntKeyMapFind; a miss yields the header at byte 8 of the data block.
    /// </summary>
    internal static unsafe IntKeyMap.const_iterator* IntKeyMapConstFind(IntKeyMap* map, IntKeyMap.const_iterator* result, int* key)
    {
        IntKeyMapNode* node = IntKeyMapDataFindNode((IntKeyMapData*)*(int*)map, key);
        if (node == null)
            node = (IntKeyMapNode*)(*(int*)map + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Like ApplyChangesMapValue, except a miss returns the item pointer read from defaultValue.
    /// Example: with keys 2 and 7, key 7 returns its stored item and key 4 returns *defaultValue.
    /// defaultValue is dereferenced only on a miss, so in that case it must point at a readable
    /// slot.
    /// </summary>
    internal static unsafe alohacom.ApplyChangesStrategy.Item* ApplyChangesMapValueOrDefault(ApplyChangesMap* map, alohacom.ApplyChangesStrategy.Id* key, alohacom.ApplyChangesStrategy.Item** defaultValue)
    {
        ApplyChangesMapNode* node = ApplyChangesMapDataFindNode((ApplyChangesMapData*)*(int*)map, key);
        int value;
        if (node != null)
            value = *(int*)((byte*)node + NodeValueOffset);
        else
            value = *(int*)defaultValue;
        return (alohacom.ApplyChangesStrategy.Item*)value;
    }

    /// <summary>
    /// Exact lookup in two steps. The lower-bound walk finds the first node whose key is not less
    /// than the search key, and that node is kept only if the search key is also not less than its
    /// key, so the two are equal. Example with keys 3, 5, 8: key 5 finds node 5 and matches; key 6
    /// finds node 8, and 6 &lt; 8 rejects it; key 9 finds no lower bound. Both misses return null.
    /// </summary>
    internal static unsafe ApplyChangesMapNode* ApplyChangesMapDataFindNode(ApplyChangesMapData* data, alohacom.ApplyChangesStrategy.Id* key)
    {
        ApplyChangesMapNode* root = (ApplyChangesMapNode*)*(int*)((byte*)data + MapRootOffset);
        // An empty map has a null root, so the search is skipped and null is returned.
        if (root != null)
        {
            ApplyChangesMapNode* lower = ApplyChangesMapNodeLowerBound(root, key);
            if (lower != null && !(*(int*)key < *(int*)((byte*)lower + NodeKeyOffset)))
                return lower;
        }
        return null;
    }

    /// <summary>
    /// Deep-copies a subtree into another map block. Each new node gets the source key and value, a
    /// null parent and false as the last argument. Its child links and parent links are then filled
    /// in recursively.
    /// </summary>
    internal static unsafe ApplyChangesMapNode* ApplyChangesMapNodeCopy(ApplyChangesMapNode* node, ApplyChangesMapData* data)
    {
        ApplyChangesMapNode* copy = ApplyChangesMapDataCreateNode(data, (alohacom.ApplyChangesStrategy.Id*)((byte*)node + NodeKeyOffset), (alohacom.ApplyChangesStrategy.Item**)((byte*)node + NodeValueOffset), null, false);
        // The source node's color is copied over, so the new tree keeps the same coloring without
        // being rebuilt by inserts.
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)node));
        ApplyChangesMapNode* left = (ApplyChangesMapNode*)*(int*)((byte*)node + NodeLeftOffset);
        if (left != null)
        {
            ApplyChangesMapNode* leftCopy = ApplyChangesMapNodeCopy(left, data);
            *(int*)((byte*)copy + NodeLeftOffset) = (int)leftCopy;
            // Each child copy points back to its new parent. The parent of the topmost copy is
            // left for the caller to set.
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((byte*)copy + NodeLeftOffset) = 0;
        }
        ApplyChangesMapNode* right = (ApplyChangesMapNode*)*(int*)((byte*)node + NodeRightOffset);
        if (right != null)
        {
            ApplyChangesMapNode* rightCopy = ApplyChangesMapNodeCopy(right, data);
            *(int*)((byte*)copy + NodeRightOffset) = (int)rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((byte*)copy + NodeRightOffset) = 0;
        }
        return copy;
    }

    internal static unsafe void ApplyChangesVectorDestructTrivial(ApplyChangesVector* vector, alohacom.ApplyChangesStrategy* from, alohacom.ApplyChangesStrategy* to)
    {
    }

    /// <summary>
    /// An iterator is a single 32-bit word holding a node address. This stores the node and returns
    /// the same iterator pointer.
    /// </summary>
    internal static unsafe StringKeyMap.const_iterator* StringKeyMapConstIteratorInit(StringKeyMap.const_iterator* iterator, StringKeyMapNode* node)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal static unsafe IntKeyMap.const_iterator* IntKeyMapConstIteratorInit(IntKeyMap.const_iterator* iterator, IntKeyMapNode* node)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal static unsafe ApplyChangesVectorData* ApplyChangesVectorDataAllocate(uint capacity, QArrayDataAllocationOptions options)
    {
        // Requests room for capacity elements of 4 bytes each, aligned to 4; the options pass
        // through unchanged.
        return (ApplyChangesVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    /// <summary>
    /// The end position is the header embedded at byte 8 of the block, so its address stays fixed
    /// for as long as the block lives.
    /// </summary>
    internal static unsafe StringKeyMapNode* StringKeyMapDataEnd(StringKeyMapData* data)
    {
        return (StringKeyMapNode*)((byte*)data + MapHeaderOffset);
    }

    internal static unsafe IntKeyMapNode* IntKeyMapDataEnd(IntKeyMapData* data)
    {
        return (IntKeyMapNode*)((byte*)data + MapHeaderOffset);
    }

    /// <summary>
    /// Same two-step exact match as the int maps, with QStringLess as the only ordering: keys count
    /// as equal when neither is less than the other.
    /// </summary>
    internal static unsafe StringKeyMapNode* StringKeyMapDataFindNode(StringKeyMapData* data, QString* key)
    {
        StringKeyMapNode* root = (StringKeyMapNode*)*(int*)((byte*)data + MapRootOffset);
        if (root != null)
        {
            StringKeyMapNode* lower = StringKeyMapNodeLowerBound(root, key);
            if (lower != null && !QStringLess(key, (QString*)((byte*)lower + NodeKeyOffset)))
                return lower;
        }
        return null;
    }

    /// <summary>
    /// The search key is dereferenced inside the match test, so key must stay valid for the whole
    /// call.
    /// </summary>
    internal static unsafe IntKeyMapNode* IntKeyMapDataFindNode(IntKeyMapData* data, int* key)
    {
        IntKeyMapNode* root = (IntKeyMapNode*)*(int*)((byte*)data + MapRootOffset);
        if (root != null)
        {
            IntKeyMapNode* lower = IntKeyMapNodeLowerBound(root, key);
            if (lower != null && !(*key < *(int*)((byte*)lower + NodeKeyOffset)))
                return lower;
        }
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ApplyChangesMapKeyLess(alohacom.ApplyChangesStrategy.Id* key1, alohacom.ApplyChangesStrategy.Id* key2)
    {
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Descends from node. When the current key is not less than the search key, that node is
    /// remembered and the walk goes left to look for a smaller candidate; otherwise it goes right.
    /// The result is the node with the smallest key that is not below the search key, or null when
    /// every key is smaller. Example with root 5, left child 3 and key 4: 5 is remembered, 3 &lt; 4
    /// goes right to null, and the result is 5.
    /// </summary>
    internal static unsafe ApplyChangesMapNode* ApplyChangesMapNodeLowerBound(ApplyChangesMapNode* node, alohacom.ApplyChangesStrategy.Id* key)
    {
        ApplyChangesMapNode* current = node;
        ApplyChangesMapNode* last = null;
        if (node != null)
        {
            // The search key is read once before the loop, because it does not change during the
            // walk.
            int keyValue = *(int*)key;
            do
            {
                if (!(*(int*)((byte*)current + NodeKeyOffset) < keyValue))
                {
                    last = current;
                    current = (ApplyChangesMapNode*)*(int*)((byte*)current + NodeLeftOffset);
                }
                else
                {
                    current = (ApplyChangesMapNode*)*(int*)((byte*)current + NodeRightOffset);
                }
            }
            while (current != null);
        }
        return last;
    }

    /// <summary>
    /// Walks the range from from up to to in 4-byte steps and overwrites each element with the
    /// InvalidId sentinel. The storage itself stays allocated; releasing it is up to the vector
    /// free helpers.
    /// </summary>
    internal static unsafe void ApplyChangesVectorDestruct(ApplyChangesVector* vector, alohacom.ApplyChangesStrategy* from, alohacom.ApplyChangesStrategy* to)
    {
        while (from != to)
        {
            alohacom.ApplyChangesStrategy* element = from;
            // The cursor advances before the element is handled, so the continue below still moves
            // on to the next element.
            from = (alohacom.ApplyChangesStrategy*)((byte*)from + ElementSize);
            bool destroyed = false;
            try
            {
                // A null element is skipped without writing.
                if (element == null)
                {
                    destroyed = true;
                    continue;
                }
                *(int*)element = InvalidId;
                destroyed = true;
            }
            finally
            {
                if (!destroyed)
                    @delete((void*)element, (void*)element);
            }
        }
    }

    internal static unsafe StringKeyMapNode* StringKeyMapDataRoot(StringKeyMapData* data)
    {
        // Reads the header's left slot, which is null for an empty map.
        return (StringKeyMapNode*)*(int*)((byte*)data + MapRootOffset);
    }

    internal static unsafe IntKeyMapNode* IntKeyMapDataRoot(IntKeyMapData* data)
    {
        return (IntKeyMapNode*)*(int*)((byte*)data + MapRootOffset);
    }

    /// <summary>
    /// Same descent as the int walk, ordered by QStringLess. The node key is the left operand, so a
    /// node is remembered when its key is not less than the search key.
    /// </summary>
    internal static unsafe StringKeyMapNode* StringKeyMapNodeLowerBound(StringKeyMapNode* node, QString* key)
    {
        StringKeyMapNode* current = node;
        StringKeyMapNode* last = null;
        if (node != null)
        {
            do
            {
                if (!QStringLess((QString*)((byte*)current + NodeKeyOffset), key))
                {
                    last = current;
                    current = (StringKeyMapNode*)*(int*)((byte*)current + NodeLeftOffset);
                }
                else
                {
                    current = (StringKeyMapNode*)*(int*)((byte*)current + NodeRightOffset);
                }
            }
            while (current != null);
        }
        return last;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringKeyMapKeyLess(QString* key1, QString* key2)
    {
        // The string tree's strict ordering; the string lower-bound walk and exact-match test call
        // QStringLess directly with the same meaning.
        return QStringLess(key1, key2);
    }

    /// <summary>
    /// Integer form of the lower-bound walk. It returns null for a null start node or when all keys
    /// are smaller.
    /// </summary>
    internal static unsafe IntKeyMapNode* IntKeyMapNodeLowerBound(IntKeyMapNode* node, int* key)
    {
        IntKeyMapNode* current = node;
        IntKeyMapNode* last = null;
        if (node != null)
        {
            int keyValue = *key;
            do
            {
                if (!(*(int*)((byte*)current + NodeKeyOffset) < keyValue))
                {
                    last = current;
                    current = (IntKeyMapNode*)*(int*)((byte*)current + NodeLeftOffset);
                }
                else
                {
                    current = (IntKeyMapNode*)*(int*)((byte*)current + NodeRightOffset);
                }
            }
            while (current != null);
        }
        return last;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IntKeyMapKeyLess(int* key1, int* key2)
    {
        // Plain signed comparison, the same ordering that IntKeyMapNodeLowerBound uses inline.
        return *key1 < *key2;
    }

    internal static unsafe StringKeyMapNode* StringKeyMapNodeLeft(StringKeyMapNode* node)
    {
        // Left-child read at byte 4; null marks the end of a left path.
        return (StringKeyMapNode*)*(int*)((byte*)node + NodeLeftOffset);
    }

    internal static unsafe StringKeyMapNode* StringKeyMapNodeRight(StringKeyMapNode* node)
    {
        return (StringKeyMapNode*)*(int*)((byte*)node + NodeRightOffset);
    }

    internal static unsafe IntKeyMapNode* IntKeyMapNodeLeft(IntKeyMapNode* node)
    {
        // Left-child read for int-keyed nodes; same layout as the other node types.
        return (IntKeyMapNode*)*(int*)((byte*)node + NodeLeftOffset);
    }

    internal static unsafe IntKeyMapNode* IntKeyMapNodeRight(IntKeyMapNode* node)
    {
        return (IntKeyMapNode*)*(int*)((byte*)node + NodeRightOffset);
    }

    /// <summary>
    /// The registry teardown always runs first. Bit 0 of flags then decides whether the registry's
    /// storage is also released. The same pointer is returned either way, and after a release it
    /// must not be dereferenced.
    /// </summary>
    internal static unsafe void* CommunicationErrorsRegistryDelete(alohacom.CommunicationErrors.Registry* registry, uint flags)
    {
        CommunicationErrorsRegistryDestruct(registry);
        if ((flags & 1u) != 0u)
            @delete((void*)registry);
        return (void*)registry;
    }

    /// <summary>
    /// Stores the id as the wrapper's only int field and returns the wrapper pointer so calls can
    /// be chained.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors* CommunicationErrorsConstruct(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors.Id id)
    {
        *(int*)errors = (int)id;
        return errors;
    }

    /// <summary>
    /// Default construction marks the wrapper as unset, so CommunicationErrorsIsValid reports false
    /// until an id is stored.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors* CommunicationErrorsConstruct(alohacom.CommunicationErrors* errors)
    {
        *(int*)errors = InvalidId;
        return errors;
    }

    /// <summary>
    /// Copies the id into the wrapper. The return value is the source id pointer, not the wrapper.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors.Id* CommunicationErrorsAssign(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors.Id* assign)
    {
        *(int*)errors = *(int*)assign;
        return assign;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsIsValid(alohacom.CommunicationErrors* errors)
    {
        // Only the sentinel counts as invalid; every other int, including 0 and other negative
        // values, is valid.
        return *(int*)errors != InvalidId;
    }

    /// <summary>
    /// Overwrites the id with no validity check, so even the sentinel can be set this way.
    /// </summary>
    internal static unsafe void CommunicationErrorsSet(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors.Id id)
    {
        *(int*)errors = (int)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsEquals(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors* compare)
    {
        // Compares raw ints, so two unset wrappers that both hold the sentinel compare equal.
        return *(int*)errors == *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsEquals(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors.Id* id)
    {
        return *(int*)errors == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsNotEquals(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors* compare)
    {
        return *(int*)errors != *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsNotEquals(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors.Id* id)
    {
        return *(int*)errors != *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsLess(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors* compare)
    {
        // Signed ordering. The sentinel is negative, so an unset wrapper sorts before any wrapper
        // with a non-negative id.
        return *(int*)errors < *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsLessOrEqual(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors* compare)
    {
        // Written as not-greater, which for ints is the same as less-or-equal.
        return !(*(int*)errors > *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsGreater(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors* compare)
    {
        return *(int*)errors > *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsGreaterOrEqual(alohacom.CommunicationErrors* errors, alohacom.CommunicationErrors* compare)
    {
        // Written as not-less, which for ints is the same as greater-or-equal.
        return !(*(int*)errors < *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.CommunicationErrors.Id* id, alohacom.CommunicationErrors* value)
    {
        // Mirror of the wrapper-to-id comparison with the operands swapped, so an id can stand on
        // the left-hand side.
        return *(int*)value == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.CommunicationErrors.Id* id, alohacom.CommunicationErrors* value)
    {
        return *(int*)value != *(int*)id;
    }

    internal static unsafe alohacom.CommunicationErrors.Id CommunicationErrorsItemId(alohacom.CommunicationErrors.Item* item)
    {
        // Reads the item's id from byte 12, the same offset a map node uses for its key.
        return (alohacom.CommunicationErrors.Id)(*(int*)((byte*)item + NodeKeyOffset));
    }

    internal static unsafe uint qHash(alohacom.CommunicationErrors* value)
    {
        // The hash is whatever CommunicationErrorsValue returns, reinterpreted as unsigned. For
        // example, -1 becomes 4294967295, and equal values always give equal hashes.
        return (uint)CommunicationErrorsValue(value);
    }

    /// <summary>
    /// The pointer wrapper holds only the registry address in its first word; this call does no
    /// counting or ownership bookkeeping.
    /// </summary>
    internal static unsafe boost.CommunicationErrorsRegistryPtr* CommunicationErrorsRegistryPtrInit(boost.CommunicationErrorsRegistryPtr* pointer, alohacom.CommunicationErrors.Registry* registry)
    {
        *(int*)pointer = (int)registry;
        return pointer;
    }

    internal static unsafe alohacom.CommunicationErrors.Registry* CommunicationErrorsRegistryPtrGet(boost.CommunicationErrorsRegistryPtr* pointer)
    {
        // Returns the stored address as is; a wrapper that was never initialized gives whatever
        // its first word holds.
        return (alohacom.CommunicationErrors.Registry*)*(int*)pointer;
    }

    /// <summary>
    /// The detach call runs first, and only afterwards is the data pointer read. The returned node
    /// therefore belongs to whichever block the map holds after that call. An empty map yields the
    /// header, so begin equals end.
    /// </summary>
    internal static unsafe CommunicationErrorsMap.iterator* CommunicationErrorsMapBegin(CommunicationErrorsMap* map, CommunicationErrorsMap.iterator* result)
    {
        CommunicationErrorsMapDetach(map);
        CommunicationErrorsMapData* data = (CommunicationErrorsMapData*)*(int*)map;
        CommunicationErrorsMapNode* node;
        // The cached leftmost pointer at byte 20 is used only when a root exists.
        if (*(int*)((byte*)data + MapRootOffset) != 0)
            node = (CommunicationErrorsMapNode*)*(int*)((byte*)data + MapFirstNodeOffset);
        else
            node = (CommunicationErrorsMapNode*)((byte*)data + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Const begin skips the detach and reads the current block directly, so it never changes the
    /// map.
    /// </summary>
    internal static unsafe CommunicationErrorsMap.const_iterator* CommunicationErrorsMapBegin(CommunicationErrorsMap* map, CommunicationErrorsMap.const_iterator* result)
    {
        CommunicationErrorsMapData* data = (CommunicationErrorsMapData*)*(int*)map;
        CommunicationErrorsMapNode* node;
        if (*(int*)((byte*)data + MapRootOffset) != 0)
            node = (CommunicationErrorsMapNode*)*(int*)((byte*)data + MapFirstNodeOffset);
        else
            node = (CommunicationErrorsMapNode*)((byte*)data + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Detaches for the same reason as the non-const begin, so begin and end taken from a non-const
    /// map point into the same block.
    /// </summary>
    internal static unsafe CommunicationErrorsMap.iterator* CommunicationErrorsMapEnd(CommunicationErrorsMap* map, CommunicationErrorsMap.iterator* result)
    {
        CommunicationErrorsMapDetach(map);
        *(int*)result = *(int*)map + MapHeaderOffset;
        return result;
    }

    /// <summary>
    /// Const end needs no detach; it is just the header address inside the current block.
    /// </summary>
    internal static unsafe CommunicationErrorsMap.const_iterator* CommunicationErrorsMapEnd(CommunicationErrorsMap* map, CommunicationErrorsMap.const_iterator* result)
    {
        *(int*)result = *(int*)map + MapHeaderOffset;
        return result;
    }

    internal static unsafe alohacom.CommunicationErrors.Item** CommunicationErrorsMapIteratorValue(CommunicationErrorsMap.iterator* iterator)
    {
        return (alohacom.CommunicationErrors.Item**)(*(int*)iterator + NodeValueOffset);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsMapIteratorNotEquals(CommunicationErrorsMap.iterator* iterator, CommunicationErrorsMap.iterator* other)
    {
        // Iterators compare by node address only. A loop ends when the address reaches the header
        // returned by end.
        return *(int*)iterator != *(int*)other;
    }

    /// <summary>
    /// Gives the address of the value slot at byte 16; callers dereference it once to get the item
    /// pointer.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors.Item** CommunicationErrorsMapConstIteratorValue(CommunicationErrorsMap.const_iterator* iterator)
    {
        return (alohacom.CommunicationErrors.Item**)(*(int*)iterator + NodeValueOffset);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsMapConstIteratorNotEquals(CommunicationErrorsMap.const_iterator* iterator, CommunicationErrorsMap.const_iterator* other)
    {
        return *(int*)iterator != *(int*)other;
    }

    /// <summary>
    /// Stores the node address as the iterator's only word. A null node gives an iterator that is
    /// neither begin nor end.
    /// </summary>
    internal static unsafe CommunicationErrorsMap.iterator* CommunicationErrorsMapIteratorInit(CommunicationErrorsMap.iterator* iterator, CommunicationErrorsMapNode* node)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal static unsafe CommunicationErrorsMap.const_iterator* CommunicationErrorsMapConstIteratorInit(CommunicationErrorsMap.const_iterator* iterator, CommunicationErrorsMapNode* node)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapDataEnd(CommunicationErrorsMapData* data)
    {
        // The header address inside the block, used as the end position by every iterator over
        // this map.
        return (CommunicationErrorsMapNode*)((byte*)data + MapHeaderOffset);
    }

    /// <summary>
    /// Same empty check as the map-level begin, but with no detach: a zero root gives the header,
    /// otherwise the cached leftmost node.
    /// </summary>
    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapDataBegin(CommunicationErrorsMapData* data)
    {
        if (*(int*)((byte*)data + MapRootOffset) != 0)
            return (CommunicationErrorsMapNode*)*(int*)((byte*)data + MapFirstNodeOffset);
        return (CommunicationErrorsMapNode*)((byte*)data + MapHeaderOffset);
    }

    /// <summary>
    /// Tears down a whole map block. When a root exists, it walks the tree, then releases every
    /// node starting from the root with alignment 4. The data block itself is freed last, because
    /// the root pointer is read from it.
    /// </summary>
    internal static unsafe void CommunicationErrorsMapDataDestroy(CommunicationErrorsMapData* data)
    {
        int root = *(int*)((byte*)data + MapRootOffset);
        if (root != 0)
        {
            CommunicationErrorsMapNodeDestroySubTree((CommunicationErrorsMapNode*)root);
            MapDataFreeTree((QMapDataBase*)data, (QMapNodeBase*)*(int*)((byte*)data + MapRootOffset), 4);
        }
        MapDataFreeData((QMapDataBase*)data);
    }

    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapNodeNext(CommunicationErrorsMapNode* node)
    {
        // In-order successor through the shared node routine; the cast only retypes the pointer.
        // The last real node steps to the header.
        return (CommunicationErrorsMapNode*)NodeNext((QMapNodeBase*)node);
    }

    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapNodePrevious(CommunicationErrorsMapNode* node)
    {
        // In-order predecessor. Stepping back from the header reaches the largest key.
        return (CommunicationErrorsMapNode*)NodePrevious((QMapNodeBase*)node);
    }

    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapDataRoot(CommunicationErrorsMapData* data)
    {
        // The root lives in the header's left slot at byte 12; zero means the map is empty.
        return (CommunicationErrorsMapNode*)*(int*)((byte*)data + MapRootOffset);
    }

    /// <summary>
    /// Returns null when the key is absent, which cannot be told apart from a stored null item.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors.Item* CommunicationErrorsMapValue(CommunicationErrorsMap* map, alohacom.CommunicationErrors.Id* key)
    {
        CommunicationErrorsMapNode* node = CommunicationErrorsMapDataFindNode((CommunicationErrorsMapData*)*(int*)map, key);
        int value;
        if (node != null)
            value = *(int*)((byte*)node + NodeValueOffset);
        else
            value = 0;
        return (alohacom.CommunicationErrors.Item*)value;
    }

    internal static unsafe void CommunicationErrorsVectorFreeData(CommunicationErrorsVector* vector, CommunicationErrorsVectorData* data)
    {
        ArrayDataPointer((QArrayData*)data);
        ArrayDataPointer((QArrayData*)data);
        // Releases the block with size and alignment 4, matching
        // CommunicationErrorsVectorDataAllocate. The elements are not visited.
        ArrayDataDeallocate((QArrayData*)data, 4u, 4u);
    }

    /// <summary>
    /// Same traversal as the other subtree walk: recursion only on left children, with a loop down
    /// right children.
    /// </summary>
    internal static unsafe void CommunicationErrorsMapNodeDestroySubTree(CommunicationErrorsMapNode* node)
    {
        while (true)
        {
            CommunicationErrorsMapNode* left = (CommunicationErrorsMapNode*)*(int*)((byte*)node + NodeLeftOffset);
            if (left != null)
                CommunicationErrorsMapNodeDestroySubTree(left);
            CommunicationErrorsMapNode* right = (CommunicationErrorsMapNode*)*(int*)((byte*)node + NodeRightOffset);
            if (right == null)
                break;
            node = right;
        }
    }

    /// <summary>
    /// Same address computation as CommunicationErrorsMapIteratorValue; the iterator must point at
    /// a real node.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors.Item** CommunicationErrorsMapIteratorValuePointer(CommunicationErrorsMap.iterator* iterator)
    {
        return (alohacom.CommunicationErrors.Item**)(*(int*)iterator + NodeValueOffset);
    }

    /// <summary>
    /// The return-slot argument is not used; the element storage start comes from the array data.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors* CommunicationErrorsVectorDataBegin(CommunicationErrorsVectorData* data, alohacom.CommunicationErrors* returnSlot)
    {
        return (alohacom.CommunicationErrors*)ArrayDataPointer((QArrayData*)data);
    }

    internal static unsafe alohacom.CommunicationErrors* CommunicationErrorsVectorDataEnd(CommunicationErrorsVectorData* data, alohacom.CommunicationErrors* returnSlot)
    {
        alohacom.CommunicationErrors* begin = (alohacom.CommunicationErrors*)ArrayDataPointer((QArrayData*)data);
        // Example: count 2 and storage at address 400 give 400 + 2 * 4 = 408, just past the second
        // wrapper.
        return (alohacom.CommunicationErrors*)(*(int*)((byte*)data + ArraySizeOffset) * ElementSize + (int)begin);
    }

    internal static unsafe void CommunicationErrorsVectorDeallocate(QArrayData* data)
    {
        ArrayDataDeallocate(data, 4u, 4u);
    }

    /// <summary>
    /// Returns a fresh empty block; its root stays zero until a node is inserted.
    /// </summary>
    internal static unsafe CommunicationErrorsMapData* CommunicationErrorsMapDataCreate()
    {
        return (CommunicationErrorsMapData*)MapDataCreate();
    }

    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapNodeLeft(CommunicationErrorsMapNode* node)
    {
        return (CommunicationErrorsMapNode*)*(int*)((byte*)node + NodeLeftOffset);
    }

    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapNodeRight(CommunicationErrorsMapNode* node)
    {
        return (CommunicationErrorsMapNode*)*(int*)((byte*)node + NodeRightOffset);
    }

    internal static unsafe alohacom.CommunicationErrors* CommunicationErrorsVectorDataPointer(CommunicationErrorsVectorData* data)
    {
        return (alohacom.CommunicationErrors*)ArrayDataPointer((QArrayData*)data);
    }

    /// <summary>
    /// A present key returns its stored item. A missing key returns the item read through
    /// defaultValue, which is only dereferenced in that case.
    /// </summary>
    internal static unsafe alohacom.CommunicationErrors.Item* CommunicationErrorsMapValueOrDefault(CommunicationErrorsMap* map, alohacom.CommunicationErrors.Id* key, alohacom.CommunicationErrors.Item** defaultValue)
    {
        CommunicationErrorsMapNode* node = CommunicationErrorsMapDataFindNode((CommunicationErrorsMapData*)*(int*)map, key);
        int value;
        if (node != null)
            value = *(int*)((byte*)node + NodeValueOffset);
        else
            value = *(int*)defaultValue;
        return (alohacom.CommunicationErrors.Item*)value;
    }

    /// <summary>
    /// The lower bound is accepted only when the search id is not below its key, which means they
    /// are equal; any other result gives null.
    /// </summary>
    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapDataFindNode(CommunicationErrorsMapData* data, alohacom.CommunicationErrors.Id* key)
    {
        CommunicationErrorsMapNode* root = (CommunicationErrorsMapNode*)*(int*)((byte*)data + MapRootOffset);
        if (root != null)
        {
            CommunicationErrorsMapNode* lower = CommunicationErrorsMapNodeLowerBound(root, key);
            if (lower != null && !(*(int*)key < *(int*)((byte*)lower + NodeKeyOffset)))
                return lower;
        }
        return null;
    }

    /// <summary>
    /// Recursive deep copy into data. Each copy takes the source key, value and color, and its
    /// children are copied and linked back to it.
    /// </summary>
    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapNodeCopy(CommunicationErrorsMapNode* node, CommunicationErrorsMapData* data)
    {
        CommunicationErrorsMapNode* copy = CommunicationErrorsMapDataCreateNode(data, (alohacom.CommunicationErrors.Id*)((byte*)node + NodeKeyOffset), (alohacom.CommunicationErrors.Item**)((byte*)node + NodeValueOffset), null, false);
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)node));
        CommunicationErrorsMapNode* left = (CommunicationErrorsMapNode*)*(int*)((byte*)node + NodeLeftOffset);
        if (left != null)
        {
            CommunicationErrorsMapNode* leftCopy = CommunicationErrorsMapNodeCopy(left, data);
            *(int*)((byte*)copy + NodeLeftOffset) = (int)leftCopy;
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((byte*)copy + NodeLeftOffset) = 0;
        }
        CommunicationErrorsMapNode* right = (CommunicationErrorsMapNode*)*(int*)((byte*)node + NodeRightOffset);
        if (right != null)
        {
            CommunicationErrorsMapNode* rightCopy = CommunicationErrorsMapNodeCopy(right, data);
            *(int*)((byte*)copy + NodeRightOffset) = (int)rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((byte*)copy + NodeRightOffset) = 0;
        }
        return copy;
    }

    internal static unsafe void CommunicationErrorsVectorDestructTrivial(CommunicationErrorsVector* vector, alohacom.CommunicationErrors* from, alohacom.CommunicationErrors* to)
    {
    }

    /// <summary>
    /// Element size and alignment are both 4, the size of one wrapper's int field.
    /// </summary>
    internal static unsafe CommunicationErrorsVectorData* CommunicationErrorsVectorDataAllocate(uint capacity, QArrayDataAllocationOptions options)
    {
        return (CommunicationErrorsVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommunicationErrorsMapKeyLess(alohacom.CommunicationErrors.Id* key1, alohacom.CommunicationErrors.Id* key2)
    {
        // Strict ordering on the raw ids; the sentinel, being negative, sorts ahead of
        // non-negative ids.
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Lower-bound walk over error ids. Example with keys 10, 20, 30 rooted at 20 and search 25: 20
    /// &lt; 25 goes right to 30, which is remembered, then left is null, so the result is 30.
    /// </summary>
    internal static unsafe CommunicationErrorsMapNode* CommunicationErrorsMapNodeLowerBound(CommunicationErrorsMapNode* node, alohacom.CommunicationErrors.Id* key)
    {
        CommunicationErrorsMapNode* current = node;
        CommunicationErrorsMapNode* last = null;
        if (node != null)
        {
            int keyValue = *(int*)key;
            do
            {
                if (!(*(int*)((byte*)current + NodeKeyOffset) < keyValue))
                {
                    last = current;
                    current = (CommunicationErrorsMapNode*)*(int*)((byte*)current + NodeLeftOffset);
                }
                else
                {
                    current = (CommunicationErrorsMapNode*)*(int*)((byte*)current + NodeRightOffset);
                }
            }
            while (current != null);
        }
        return last;
    }

    /// <summary>
    /// Resets each wrapper in the range to the unset sentinel, moving in 4-byte steps; afterwards
    /// IsValid reports false for each one.
    /// </summary>
    internal static unsafe void CommunicationErrorsVectorDestruct(CommunicationErrorsVector* vector, alohacom.CommunicationErrors* from, alohacom.CommunicationErrors* to)
    {
        while (from != to)
        {
            alohacom.CommunicationErrors* element = from;
            from = (alohacom.CommunicationErrors*)((byte*)from + ElementSize);
            bool destroyed = false;
            try
            {
                if (element == null)
                {
                    destroyed = true;
                    continue;
                }
                *(int*)element = InvalidId;
                destroyed = true;
            }
            finally
            {
                if (!destroyed)
                    @delete((void*)element, (void*)element);
            }
        }
    }

    /// <summary>
    /// Runs the registry teardown, then frees the storage only when bit 0 of flags is set; the same
    /// pointer is returned either way.
    /// </summary>
    internal static unsafe void* ConnectionErrorsRegistryDelete(alohacom.ConnectionErrors.Registry* registry, uint flags)
    {
        ConnectionErrorsRegistryDestruct(registry);
        if ((flags & 1u) != 0u)
            @delete((void*)registry);
        return (void*)registry;
    }

    /// <summary>
    /// Stores the given id directly, with no check against the sentinel.
    /// </summary>
    internal static unsafe alohacom.ConnectionErrors* ConnectionErrorsConstruct(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors.Id id)
    {
        *(int*)errors = (int)id;
        return errors;
    }

    /// <summary>
    /// Starts out unset: ConnectionErrorsIsValid returns false until another id is stored.
    /// </summary>
    internal static unsafe alohacom.ConnectionErrors* ConnectionErrorsConstruct(alohacom.ConnectionErrors* errors)
    {
        *(int*)errors = InvalidId;
        return errors;
    }

    /// <summary>
    /// The source id pointer is returned, not the wrapper.
    /// </summary>
    internal static unsafe alohacom.ConnectionErrors.Id* ConnectionErrorsAssign(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors.Id* assign)
    {
        *(int*)errors = *(int*)assign;
        return assign;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsIsValid(alohacom.ConnectionErrors* errors)
    {
        // Valid means any value other than the sentinel, including zero.
        return *(int*)errors != InvalidId;
    }

    internal static unsafe void ConnectionErrorsSet(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors.Id id)
    {
        *(int*)errors = (int)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsEquals(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors* compare)
    {
        // Raw int equality; two unset wrappers are equal to each other.
        return *(int*)errors == *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsEquals(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors.Id* id)
    {
        return *(int*)errors == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsNotEquals(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors* compare)
    {
        return *(int*)errors != *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsNotEquals(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors.Id* id)
    {
        return *(int*)errors != *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsLess(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors* compare)
    {
        // Signed ordering, so an unset wrapper sorts before any non-negative id.
        return *(int*)errors < *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsLessOrEqual(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors* compare)
    {
        // Expressed as not-greater, equivalent to less-or-equal for ints.
        return !(*(int*)errors > *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsGreater(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors* compare)
    {
        return *(int*)errors > *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsGreaterOrEqual(alohacom.ConnectionErrors* errors, alohacom.ConnectionErrors* compare)
    {
        return !(*(int*)errors < *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.ConnectionErrors.Id* id, alohacom.ConnectionErrors* value)
    {
        // Operand-swapped form of ConnectionErrorsEquals for an id on the left.
        return *(int*)value == *(int*)id;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.ConnectionErrors.Id* id, alohacom.ConnectionErrors* value)
    {
        return *(int*)value != *(int*)id;
    }

    internal static unsafe alohacom.ConnectionErrors.Id ConnectionErrorsItemId(alohacom.ConnectionErrors.Item* item)
    {
        // The id sits at byte 12 of the item, the same offset as a map node key.
        return (alohacom.ConnectionErrors.Id)(*(int*)((byte*)item + NodeKeyOffset));
    }

    internal static unsafe uint qHash(alohacom.ConnectionErrors* value)
    {
        // Hash equals ConnectionErrorsValue's result cast to unsigned, so equal values hash alike.
        return (uint)ConnectionErrorsValue(value);
    }

    /// <summary>
    /// Holds just the registry address in the wrapper's first word; nothing else is recorded.
    /// </summary>
    internal static unsafe boost.ConnectionErrorsRegistryPtr* ConnectionErrorsRegistryPtrInit(boost.ConnectionErrorsRegistryPtr* pointer, alohacom.ConnectionErrors.Registry* registry)
    {
        *(int*)pointer = (int)registry;
        return pointer;
    }

    internal static unsafe alohacom.ConnectionErrors.Registry* ConnectionErrorsRegistryPtrGet(boost.ConnectionErrorsRegistryPtr* pointer)
    {
        return (alohacom.ConnectionErrors.Registry*)*(int*)pointer;
    }

    /// <summary>
    /// Detaches before the data pointer is read, so the result points into the block the map owns
    /// after detaching. With a zero root it yields the header, and begin equals end.
    /// </summary>
    internal static unsafe ConnectionErrorsMap.iterator* ConnectionErrorsMapBegin(ConnectionErrorsMap* map, ConnectionErrorsMap.iterator* result)
    {
        ConnectionErrorsMapDetach(map);
        ConnectionErrorsMapData* data = (ConnectionErrorsMapData*)*(int*)map;
        ConnectionErrorsMapNode* node;
        if (*(int*)((byte*)data + MapRootOffset) != 0)
            node = (ConnectionErrorsMapNode*)*(int*)((byte*)data + MapFirstNodeOffset);
        else
            node = (ConnectionErrorsMapNode*)((byte*)data + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Const begin reads the block without detaching and leaves the map untouched.
    /// </summary>
    internal static unsafe ConnectionErrorsMap.const_iterator* ConnectionErrorsMapBegin(ConnectionErrorsMap* map, ConnectionErrorsMap.const_iterator* result)
    {
        ConnectionErrorsMapData* data = (ConnectionErrorsMapData*)*(int*)map;
        ConnectionErrorsMapNode* node;
        if (*(int*)((byte*)data + MapRootOffset) != 0)
            node = (ConnectionErrorsMapNode*)*(int*)((byte*)data + MapFirstNodeOffset);
        else
            node = (ConnectionErrorsMapNode*)((byte*)data + MapHeaderOffset);
        *(int*)result = (int)node;
        return result;
    }

    /// <summary>
    /// Detaches like the non-const begin, so a begin and end pair from the same map share one
    /// block.
    /// </summary>
    internal static unsafe ConnectionErrorsMap.iterator* ConnectionErrorsMapEnd(ConnectionErrorsMap* map, ConnectionErrorsMap.iterator* result)
    {
        ConnectionErrorsMapDetach(map);
        *(int*)result = *(int*)map + MapHeaderOffset;
        return result;
    }

    /// <summary>
    /// No detach is needed: end is the header address inside the current block.
    /// </summary>
    internal static unsafe ConnectionErrorsMap.const_iterator* ConnectionErrorsMapEnd(ConnectionErrorsMap* map, ConnectionErrorsMap.const_iterator* result)
    {
        *(int*)result = *(int*)map + MapHeaderOffset;
        return result;
    }

    /// <summary>
    /// Address of the value slot at byte 16; valid only for an iterator on a real node.
    /// </summary>
    internal static unsafe alohacom.ConnectionErrors.Item** ConnectionErrorsMapIteratorValue(ConnectionErrorsMap.iterator* iterator)
    {
        return (alohacom.ConnectionErrors.Item**)(*(int*)iterator + NodeValueOffset);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsMapIteratorNotEquals(ConnectionErrorsMap.iterator* iterator, ConnectionErrorsMap.iterator* other)
    {
        // Address comparison only; loops stop when the iterator reaches the header.
        return *(int*)iterator != *(int*)other;
    }

    internal static unsafe alohacom.ConnectionErrors.Item** ConnectionErrorsMapConstIteratorValue(ConnectionErrorsMap.const_iterator* iterator)
    {
        return (alohacom.ConnectionErrors.Item**)(*(int*)iterator + NodeValueOffset);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnectionErrorsMapConstIteratorNotEquals(ConnectionErrorsMap.const_iterator* iterator, ConnectionErrorsMap.const_iterator* other)
    {
        return *(int*)iterator != *(int*)other;
    }

    /// <summary>
    /// Stores the node address as the iterator's only word and returns the same iterator pointer.
    /// </summary>
    internal static unsafe ConnectionErrorsMap.iterator* ConnectionErrorsMapIteratorInit(ConnectionErrorsMap.iterator* iterator, ConnectionErrorsMapNode* node)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }
}
