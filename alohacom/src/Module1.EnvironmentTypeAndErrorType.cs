/*
 * Gives three 4-byte id wrappers (environment type, error type and fitting mode) value behaviour,
 * and backs the ordered maps and arrays that hold them, all through raw pointer offsets. Each
 * wrapper is one int at offset 0: equality, ordering and the id-first comparisons all read that
 * int, and hashing casts a value helper's result to unsigned. The environment and error types get
 * matching tree helpers: a map points to a data block whose header node sits at +8, root at +12
 * and begin node at +20, and each node holds left +4, right +8, key +12 and item pointer +16. A
 * lookup runs FindNode, then NodeLowerBound, then reads the item at +16, while mutable begin and
 * end call the detach helper before reading the data pointer. Pointers are read and written as
 * 32-bit ints, so these offsets hold only for a 4-byte pointer size.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Two wrappers are equal exactly when the ints at their offset 0 match, so two values that
    /// both hold InvalidId also compare equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeEquals(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType* compare)
    {
        bool result;
        if (*(int*)self == *(int*)compare)
            result = true;
        else
            result = false;
        return result;
    }

    /// <summary>
    /// The id overload reads the id's first 4 bytes as an int with no conversion or validity check,
    /// so an id equal to InvalidId matches an unset value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeEquals(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType.Id* id)
    {
        bool result;
        if (*(int*)self == *(int*)id)
            result = true;
        else
            result = false;
        return result;
    }

    /// <summary>
    /// The exact negation of EnvironmentTypeEquals on the same two ints, so for every pair exactly
    /// one of the two returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeNotEquals(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType* compare)
    {
        bool result;
        if (*(int*)self == *(int*)compare)
            result = false;
        else
            result = true;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeNotEquals(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType.Id* id)
    {
        bool result;
        if (*(int*)self == *(int*)id)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Signed comparison of the stored ints, so a value holding InvalidId, which is -1234567,
    /// orders before any id of 0 or more.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeLess(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType* compare)
    {
        return *(int*)self < *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeLessOrEqual(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType* compare)
    {
        // "Not greater" written out as <=; EnvironmentTypeGreaterOrEqual below is >= in the same way.
        return !(*(int*)self > *(int*)compare);
    }

    /// <summary>
    /// Strict: equal ints give false here, while EnvironmentTypeGreaterOrEqual gives true for the
    /// same pair.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeGreater(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType* compare)
    {
        return *(int*)self > *(int*)compare;
    }

    /// <summary>
    /// For 3 against 5 the inner test 3 &lt; 5 is true, so the result is false; for 5 against 5 it
    /// is false, so the result is true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeGreaterOrEqual(alohacom.EnvironmentType* self,
        alohacom.EnvironmentType* compare)
    {
        return !(*(int*)self < *(int*)compare);
    }

    /// <summary>
    /// The same int comparison with the id on the left; both ints are read the same way, so
    /// argument order never changes the answer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.EnvironmentType.Id* id,
        alohacom.EnvironmentType* value)
    {
        bool result;
        if (*(int*)value == *(int*)id)
            result = true;
        else
            result = false;
        return result;
    }

    /// <summary>
    /// Negation of the id-first IdEquals, kept separate so either operand order has both operators.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.EnvironmentType.Id* id,
        alohacom.EnvironmentType* value)
    {
        bool result;
        if (*(int*)value == *(int*)id)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// An item keeps its id as an int 12 bytes in; that int is cast straight to the id enum with no
    /// range check.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Id EnvironmentTypeItemId(alohacom.EnvironmentType.Item* item)
    {
        return (alohacom.EnvironmentType.Id)(*(int*)((nint)item + 12));
    }

    /// <summary>
    /// The result of EnvironmentTypeValue is cast unchecked to uint, so values giving equal ints
    /// always hash equal, and -1 would hash to 4294967295.
    /// </summary>
    internal static unsafe uint qHash(alohacom.EnvironmentType* value)
    {
        return (uint)EnvironmentTypeValue(value);
    }

    /// <summary>
    /// Stores the raw registry pointer in the holder without taking or releasing any other
    /// reference; GetEnvironmentTypeRegistry reads it back unchanged.
    /// </summary>
    internal static unsafe boost.EnvironmentTypeRegistryPtr* InitEnvironmentTypeRegistryPtr(boost.EnvironmentTypeRegistryPtr* pointer, alohacom.EnvironmentType.Registry* p) {
        *(alohacom.EnvironmentType.Registry**)pointer = p;
        // Returns the holder, not the registry pointer that was stored in it.
        return pointer;
    }

    /// <summary>
    /// Gives back exactly the pointer InitEnvironmentTypeRegistryPtr stored, null included; reading
    /// it neither adds nor drops a reference.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Registry* GetEnvironmentTypeRegistry(boost.EnvironmentTypeRegistryPtr* pointer) {
        return *(alohacom.EnvironmentType.Registry**)pointer;
    }

    /// <summary>
    /// Mutable begin reads the map's data pointer only after EnvironmentTypeMapDetach, so the node
    /// it returns lies in whatever data the map holds after that call.
    /// </summary>
    internal static unsafe EnvironmentTypeMap.iterator* EnvironmentTypeMapBegin(EnvironmentTypeMap* map,
        EnvironmentTypeMap.iterator* iterator)
    {
        // This call must stay before the read on the next line, because any data block it installs
        // in *map has to be the one that gets iterated.
        EnvironmentTypeMapDetach(map);
        EnvironmentTypeMapData* data = *(EnvironmentTypeMapData**)map;
        EnvironmentTypeMapNode* node;
        // A zero root at +12 means an empty map; begin is then the header at +8, the same address
        // the end helpers produce, so a begin-to-end loop runs zero times. With data at 1000, both
        // iterators hold 1008.
        if (*(int*)((nint)data + 12) != 0)
            node = *(EnvironmentTypeMapNode**)((nint)data + 20);
        else
            node = (EnvironmentTypeMapNode*)((nint)data + 8);
        *(EnvironmentTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// Const begin picks the node with the same test as the mutable overload but skips the detach,
    /// so it reads the data the map currently shares.
    /// </summary>
    internal static unsafe EnvironmentTypeMap.const_iterator* EnvironmentTypeMapBegin(EnvironmentTypeMap* map,
        EnvironmentTypeMap.const_iterator* iterator)
    {
        EnvironmentTypeMapData* data = *(EnvironmentTypeMapData**)map;
        EnvironmentTypeMapNode* node;
        if (*(int*)((nint)data + 12) != 0)
            node = *(EnvironmentTypeMapNode**)((nint)data + 20);
        else
            node = (EnvironmentTypeMapNode*)((nint)data + 8);
        *(EnvironmentTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// Mutable end also detaches first, then points at the header of the data block read after that
    /// call, as the mutable begin does.
    /// </summary>
    internal static unsafe EnvironmentTypeMap.iterator* EnvironmentTypeMapEnd(EnvironmentTypeMap* map,
        EnvironmentTypeMap.iterator* iterator)
    {
        EnvironmentTypeMapDetach(map);
        *(int*)iterator = *(int*)map + 8;
        return iterator;
    }

    /// <summary>
    /// The map's data pointer is read as an int and 8 is added, giving the header address; with no
    /// detach this matches the const begin on the same data.
    /// </summary>
    internal static unsafe EnvironmentTypeMap.const_iterator* EnvironmentTypeMapEnd(EnvironmentTypeMap* map,
        EnvironmentTypeMap.const_iterator* iterator)
    {
        *(int*)iterator = *(int*)map + 8;
        return iterator;
    }

    /// <summary>
    /// The item pointer lives 16 bytes into a node; this returns the address of that slot, so the
    /// caller can read or overwrite the stored item pointer in place.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Item** EnvironmentTypeIteratorValue(EnvironmentTypeMap.iterator* iterator)
    {
        return (alohacom.EnvironmentType.Item**)(*(int*)iterator + 16);
    }

    /// <summary>
    /// Iterators compare only by the node address they hold, so two iterators over different data
    /// blocks never match, even when both blocks are empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeIteratorNotEquals(EnvironmentTypeMap.iterator* iterator,
        EnvironmentTypeMap.iterator* o)
    {
        bool result;
        if (*(int*)iterator == *(int*)o)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Returns the same +16 slot address as the mutable accessor; nothing here blocks writes
    /// through it.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Item** EnvironmentTypeConstIteratorValue(EnvironmentTypeMap.const_iterator* iterator)
    {
        return (alohacom.EnvironmentType.Item**)(*(int*)iterator + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeConstIteratorNotEquals(EnvironmentTypeMap.const_iterator* iterator,
        EnvironmentTypeMap.const_iterator* o)
    {
        bool result;
        if (*(int*)iterator == *(int*)o)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Wraps any node address, header included, as an iterator without checking it.
    /// </summary>
    internal static unsafe EnvironmentTypeMap.iterator* InitEnvironmentTypeIterator(EnvironmentTypeMap.iterator* iterator, EnvironmentTypeMapNode* node) {
        *(EnvironmentTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// The const twin of InitEnvironmentTypeIterator; only the iterator type differs.
    /// </summary>
    internal static unsafe EnvironmentTypeMap.const_iterator* InitEnvironmentTypeConstIterator(EnvironmentTypeMap.const_iterator* iterator,
        EnvironmentTypeMapNode* node) {
        *(EnvironmentTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// The header node at +8 is part of the data block itself, which is why end can be computed
    /// without touching the tree.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeMapDataEnd(EnvironmentTypeMapData* data) {
        return (EnvironmentTypeMapNode*)((nint)data + 8);
    }

    /// <summary>
    /// Same choice as the begin overloads with no detach and no iterator: the cached node at +20
    /// when the root is set, the header otherwise.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeMapDataBegin(EnvironmentTypeMapData* data) {
        if (*(int*)((nint)data + 12) != 0)
            return *(EnvironmentTypeMapNode**)((nint)data + 20);
        return (EnvironmentTypeMapNode*)((nint)data + 8);
    }

    /// <summary>
    /// Teardown order: walk the subtree, free the tree nodes through MapDataFreeTree with alignment
    /// 4, then free the block with MapDataFreeData; the first two steps run only for a non-zero
    /// root, the last runs in every case.
    /// </summary>
    internal static unsafe void DestroyEnvironmentTypeMapData(EnvironmentTypeMapData* data) {
        int root = *(int*)((nint)data + 12);
        if (root != 0)
        {
            DestroyEnvironmentTypeSubTree((EnvironmentTypeMapNode*)root);
            MapDataFreeTree((QMapDataBase*)data, *(int*)((nint)data + 12), 4);
        }
        MapDataFreeData((QMapDataBase*)data);
    }

    /// <summary>
    /// Stepping is done by the shared NodeNext on the base node type; this only casts the pointer
    /// in and out.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeNodeNext(EnvironmentTypeMapNode* node)
    {
        return (EnvironmentTypeMapNode*)NodeNext((QMapNodeBase*)node);
    }

    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeNodePrevious(EnvironmentTypeMapNode* node)
    {
        return (EnvironmentTypeMapNode*)NodePrevious((QMapNodeBase*)node);
    }

    /// <summary>
    /// A zero result means an empty map, the same test begin, find and destroy use.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeMapDataRoot(EnvironmentTypeMapData* data) {
        return *(EnvironmentTypeMapNode**)((nint)data + 12);
    }

    /// <summary>
    /// Returns the stored item pointer, or null when no node has the key; a node whose stored item
    /// is null also gives null, so null alone does not tell the two cases apart.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Item* EnvironmentTypeMapValue(EnvironmentTypeMap* map,
        alohacom.EnvironmentType.Id* key)
    {
        // The find runs on the map's current data pointer without detaching.
        EnvironmentTypeMapNode* node = EnvironmentTypeMapFindNode(*(EnvironmentTypeMapData**)map, key);
        alohacom.EnvironmentType.Item* result;
        if (node != null)
            result = *(alohacom.EnvironmentType.Item**)((nint)node + 16);
        else
            result = null;
        return result;
    }

    /// <summary>
    /// Drops the list's array data; the element size and alignment of 4 given to ArrayDataDeallocate must match the
    /// 4-byte id element.
    /// </summary>
    internal static unsafe void FreeEnvironmentTypeVectorData(EnvironmentTypeVector* list, EnvironmentTypeVectorData* d)
    {
        ArrayDataPointer((QArrayData*)d);
        ArrayDataPointer((QArrayData*)d);
        ArrayDataDeallocate((QArrayData*)d, 4u, 4u);
    }

    /// <summary>
    /// Recurses into each left child and loops along right children, so stack depth grows only with
    /// left edges; a chain of right-only children is walked in a single frame. The node must be
    /// non-null, since its left link is read before any check.
    /// </summary>
    internal static unsafe void DestroyEnvironmentTypeSubTree(EnvironmentTypeMapNode* node) {
        while (true)
        {
            // Child links are read as 32-bit ints, so 0 stands for a missing child.
            uint left = (uint)(*(int*)((nint)node + 4));
            if (left != 0u)
                DestroyEnvironmentTypeSubTree((EnvironmentTypeMapNode*)left);
            uint right = (uint)(*(int*)((nint)node + 8));
            if (right == 0u)
                break;
            node = (EnvironmentTypeMapNode*)right;
        }
    }

    internal static unsafe alohacom.EnvironmentType.Item** EnvironmentTypeIteratorDereference(EnvironmentTypeMap.iterator* iterator)
    {
        return (alohacom.EnvironmentType.Item**)(*(int*)iterator + 16);
    }

    /// <summary>
    /// The buffer argument takes no part; the start of the elements comes from ArrayDataPointer on
    /// the array data alone.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType* EnvironmentTypeArrayBegin(EnvironmentTypeVectorData* array,
        alohacom.EnvironmentType* buffer)
    {
        return (alohacom.EnvironmentType*)ArrayDataPointer((QArrayData*)array);
    }

    /// <summary>
    /// End is begin plus the int at +4 times the 4-byte element size; an array whose count is 3
    /// ends 12 bytes after begin.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType* EnvironmentTypeArrayEnd(EnvironmentTypeVectorData* array,
        alohacom.EnvironmentType* buffer)
    {
        alohacom.EnvironmentType* begin = (alohacom.EnvironmentType*)ArrayDataPointer((QArrayData*)array);
        return (alohacom.EnvironmentType*)(*(int*)((nint)array + 4) * 4 + (nint)begin);
    }

    internal static unsafe void EnvironmentTypeArrayDeallocate(QArrayData* data)
    {
        ArrayDataDeallocate(data, 4u, 4u);
    }

    /// <summary>
    /// Returns a freshly made map data block from MapDataCreate, cast to the environment-type view
    /// with no further setup.
    /// </summary>
    internal static unsafe EnvironmentTypeMapData* CreateEnvironmentTypeMapData()
    {
        return (EnvironmentTypeMapData*)MapDataCreate();
    }

    /// <summary>
    /// Left child link at +4, the same slot DestroyEnvironmentTypeSubTree and
    /// EnvironmentTypeNodeCopy read.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeNodeLeft(EnvironmentTypeMapNode* node)
    {
        return *(EnvironmentTypeMapNode**)((nint)node + 4);
    }

    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeNodeRight(EnvironmentTypeMapNode* node)
    {
        return *(EnvironmentTypeMapNode**)((nint)node + 8);
    }

    internal static unsafe alohacom.EnvironmentType* EnvironmentTypeArrayData(EnvironmentTypeVectorData* array)
    {
        return (alohacom.EnvironmentType*)ArrayDataPointer((QArrayData*)array);
    }

    /// <summary>
    /// defaultValue is dereferenced only when the key is missing, so a null defaultValue is
    /// harmless as long as the key is found.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType.Item* EnvironmentTypeMapValueOrDefault(EnvironmentTypeMap* map, alohacom.EnvironmentType.Id* key,
       alohacom.EnvironmentType.Item** defaultValue)
    {
        EnvironmentTypeMapNode* node = EnvironmentTypeMapFindNode(*(EnvironmentTypeMapData**)map, key);
        alohacom.EnvironmentType.Item* result;
        if (node != null)
            result = *(alohacom.EnvironmentType.Item**)((nint)node + 16);
        else
            result = *defaultValue;
        return result;
    }

    /// <summary>
    /// Find is lower bound plus an equality test: lower bound yields the first node whose key is
    /// not less than akey, and that node matches only if akey is also not less than its key. With
    /// keys 2, 5, 9, akey 5 returns node 5, while akey 6 lands on 9 and, since 6 &lt; 9, gives
    /// null.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeMapFindNode(EnvironmentTypeMapData* data, alohacom.EnvironmentType.Id* akey) {
        // An empty tree returns null at once, without running the lower-bound walk.
        EnvironmentTypeMapNode* root = *(EnvironmentTypeMapNode**)((nint)data + 12);
        if (root != null)
        {
            EnvironmentTypeMapNode* node = EnvironmentTypeNodeLowerBound(root, akey);
            if (node != null && !(*(int*)akey < *(int*)((nint)node + 12)))
                return node;
        }
        return null;
    }

    /// <summary>
    /// Deep copy into d: each source node gets a new node carrying its key from +12, its item
    /// pointer slot from +16 and its colour, then both subtrees are copied the same way, so
    /// recursion depth equals tree height.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeNodeCopy(EnvironmentTypeMapNode* node, EnvironmentTypeMapData* d) {
        EnvironmentTypeMapNode* copy = EnvironmentTypeMapDataCreateNode(d, (alohacom.EnvironmentType.Id*)((nint)node + 12),
            (alohacom.EnvironmentType.Item**)((nint)node + 16), null, false);
        // Copying the colour keeps the red-black shape unchanged, so the copy needs no
        // rebalancing.
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)node));
        uint left = (uint)(*(int*)((nint)node + 4));
        // Both child links are written on every path, with a copy or with 0, so the result does
        // not depend on what the create call left in those slots.
        if (left != 0u)
        {
            EnvironmentTypeMapNode* leftCopy = EnvironmentTypeNodeCopy((EnvironmentTypeMapNode*)left, d);
            *(EnvironmentTypeMapNode**)((nint)copy + 4) = leftCopy;
            // The parent link can only be set after the child copy returns, because that copy is
            // built before this node links to it.
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((nint)copy + 4) = 0;
        }
        uint right = (uint)(*(int*)((nint)node + 8));
        if (right != 0u)
        {
            EnvironmentTypeMapNode* rightCopy = EnvironmentTypeNodeCopy((EnvironmentTypeMapNode*)right, d);
            *(EnvironmentTypeMapNode**)((nint)copy + 8) = rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((nint)copy + 8) = 0;
        }
        return copy;
    }

    /// <summary>
    /// Empty body, so any range, including one where from equals to, leaves the list and the memory
    /// unchanged.
    /// </summary>
    internal static unsafe void EnvironmentTypeRangeNoOp(EnvironmentTypeVector* list,
        alohacom.EnvironmentType* from,
        alohacom.EnvironmentType* to)
    {
    }

    /// <summary>
    /// Capacity counts elements; the two 4u arguments must match the ones passed to
    /// ArrayDataDeallocate when the block is freed.
    /// </summary>
    internal static unsafe EnvironmentTypeVectorData* AllocateEnvironmentTypeArray(uint capacity, QArrayDataAllocationOptions options)
    {
        return (EnvironmentTypeVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    /// <summary>
    /// The tree's key order; it is signed, so InvalidId sorts before every id of 0 or more.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnvironmentTypeIdLess(alohacom.EnvironmentType.Id* key1,
        alohacom.EnvironmentType.Id* key2)
    {
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Descends from the root: when the current key is not less than the target it records that
    /// node and goes left, otherwise it goes right. In a tree with root 5, left 2 and right 9, key
    /// 3 records 5, moves to 2, then goes right to null, so 5 is returned; key 10 never records a
    /// node and gives null.
    /// </summary>
    internal static unsafe EnvironmentTypeMapNode* EnvironmentTypeNodeLowerBound(EnvironmentTypeMapNode* root, alohacom.EnvironmentType.Id* key) {
        EnvironmentTypeMapNode* current = root;
        EnvironmentTypeMapNode* lastNode = null;
        if (root != null)
        {
            // The key is read once before the loop, since it cannot change during the descent.
            int keyValue = *(int*)key;
            do
            {
                if (!(*(int*)((nint)current + 12) < keyValue))
                {
                    lastNode = current;
                    current = *(EnvironmentTypeMapNode**)((nint)current + 4);
                }
                else
                {
                    current = *(EnvironmentTypeMapNode**)((nint)current + 8);
                }
            }
            while (current != null);
        }
        return lastNode;
    }

    /// <summary>
    /// Writes InvalidId into each 4-byte slot from from up to to, leaving each one reading as not
    /// set; from equal to to does nothing. The loop ends only on exact equality, so to must lie a
    /// whole number of 4-byte steps past from.
    /// </summary>
    internal static unsafe void DestructEnvironmentTypeRange(EnvironmentTypeVector* list, alohacom.EnvironmentType* from,
        alohacom.EnvironmentType* to)
    {
        if ((nint)from != (nint)to)
        {
            do
            {
                void* slot = (void*)from;
                // Advancing before the store means the continue in the null branch still moves on
                // to the next slot.
                from = (alohacom.EnvironmentType*)((nint)from + 4);
                alohacom.EnvironmentType* target = (alohacom.EnvironmentType*)slot;
                bool constructed = false;
                try
                {
                    // A null slot marks the flag first, so the finally block leaves it alone.
                    if (slot == null)
                    {
                        constructed = true;
                        continue;
                    }
                    *(int*)slot = InvalidId;
                    constructed = true;
                }
                finally
                {
                    // Reached with the flag still false only when the store did not complete,
                    // because the flag is set on the line right after the store.
                    if (!constructed)
                        delete((void*)target, slot);
                }
            }
            while ((nint)from != (nint)to);
        }
    }

    /// <summary>
    /// Destructs the registry, then frees its memory only when bit 0 of flags is set: flags 1 or 3
    /// free it, flags 0 or 2 only destruct it. The same address comes back either way, so after a
    /// freeing call the result must not be dereferenced.
    /// </summary>
    internal static unsafe void* DeleteErrorTypeRegistry(alohacom.ErrorType.Registry* registry,
        uint flags)
    {
        ErrorTypeRegistryDestruct(registry);
        if ((flags & 1u) != 0u)
            delete((void*)registry);
        return (void*)registry;
    }

    /// <summary>
    /// Stores the id as a raw int with no check; passing InvalidId gives a value IsErrorTypeValid
    /// reports as not set.
    /// </summary>
    internal static unsafe alohacom.ErrorType* InitErrorType(alohacom.ErrorType* self,
        alohacom.ErrorType.Id id)
    {
        *(int*)self = (int)id;
        return self;
    }

    /// <summary>
    /// With no id the value starts as -1234567, which IsErrorTypeValid reads as "not set".
    /// </summary>
    internal static unsafe alohacom.ErrorType* InitErrorType(alohacom.ErrorType* self)
    {
        *(int*)self = InvalidId;
        return self;
    }

    /// <summary>
    /// Copies the id's int into self, then returns the source id pointer, not self.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Id* AssignErrorType(alohacom.ErrorType* self, alohacom.ErrorType.Id* assign) {
        *(int*)self = *(int*)assign;
        return assign;
    }

    /// <summary>
    /// Validity is only an inequality test against InvalidId; any other int counts as valid,
    /// whether or not a registry knows it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsErrorTypeValid(alohacom.ErrorType* self) {
        bool result;
        if (*(int*)self == InvalidId)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Stores like the id constructor but returns nothing; setting InvalidId makes the value
    /// invalid again.
    /// </summary>
    internal static unsafe void SetErrorType(alohacom.ErrorType* self,
        alohacom.ErrorType.Id id)
    {
        *(int*)self = (int)id;
    }

    /// <summary>
    /// Same int comparison as the environment-type helpers; two unset error types are equal because
    /// both hold InvalidId.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeEquals(alohacom.ErrorType* self,
        alohacom.ErrorType* compare)
    {
        bool result;
        if (*(int*)self == *(int*)compare)
            result = true;
        else
            result = false;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeEquals(alohacom.ErrorType* self,
        alohacom.ErrorType.Id* id)
    {
        bool result;
        if (*(int*)self == *(int*)id)
            result = true;
        else
            result = false;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeNotEquals(alohacom.ErrorType* self,
        alohacom.ErrorType* compare)
    {
        bool result;
        if (*(int*)self == *(int*)compare)
            result = false;
        else
            result = true;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeNotEquals(alohacom.ErrorType* self,
        alohacom.ErrorType.Id* id)
    {
        bool result;
        if (*(int*)self == *(int*)id)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Signed order, so an unset error type sorts before any non-negative id.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeLess(alohacom.ErrorType* self,
        alohacom.ErrorType* compare)
    {
        return *(int*)self < *(int*)compare;
    }

    /// <summary>
    /// Not-greater form; for ints it gives the same answer as &lt;=.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeLessOrEqual(alohacom.ErrorType* self,
        alohacom.ErrorType* compare)
    {
        return !(*(int*)self > *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeGreater(alohacom.ErrorType* self,
        alohacom.ErrorType* compare)
    {
        return *(int*)self > *(int*)compare;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeGreaterOrEqual(alohacom.ErrorType* self,
        alohacom.ErrorType* compare)
    {
        return !(*(int*)self < *(int*)compare);
    }

    /// <summary>
    /// Id on the left, the wrapper on the right; both reads are the same ints EnvironmentType's
    /// IdEquals uses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.ErrorType.Id* id, alohacom.ErrorType* value) {
        bool result;
        if (*(int*)value == *(int*)id)
            result = true;
        else
            result = false;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.ErrorType.Id* id, alohacom.ErrorType* value) {
        bool result;
        if (*(int*)value == *(int*)id)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// An error item also keeps its id as an int 12 bytes in.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Id ErrorTypeItemId(alohacom.ErrorType.Item* item) {
        return (alohacom.ErrorType.Id)(*(int*)((nint)item + 12));
    }

    /// <summary>
    /// The hash is the 32-bit value from ErrorTypeValue taken as unsigned, so negative values wrap around
    /// rather than fail.
    /// </summary>
    internal static unsafe uint qHash(alohacom.ErrorType* value) {
        return (uint)ErrorTypeValue(value);
    }

    /// <summary>
    /// Stores the registry pointer raw and returns the holder; no reference is taken.
    /// </summary>
    internal static unsafe boost.ErrorTypeRegistryPtr* InitErrorTypeRegistryPtr(boost.ErrorTypeRegistryPtr* pointer, alohacom.ErrorType.Registry* p) {
        *(alohacom.ErrorType.Registry**)pointer = p;
        return pointer;
    }

    /// <summary>
    /// Returns whatever InitErrorTypeRegistryPtr stored, null included.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Registry* GetErrorTypeRegistry(boost.ErrorTypeRegistryPtr* pointer) {
        return *(alohacom.ErrorType.Registry**)pointer;
    }

    /// <summary>
    /// Error-type map begin: same shape as EnvironmentTypeMapBegin, with the detach on the mutable overload only.
    /// </summary>
    internal static unsafe ErrorTypeMap.iterator* ErrorTypeMapBegin(ErrorTypeMap* map,
        ErrorTypeMap.iterator* iterator)
    {
        ErrorTypeMapDetach(map);
        ErrorTypeMapData* data = *(ErrorTypeMapData**)map;
        ErrorTypeMapNode* node;
        if (*(int*)((nint)data + 12) != 0)
            node = *(ErrorTypeMapNode**)((nint)data + 20);
        else
            node = (ErrorTypeMapNode*)((nint)data + 8);
        *(ErrorTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// Const begin: no detach, otherwise the same cached-node or header choice as the mutable
    /// overload.
    /// </summary>
    internal static unsafe ErrorTypeMap.const_iterator* ErrorTypeMapBegin(ErrorTypeMap* map,
        ErrorTypeMap.const_iterator* iterator)
    {
        ErrorTypeMapData* data = *(ErrorTypeMapData**)map;
        ErrorTypeMapNode* node;
        if (*(int*)((nint)data + 12) != 0)
            node = *(ErrorTypeMapNode**)((nint)data + 20);
        else
            node = (ErrorTypeMapNode*)((nint)data + 8);
        *(ErrorTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// Detaches before reading the data pointer, so this end matches a mutable begin taken on the
    /// same map.
    /// </summary>
    internal static unsafe ErrorTypeMap.iterator* ErrorTypeMapEnd(ErrorTypeMap* map,
        ErrorTypeMap.iterator* iterator)
    {
        ErrorTypeMapDetach(map);
        *(int*)iterator = *(int*)map + 8;
        return iterator;
    }

    /// <summary>
    /// Data pointer read as an int plus 8 gives the header address; an empty map's begin equals
    /// this value.
    /// </summary>
    internal static unsafe ErrorTypeMap.const_iterator* ErrorTypeMapEnd(ErrorTypeMap* map,
        ErrorTypeMap.const_iterator* iterator)
    {
        *(int*)iterator = *(int*)map + 8;
        return iterator;
    }

    /// <summary>
    /// Address of the item pointer slot, 16 bytes into the node.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Item** ErrorTypeIteratorValue(ErrorTypeMap.iterator* iterator)
    {
        return (alohacom.ErrorType.Item**)(*(int*)iterator + 16);
    }

    /// <summary>
    /// Unequal exactly when the two node addresses differ.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeIteratorNotEquals(ErrorTypeMap.iterator* iterator,
        ErrorTypeMap.iterator* o)
    {
        bool result;
        if (*(int*)iterator == *(int*)o)
            result = false;
        else
            result = true;
        return result;
    }

    internal static unsafe alohacom.ErrorType.Item** ErrorTypeConstIteratorValue(ErrorTypeMap.const_iterator* iterator)
    {
        return (alohacom.ErrorType.Item**)(*(int*)iterator + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeConstIteratorNotEquals(ErrorTypeMap.const_iterator* iterator,
        ErrorTypeMap.const_iterator* o)
    {
        bool result;
        if (*(int*)iterator == *(int*)o)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Any node address, header included, is wrapped without checking.
    /// </summary>
    internal static unsafe ErrorTypeMap.iterator* InitErrorTypeIterator(ErrorTypeMap.iterator* iterator, ErrorTypeMapNode* node) {
        *(ErrorTypeMapNode**)iterator = node;
        return iterator;
    }

    internal static unsafe ErrorTypeMap.const_iterator* InitErrorTypeConstIterator(ErrorTypeMap.const_iterator* iterator,
        ErrorTypeMapNode* node) {
        *(ErrorTypeMapNode**)iterator = node;
        return iterator;
    }

    /// <summary>
    /// The header at +8 acts as end.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeMapDataEnd(ErrorTypeMapData* data) {
        return (ErrorTypeMapNode*)((nint)data + 8);
    }

    /// <summary>
    /// Cached node at +20 for a non-empty map, header otherwise.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeMapDataBegin(ErrorTypeMapData* data) {
        if (*(int*)((nint)data + 12) != 0)
            return *(ErrorTypeMapNode**)((nint)data + 20);
        return (ErrorTypeMapNode*)((nint)data + 8);
    }

    /// <summary>
    /// Releases the nodes before the tree memory, the same order as DestroyEnvironmentTypeMapData.
    /// </summary>
    internal static unsafe void DestroyErrorTypeMapData(ErrorTypeMapData* data) {
        // The root is read as an int; zero skips the node walk and tree free but still frees the
        // block.
        int root = *(int*)((nint)data + 12);
        if (root != 0)
        {
            DestroyErrorTypeSubTree((ErrorTypeMapNode*)root);
            MapDataFreeTree((QMapDataBase*)data, *(int*)((nint)data + 12), 4);
        }
        MapDataFreeData((QMapDataBase*)data);
    }

    /// <summary>
    /// Order of travel comes from the shared NodeNext.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeNodeNext(ErrorTypeMapNode* node)
    {
        return (ErrorTypeMapNode*)NodeNext((QMapNodeBase*)node);
    }

    internal static unsafe ErrorTypeMapNode* ErrorTypeNodePrevious(ErrorTypeMapNode* node)
    {
        return (ErrorTypeMapNode*)NodePrevious((QMapNodeBase*)node);
    }

    /// <summary>
    /// Root at +12; 0 means empty.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeMapDataRoot(ErrorTypeMapData* data) {
        return *(ErrorTypeMapNode**)((nint)data + 12);
    }

    /// <summary>
    /// Null when the key is absent or when the stored item is null.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Item* ErrorTypeMapValue(ErrorTypeMap* map, alohacom.ErrorType.Id* key)
    {
        ErrorTypeMapNode* node = ErrorTypeMapFindNode(*(ErrorTypeMapData**)map, key);
        alohacom.ErrorType.Item* result;
        if (node != null)
            result = *(alohacom.ErrorType.Item**)((nint)node + 16);
        else
            result = null;
        return result;
    }

    /// <summary>
    /// The element size and alignment of 4 must match AllocateErrorTypeArray.
    /// </summary>
    internal static unsafe void FreeErrorTypeVectorData(ErrorTypeVector* list, ErrorTypeVectorData* d)
    {
        ArrayDataPointer((QArrayData*)d);
        ArrayDataPointer((QArrayData*)d);
        ArrayDataDeallocate((QArrayData*)d, 4u, 4u);
    }

    /// <summary>
    /// Same traversal as DestroyEnvironmentTypeSubTree: recursion on the left child, a loop on the right.
    /// </summary>
    internal static unsafe void DestroyErrorTypeSubTree(ErrorTypeMapNode* node) {
        // The left link at +4 and right link at +8 are read as ints, so 0 ends each branch.
        while (true)
        {
            uint left = (uint)(*(int*)((nint)node + 4));
            if (left != 0u)
                DestroyErrorTypeSubTree((ErrorTypeMapNode*)left);
            uint right = (uint)(*(int*)((nint)node + 8));
            if (right == 0u)
                break;
            node = (ErrorTypeMapNode*)right;
        }
    }

    /// <summary>
    /// Same address as ErrorTypeIteratorValue returns.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Item** ErrorTypeIteratorDereference(ErrorTypeMap.iterator* iterator)
    {
        return (alohacom.ErrorType.Item**)(*(int*)iterator + 16);
    }

    internal static unsafe alohacom.ErrorType* ErrorTypeArrayBegin(ErrorTypeVectorData* array,
        alohacom.ErrorType* buffer)
    {
        return (alohacom.ErrorType*)ArrayDataPointer((QArrayData*)array);
    }

    /// <summary>
    /// End is begin plus the int at +4 times 4; a count of 5 puts end 20 bytes past begin.
    /// </summary>
    internal static unsafe alohacom.ErrorType* ErrorTypeArrayEnd(ErrorTypeVectorData* array,
        alohacom.ErrorType* buffer)
    {
        alohacom.ErrorType* begin = (alohacom.ErrorType*)ArrayDataPointer((QArrayData*)array);
        return (alohacom.ErrorType*)(*(int*)((nint)array + 4) * 4 + (nint)begin);
    }

    /// <summary>
    /// Frees with the same size and alignment the allocation used.
    /// </summary>
    internal static unsafe void ErrorTypeArrayDeallocate(QArrayData* data)
    {
        ArrayDataDeallocate(data, 4u, 4u);
    }

    /// <summary>
    /// MapDataCreate's block is only cast here; no further setup is done.
    /// </summary>
    internal static unsafe ErrorTypeMapData* CreateErrorTypeMapData()
    {
        return (ErrorTypeMapData*)MapDataCreate();
    }

    /// <summary>
    /// Left link at +4, the one the lower-bound walk follows when a key is not less than the
    /// target.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeNodeLeft(ErrorTypeMapNode* node)
    {
        return *(ErrorTypeMapNode**)((nint)node + 4);
    }

    /// <summary>
    /// Right link at +8, followed when a key is less than the target.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeNodeRight(ErrorTypeMapNode* node)
    {
        return *(ErrorTypeMapNode**)((nint)node + 8);
    }

    internal static unsafe alohacom.ErrorType* ErrorTypeArrayData(ErrorTypeVectorData* array)
    {
        return (alohacom.ErrorType*)ArrayDataPointer((QArrayData*)array);
    }

    /// <summary>
    /// Reads *defaultValue only on a miss, so a found key never touches it.
    /// </summary>
    internal static unsafe alohacom.ErrorType.Item* ErrorTypeMapValueOrDefault(ErrorTypeMap* map, alohacom.ErrorType.Id* key,
       alohacom.ErrorType.Item** defaultValue)
    {
        ErrorTypeMapNode* node = ErrorTypeMapFindNode(*(ErrorTypeMapData**)map, key);
        alohacom.ErrorType.Item* result;
        if (node != null)
            result = *(alohacom.ErrorType.Item**)((nint)node + 16);
        else
            result = *defaultValue;
        return result;
    }

    /// <summary>
    /// With keys 1, 4, 8, akey 4 returns node 4; akey 5 lower-bounds to 8 and, since 5 &lt; 8,
    /// gives null.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeMapFindNode(ErrorTypeMapData* data, alohacom.ErrorType.Id* akey) {
        ErrorTypeMapNode* root = *(ErrorTypeMapNode**)((nint)data + 12);
        if (root != null)
        {
            ErrorTypeMapNode* node = ErrorTypeNodeLowerBound(root, akey);
            if (node != null && !(*(int*)akey < *(int*)((nint)node + 12)))
                return node;
        }
        return null;
    }

    /// <summary>
    /// Error-type deep copy; child links are always written, with a copy or with 0, as in EnvironmentTypeNodeCopy.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeNodeCopy(ErrorTypeMapNode* node, ErrorTypeMapData* d) {
        ErrorTypeMapNode* copy = ErrorTypeMapDataCreateNode(d, (alohacom.ErrorType.Id*)((nint)node + 12),
            (alohacom.ErrorType.Item**)((nint)node + 16), null, false);
        // Copying the colour keeps the copied tree balanced as the source was.
        NodeSetColor((QMapNodeBase*)copy, NodeColor((QMapNodeBase*)node));
        uint left = (uint)(*(int*)((nint)node + 4));
        if (left != 0u)
        {
            ErrorTypeMapNode* leftCopy = ErrorTypeNodeCopy((ErrorTypeMapNode*)left, d);
            *(ErrorTypeMapNode**)((nint)copy + 4) = leftCopy;
            // The parent is set once the child copy exists.
            NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((nint)copy + 4) = 0;
        }
        uint right = (uint)(*(int*)((nint)node + 8));
        if (right != 0u)
        {
            ErrorTypeMapNode* rightCopy = ErrorTypeNodeCopy((ErrorTypeMapNode*)right, d);
            *(ErrorTypeMapNode**)((nint)copy + 8) = rightCopy;
            NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)copy);
        }
        else
        {
            *(int*)((nint)copy + 8) = 0;
        }
        return copy;
    }

    /// <summary>
    /// Empty body; the list and range are left untouched.
    /// </summary>
    internal static unsafe void ErrorTypeRangeNoOp(ErrorTypeVector* list,
        alohacom.ErrorType* from,
        alohacom.ErrorType* to)
    {
    }

    /// <summary>
    /// Capacity is in 4-byte elements.
    /// </summary>
    internal static unsafe ErrorTypeVectorData* AllocateErrorTypeArray(uint capacity, QArrayDataAllocationOptions options)
    {
        return (ErrorTypeVectorData*)ArrayDataAllocate(4u, 4u, capacity, options);
    }

    /// <summary>
    /// Signed key order used by the tree.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ErrorTypeIdLess(alohacom.ErrorType.Id* key1,
        alohacom.ErrorType.Id* key2)
    {
        return *(int*)key1 < *(int*)key2;
    }

    /// <summary>
    /// Returns null when every key in the tree is smaller than the target.
    /// </summary>
    internal static unsafe ErrorTypeMapNode* ErrorTypeNodeLowerBound(ErrorTypeMapNode* root, alohacom.ErrorType.Id* key) {
        ErrorTypeMapNode* current = root;
        ErrorTypeMapNode* lastNode = null;
        if (root != null)
        {
            int keyValue = *(int*)key;
            do
            {
                if (!(*(int*)((nint)current + 12) < keyValue))
                {
                    lastNode = current;
                    current = *(ErrorTypeMapNode**)((nint)current + 4);
                }
                else
                {
                    current = *(ErrorTypeMapNode**)((nint)current + 8);
                }
            }
            while (current != null);
        }
        return lastNode;
    }

    /// <summary>
    /// Sentinel fill for error-type slots, with the same 4-byte stride and null-slot skip as DestructEnvironmentTypeRange.
    /// </summary>
    internal static unsafe void DestructErrorTypeRange(ErrorTypeVector* list, alohacom.ErrorType* from,
        alohacom.ErrorType* to)
    {
        if ((nint)from != (nint)to)
        {
            do
            {
                void* slot = (void*)from;
                // Advancing before the store keeps the continue from looping on the same slot.
                from = (alohacom.ErrorType*)((nint)from + 4);
                alohacom.ErrorType* target = (alohacom.ErrorType*)slot;
                bool constructed = false;
                try
                {
                    if (slot == null)
                    {
                        constructed = true;
                        continue;
                    }
                    *(int*)slot = InvalidId;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        delete((void*)target, slot);
                }
            }
            while ((nint)from != (nint)to);
        }
    }

    /// <summary>
    /// Same contract as DeleteErrorTypeRegistry: clear, then free only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DeleteFittingModeRegistry(alohacom.FittingMode.Registry* registry,
        uint flags)
    {
        FittingModeRegistryDestruct(registry);
        if ((flags & 1u) != 0u)
            delete((void*)registry);
        return (void*)registry;
    }

    /// <summary>
    /// Stores the id unchecked; InvalidId here yields a value that reads as not set.
    /// </summary>
    internal static unsafe alohacom.FittingMode* InitFittingMode(alohacom.FittingMode* self,
        alohacom.FittingMode.Id id)
    {
        *(int*)self = (int)id;
        return self;
    }

    /// <summary>
    /// A FittingMode built with no id holds the sentinel -1234567 and IsFittingModeValid reports it as not set.
    /// </summary>
    internal static unsafe alohacom.FittingMode* InitFittingMode(alohacom.FittingMode* self)
    {
        *(int*)self = InvalidId;
        return self;
    }

    /// <summary>
    /// Returns the source id pointer rather than self.
    /// </summary>
    internal static unsafe alohacom.FittingMode.Id* AssignFittingMode(alohacom.FittingMode* self,
        alohacom.FittingMode.Id* assign) {
        *(int*)self = *(int*)assign;
        return assign;
    }

    /// <summary>
    /// Only InvalidId is invalid; every other int passes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFittingModeValid(alohacom.FittingMode* self) {
        bool result;
        if (*(int*)self == InvalidId)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Overwrites the stored int with no check and no return value.
    /// </summary>
    internal static unsafe void SetFittingMode(alohacom.FittingMode* self,
        alohacom.FittingMode.Id id)
    {
        *(int*)self = (int)id;
    }

    /// <summary>
    /// Equal exactly when the two stored ints match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeEquals(alohacom.FittingMode* self,
        alohacom.FittingMode* compare)
    {
        bool result;
        if (*(int*)self == *(int*)compare)
            result = true;
        else
            result = false;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeEquals(alohacom.FittingMode* self, alohacom.FittingMode.Id* id) {
        bool result;
        if (*(int*)self == *(int*)id)
            result = true;
        else
            result = false;
        return result;
    }

    /// <summary>
    /// Negation of FittingModeEquals on the same ints.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeNotEquals(alohacom.FittingMode* self,
        alohacom.FittingMode* compare)
    {
        bool result;
        if (*(int*)self == *(int*)compare)
            result = false;
        else
            result = true;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeNotEquals(alohacom.FittingMode* self, alohacom.FittingMode.Id* id) {
        bool result;
        if (*(int*)self == *(int*)id)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// Signed, so InvalidId orders first.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeLess(alohacom.FittingMode* self,
        alohacom.FittingMode* compare)
    {
        return *(int*)self < *(int*)compare;
    }

    /// <summary>
    /// Not-greater form, the same as &lt;= for ints.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeLessOrEqual(alohacom.FittingMode* self,
        alohacom.FittingMode* compare)
    {
        return !(*(int*)self > *(int*)compare);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeGreater(alohacom.FittingMode* self,
        alohacom.FittingMode* compare)
    {
        return *(int*)self > *(int*)compare;
    }

    /// <summary>
    /// Not-less form, the same as &gt;= for ints.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FittingModeGreaterOrEqual(alohacom.FittingMode* self,
        alohacom.FittingMode* compare)
    {
        return !(*(int*)self < *(int*)compare);
    }

    /// <summary>
    /// Id-first equality on the same two ints.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEquals(alohacom.FittingMode.Id* id, alohacom.FittingMode* value) {
        bool result;
        if (*(int*)value == *(int*)id)
            result = true;
        else
            result = false;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEquals(alohacom.FittingMode.Id* id, alohacom.FittingMode* value) {
        bool result;
        if (*(int*)value == *(int*)id)
            result = false;
        else
            result = true;
        return result;
    }

    /// <summary>
    /// A fitting-mode item's id is the int 12 bytes in, cast with no range check.
    /// </summary>
    internal static unsafe alohacom.FittingMode.Id FittingModeItemId(alohacom.FittingMode.Item* item) {
        return (alohacom.FittingMode.Id)(*(int*)((nint)item + 12));
    }

    /// <summary>
    /// The result of FittingModeValue is cast to uint with no check, so equal ints always give
    /// equal hashes.
    /// </summary>
    internal static unsafe uint qHash(alohacom.FittingMode* value) {
        return (uint)FittingModeValue(value);
    }

    /// <summary>
    /// Stores the pointer raw and returns the holder.
    /// </summary>
    internal static unsafe boost.FittingModeRegistryPtr* InitFittingModeRegistryPtr(boost.FittingModeRegistryPtr* pointer, alohacom.FittingMode.Registry* p) {
        *(alohacom.FittingMode.Registry**)pointer = p;
        return pointer;
    }

    /// <summary>
    /// Reads back the stored pointer unchanged.
    /// </summary>
    internal static unsafe alohacom.FittingMode.Registry* GetFittingModeRegistry(boost.FittingModeRegistryPtr* pointer) {
        return *(alohacom.FittingMode.Registry**)pointer;
    }
}
