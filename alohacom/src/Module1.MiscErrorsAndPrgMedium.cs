/*
 * Provides raw-memory helpers for three kinds of value, MemoryType, MiscErrors and PrgMedium, each
 * held as a single 32-bit Id. For each kind there are array helpers, which find the element range
 * inside an array data block and allocate or free that block. There are also map helpers over a
 * binary search tree keyed by the Id, whose value is a pointer to an Item. A lookup goes from the
 * map handle to its data block, then to the root node, then through a lower-bound walk and a final
 * exact-match test; copying and destroying walk the tree recursively. The MiscErrors and PrgMedium
 * parts add value operations, registry pointer wrappers and iterators; the mutable iterator forms
 * call a detach routine before they read the data block. Every field is reached by a fixed byte
 * offset, and pointers are read as 32-bit integers.
 */
using System;
using System.Linq;

using boost;
using alohacom;

internal partial class Module1 {
	/// <summary>
	/// Returns the address of the first element in the array block. The second argument is never
	/// read.
	/// </summary>
	internal static unsafe alohacom.MemoryType* MemoryTypeArrayBegin(MemoryTypeVectorData *a, alohacom.MemoryType *unused) {
		return (alohacom.MemoryType*)Module1.ArrayDataPointer((QArrayData*)a);
	}
	/// <summary>
	/// The end pointer is the first element plus the element count, which is stored as an Int32 at
	/// byte 4 of the block header. Pointer arithmetic steps by whole MemoryType elements, so a
	/// count of 3 gives begin + 3.
	/// </summary>
	internal static unsafe alohacom.MemoryType* MemoryTypeArrayEnd(MemoryTypeVectorData *a, alohacom.MemoryType *unused) {
		alohacom.MemoryType* result = (alohacom.MemoryType*)Module1.ArrayDataPointer((QArrayData*)a);
		return result + *(System.Int32*)((IntPtr)(void*)a + 4);
	}
	/// <summary>
	/// Frees with the same 4, 4 arguments that AllocateMemoryTypeArray passes, so a block is
	/// released with the same parameters it was allocated with.
	/// </summary>
	internal static unsafe void MemoryTypeArrayDeallocate(QArrayData *data) {
		Module1.ArrayDataDeallocate(data, 4, 4);
	}
	internal static unsafe MemoryTypeMapData *CreateMemoryTypeMapData() {
		return (MemoryTypeMapData*)Module1.MapDataCreate();
	}
	/// <summary>
	/// Node layout used throughout this file: left child at byte 4, right child at byte 8, Id key
	/// at byte 12 and the Item pointer at byte 16. A zero in a child slot means there is no child.
	/// </summary>
	internal static unsafe MemoryTypeMapNode *MemoryTypeNodeLeft(MemoryTypeMapNode *a) {
		return (MemoryTypeMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 4));
	}
	internal static unsafe MemoryTypeMapNode *MemoryTypeNodeRight(MemoryTypeMapNode *a) {
		return (MemoryTypeMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 8));
	}
	internal static unsafe alohacom.MemoryType* MemoryTypeArrayData(MemoryTypeVectorData *a) {
		return (alohacom.MemoryType*)Module1.ArrayDataPointer((QArrayData*)a);
	}
	/// <summary>
	/// Looks the key up with MemoryTypeMapFindNode, reaching the data block through the first 4
	/// bytes of the map. On a hit it returns the Item pointer stored at byte 16 of the node. On a
	/// miss it dereferences defaultValue and returns the pointer held there, so defaultValue is
	/// only read when the key is absent.
	/// </summary>
	internal static unsafe alohacom.MemoryType.Item* MemoryTypeMapValueOrDefault(MemoryTypeMap *a, alohacom.MemoryType.Id *key, alohacom.MemoryType.Item **defaultValue) {
		MemoryTypeMapNode* node = Module1.MemoryTypeMapFindNode((MemoryTypeMapData*)(*(System.Int32*)a), key);
		if (node != null) {
			return (alohacom.MemoryType.Item*)(*(System.Int32*)((IntPtr)(void*)node + 16));
		}
		return (alohacom.MemoryType.Item*)(*(System.Int32*)defaultValue);
	}
	/// <summary>
	/// The root pointer sits at byte 12 of the data block, and zero means the tree is empty, so an
	/// empty map returns null before any walk. The lower-bound node is the first node whose key is
	/// not less than akey. It is an exact match only if akey is also not less than that node's key.
	/// </summary>
	internal static unsafe MemoryTypeMapNode *MemoryTypeMapFindNode(MemoryTypeMapData *a, alohacom.MemoryType.Id *akey) {
		if (*(System.Int32*)((IntPtr)(void*)a + 12) != 0) {
			MemoryTypeMapNode* y = Module1.MemoryTypeNodeLowerBound((MemoryTypeMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 12)), akey);
			// Example: keys 3, 5 and 8 with akey 4 give a lower bound of 5. Since 4 < 5, this test
			// fails and the result is null. With akey 5, the test 5 < 5 is false, so node 5 is
			// returned.
			if (y != null && !(*(System.Int32*)akey < *(System.Int32*)((IntPtr)(void*)y + 12))) {
				return y;
			}
		}
		return null;
	}
	/// <summary>
	/// Builds a deep copy of the subtree at a inside data block d. The new node is created with a's
	/// key and Item pointer, a null parent and false for the last flag. The node color is then
	/// copied, and each non-empty child is copied recursively and re-parented to the new node.
	/// Because both the shape and the colors are kept, the copy keeps the balancing state of the
	/// source. The recursion depth equals the height of the subtree.
	/// </summary>
	internal static unsafe MemoryTypeMapNode *MemoryTypeNodeCopy(MemoryTypeMapNode *a, MemoryTypeMapData *d) {
		MemoryTypeMapNode* cur = Module1.MemoryTypeMapDataCreateNode(d, (alohacom.MemoryType.Id*)((IntPtr)(void*)a + 12), (alohacom.MemoryType.Item**)((IntPtr)(void*)a + 16), null, false);
		// The color is set after creation because MemoryTypeMapDataCreateNode takes no color
		// argument.
		Module1.NodeSetColor((QMapNodeBase*)cur, Module1.NodeColor((QMapNodeBase*)a));
		if (*(System.UInt32*)((IntPtr)(void*)a + 4) != 0) {
			MemoryTypeMapNode* leftCopy = Module1.MemoryTypeNodeCopy((MemoryTypeMapNode*)(*(System.UInt32*)((IntPtr)(void*)a + 4)), d);
			*(System.Int32*)((IntPtr)(void*)cur + 4) = (System.Int32)leftCopy;
			Module1.NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)cur);
		} else {
			*(System.Int32*)((IntPtr)(void*)cur + 4) = 0;
		}
		if (*(System.UInt32*)((IntPtr)(void*)a + 8) != 0) {
			MemoryTypeMapNode* rightCopy = Module1.MemoryTypeNodeCopy((MemoryTypeMapNode*)(*(System.UInt32*)((IntPtr)(void*)a + 8)), d);
			*(System.Int32*)((IntPtr)(void*)cur + 8) = (System.Int32)rightCopy;
			Module1.NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)cur);
		} else {
			*(System.Int32*)((IntPtr)(void*)cur + 8) = 0;
		}
		return cur;
	}
	internal static unsafe void MemoryTypeRangeNoOp(MemoryTypeVector *a, alohacom.MemoryType *from, alohacom.MemoryType *to) {
	}
	/// <summary>
	/// Asks for capacity elements with the 4, 4 arguments; the matching deallocate calls must use
	/// the same pair.
	/// </summary>
	internal static unsafe MemoryTypeVectorData *AllocateMemoryTypeArray(System.UInt32 capacity, QArrayDataAllocationOptions options) {
		return (MemoryTypeVectorData*)Module1.ArrayDataAllocate(4, 4, capacity, options);
	}
	internal static unsafe System.Boolean MemoryTypeIdLess(alohacom.MemoryType.Id *key1, alohacom.MemoryType.Id *key2) {
		return *(System.Int32*)key1 < *(System.Int32*)key2;
	}
	/// <summary>
	/// Standard lower-bound descent. When a node's key is less than the search key, the walk goes
	/// right without recording the node. Otherwise the node becomes the best candidate and the walk
	/// goes left to look for a smaller one that still qualifies. Example with root 3, left child 1,
	/// right child 5 and key 4: 3 &lt; 4 goes right to 5; 5 is not less than 4, so near is 5 and
	/// the walk goes left to null. The result is 5. A null root or a key greater than every node
	/// returns null.
	/// </summary>
	internal static unsafe MemoryTypeMapNode *MemoryTypeNodeLowerBound(MemoryTypeMapNode *a, alohacom.MemoryType.Id *key) {
		MemoryTypeMapNode* lastNode = a;
		MemoryTypeMapNode* near = null;
		if (a != null) {
			System.Int32 _key = *(System.Int32*)key;
			do {
				if (*(System.Int32*)((IntPtr)(void*)lastNode + 12) < _key) {
					lastNode = (MemoryTypeMapNode*)(*(System.Int32*)((IntPtr)(void*)lastNode + 8));
				} else {
					near = lastNode;
					lastNode = (MemoryTypeMapNode*)(*(System.Int32*)((IntPtr)(void*)lastNode + 4));
				}
			} while (lastNode != null);
		}
		return near;
	}
	/// <summary>
	/// Resets every element in [from, to) to InvalidId by writing its first 32 bits. An empty
	/// range, where from equals to, writes nothing. Because the pointer is advanced before the
	/// write, the loop ends exactly at to.
	/// </summary>
	internal static unsafe void DestructMemoryTypeRange(MemoryTypeVector *a, alohacom.MemoryType *from, alohacom.MemoryType *to) {
		if (from != to) {
			do {
				alohacom.MemoryType* tmp = from++;
				alohacom.MemoryType* pp = null;
				System.Boolean deleted = false;
				try {
					alohacom.MemoryType* _pp = tmp;
					pp = _pp;
					if (_pp == null) {
						deleted = true;
					} else {
						*(System.Int32*)_pp = InvalidId;
						deleted = true;
					}
				} finally {
					if (!deleted) {
						Module1.delete(pp, tmp);
					}
				}
			} while (from != to);
		}
	}
	/// <summary>
	/// Runs the registry's destructor logic first. The storage itself is released only when bit 0
	/// of flags is set, so a caller that clears the bit tears down the object in place and keeps
	/// its memory. The pointer that was passed in is returned in both cases.
	/// </summary>
	internal static unsafe void* DeleteMiscErrorsRegistry(alohacom.MiscErrors.Registry *a, System.UInt32 flags) {
		Module1.MiscErrorsRegistryDestruct(a);
		if ((flags & 1) != 0) {
			Module1.delete(a);
		}
		return a;
	}
	internal static unsafe alohacom.MiscErrors *InitMiscErrors(alohacom.MiscErrors *a, alohacom.MiscErrors.Id id) {
		*(System.Int32*)a = (System.Int32)id;
		return a;
	}
	/// <summary>
	/// A default-constructed value holds InvalidId, which is the state IsMiscErrorsValid reports as
	/// invalid.
	/// </summary>
	internal static unsafe alohacom.MiscErrors *InitMiscErrors(alohacom.MiscErrors *a) {
		*(System.Int32*)a = InvalidId;
		return a;
	}
	/// <summary>
	/// Copies the raw 32-bit Id into a, with no range or validity check.
	/// </summary>
	internal static unsafe alohacom.MiscErrors.Id *AssignMiscErrors(alohacom.MiscErrors *a, alohacom.MiscErrors.Id *assign) {
		*(System.Int32*)a = *(System.Int32*)assign;
		return assign;
	}
	internal static unsafe System.Boolean IsMiscErrorsValid(alohacom.MiscErrors *a) {
		return !(*(System.Int32*)a == InvalidId);
	}
	internal static unsafe void SetMiscErrors(alohacom.MiscErrors *a, alohacom.MiscErrors.Id id) {
		*(System.Int32*)a = (System.Int32)id;
	}
	internal static unsafe System.Boolean MiscErrorsEquals(alohacom.MiscErrors *a, alohacom.MiscErrors *compare) {
		return *(System.Int32*)a == *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean MiscErrorsEquals(alohacom.MiscErrors *a, alohacom.MiscErrors.Id *id) {
		return *(System.Int32*)a == *(System.Int32*)id;
	}
	internal static unsafe System.Boolean MiscErrorsNotEquals(alohacom.MiscErrors *a, alohacom.MiscErrors *compare) {
		return *(System.Int32*)a != *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean MiscErrorsNotEquals(alohacom.MiscErrors *a, alohacom.MiscErrors.Id *id) {
		return *(System.Int32*)a != *(System.Int32*)id;
	}
	/// <summary>
	/// The ordering operators compare the raw signed Id values. LessOrEqual and GreaterOrEqual are
	/// written as the negation of the strict opposite test, so equal Ids satisfy both.
	/// </summary>
	internal static unsafe System.Boolean MiscErrorsLess(alohacom.MiscErrors *a, alohacom.MiscErrors *compare) {
		return *(System.Int32*)a < *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean MiscErrorsLessOrEqual(alohacom.MiscErrors *a, alohacom.MiscErrors *compare) {
		return !(*(System.Int32*)a > *(System.Int32*)compare);
	}
	internal static unsafe System.Boolean MiscErrorsGreater(alohacom.MiscErrors *a, alohacom.MiscErrors *compare) {
		return *(System.Int32*)a > *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean MiscErrorsGreaterOrEqual(alohacom.MiscErrors *a, alohacom.MiscErrors *compare) {
		return !(*(System.Int32*)a < *(System.Int32*)compare);
	}
	/// <summary>
	/// Same test as MiscErrorsEquals with the arguments in the other order, so an Id can appear on
	/// the left side of a comparison.
	/// </summary>
	internal static unsafe System.Boolean IdEquals(alohacom.MiscErrors.Id *id, alohacom.MiscErrors *value) {
		return *(System.Int32*)value == *(System.Int32*)id;
	}
	internal static unsafe System.Boolean IdNotEquals(alohacom.MiscErrors.Id *id, alohacom.MiscErrors *value) {
		return *(System.Int32*)value != *(System.Int32*)id;
	}
	/// <summary>
	/// An Item stores its Id at byte 12.
	/// </summary>
	internal static unsafe alohacom.MiscErrors.Id MiscErrorsItemId(alohacom.MiscErrors.Item *a) {
		return (alohacom.MiscErrors.Id)(*(System.Int32*)((IntPtr)(void*)a + 12));
	}
	/// <summary>
	/// The hash is the value's integer reinterpreted as unsigned. Equal values therefore hash
	/// equally, and a negative Id becomes a large unsigned number.
	/// </summary>
	internal static unsafe uint qHash(alohacom.MiscErrors *value) {
		return (System.UInt32)Module1.MiscErrorsValue(value);
	}
	/// <summary>
	/// The wrapper's first 4 bytes hold the raw registry pointer, and GetMiscErrorsRegistry reads
	/// the same slot back. No ownership action is taken in either direction.
	/// </summary>
	internal static unsafe boost.MiscErrorsRegistryPtr *InitMiscErrorsRegistryPtr(boost.MiscErrorsRegistryPtr *a, alohacom.MiscErrors.Registry *p) {
		*(System.Int32*)a = (System.Int32)p;
		return a;
	}
	internal static unsafe alohacom.MiscErrors.Registry *GetMiscErrorsRegistry(boost.MiscErrorsRegistryPtr *a) {
		return *(alohacom.MiscErrors.Registry**)a;
	}
	/// <summary>
	/// The data pointer is read from a only after MiscErrorsMapDetach returns, so the iterator
	/// refers to whatever block a points to after that call. The const overload below skips the
	/// detach.
	/// </summary>
	internal static unsafe MiscErrorsMap.iterator *MiscErrorsMapBegin(MiscErrorsMap *a, MiscErrorsMap.iterator *b) {
		Module1.MiscErrorsMapDetach(a);
		MiscErrorsMapNode* d;
		// With a non-zero root, the first node is taken from the pointer at byte 20 of the block.
		// An empty map instead yields the sentinel at byte 8, the same node End returns, so begin
		// equals end and a loop runs zero times.
		if (*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 12) != 0) {
			d = (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 20));
		} else {
			d = (MiscErrorsMapNode*)((IntPtr)(void*)*(System.Int32*)a + 8);
		}
		*(System.Int32*)b = (System.Int32)d;
		return b;
	}
	internal static unsafe MiscErrorsMap.const_iterator *MiscErrorsMapBegin(MiscErrorsMap *a, MiscErrorsMap.const_iterator *b) {
		MiscErrorsMapNode* d;
		if (*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 12) != 0) {
			d = (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 20));
		} else {
			d = (MiscErrorsMapNode*)((IntPtr)(void*)*(System.Int32*)a + 8);
		}
		*(System.Int32*)b = (System.Int32)d;
		return b;
	}
	/// <summary>
	/// The end iterator is the address of the sentinel embedded at byte 8 of the data block. Its
	/// left slot lines up with byte 12, which is where the root is read.
	/// </summary>
	internal static unsafe MiscErrorsMap.iterator *MiscErrorsMapEnd(MiscErrorsMap *a, MiscErrorsMap.iterator *b) {
		Module1.MiscErrorsMapDetach(a);
		*(System.Int32*)b = *(System.Int32*)a + 8;
		return b;
	}
	internal static unsafe MiscErrorsMap.const_iterator *MiscErrorsMapEnd(MiscErrorsMap *a, MiscErrorsMap.const_iterator *b) {
		*(System.Int32*)b = *(System.Int32*)a + 8;
		return b;
	}
	/// <summary>
	/// Returns the address of the node's Item pointer slot rather than the Item itself, so callers
	/// can read or replace the stored pointer.
	/// </summary>
	internal static unsafe alohacom.MiscErrors.Item **MiscErrorsIteratorValue(MiscErrorsMap.iterator *a) {
		return (alohacom.MiscErrors.Item**)(*(System.Int32*)a + 16);
	}
	/// <summary>
	/// Iterators are equal only when they refer to the same node address. Iterators from different
	/// data blocks therefore never compare equal, even with matching keys.
	/// </summary>
	internal static unsafe System.Boolean MiscErrorsIteratorNotEquals(MiscErrorsMap.iterator *a, MiscErrorsMap.iterator *o) {
		return *(System.Int32*)a != *(System.Int32*)o;
	}
	internal static unsafe alohacom.MiscErrors.Item **MiscErrorsConstIteratorValue(MiscErrorsMap.const_iterator *a) {
		return (alohacom.MiscErrors.Item**)(*(System.Int32*)a + 16);
	}
	internal static unsafe System.Boolean MiscErrorsConstIteratorNotEquals(MiscErrorsMap.const_iterator *a, MiscErrorsMap.const_iterator *o) {
		return *(System.Int32*)a != *(System.Int32*)o;
	}
	/// <summary>
	/// An iterator is just the node pointer in its first 4 bytes.
	/// </summary>
	internal static unsafe MiscErrorsMap.iterator *InitMiscErrorsIterator(MiscErrorsMap.iterator *a, MiscErrorsMapNode *node) {
		*(System.Int32*)a = (System.Int32)node;
		return a;
	}
	internal static unsafe MiscErrorsMap.const_iterator *InitMiscErrorsConstIterator(MiscErrorsMap.const_iterator *a, MiscErrorsMapNode *node) {
		*(System.Int32*)a = (System.Int32)node;
		return a;
	}
	internal static unsafe MiscErrorsMapNode *MiscErrorsMapDataEnd(MiscErrorsMapData *a) {
		return (MiscErrorsMapNode*)((IntPtr)(void*)a + 8);
	}
	/// <summary>
	/// Uses the same begin rule as MiscErrorsMapBegin, but takes a data block directly and does not
	/// detach.
	/// </summary>
	internal static unsafe MiscErrorsMapNode *MiscErrorsMapDataBegin(MiscErrorsMapData *a) {
		if (*(System.Int32*)((IntPtr)(void*)a + 12) != 0) {
			return (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 20));
		} else {
			return (MiscErrorsMapNode*)((IntPtr)(void*)a + 8);
		}
	}
	/// <summary>
	/// The tree is released before the block itself because the root is read from inside the block.
	/// Freeing the data first would leave that read pointing at released memory.
	/// </summary>
	internal static unsafe void DestroyMiscErrorsMapData(MiscErrorsMapData *a) {
		System.Int32 deleteNode = *(System.Int32*)((IntPtr)(void*)a + 12);
		if (deleteNode != 0) {
			Module1.DestroyMiscErrorsSubTree((MiscErrorsMapNode*)deleteNode);
			Module1.MapDataFreeTree((QMapDataBase*)a, (QMapNodeBase*)(*(System.Int32*)((IntPtr)(void*)a + 12)), 4);
		}
		Module1.MapDataFreeData((QMapDataBase*)a);
	}
	/// <summary>
	/// Thin typed wrappers over the shared in-order step and its reverse.
	/// </summary>
	internal static unsafe MiscErrorsMapNode *MiscErrorsNodeNext(MiscErrorsMapNode *a) {
		return (MiscErrorsMapNode*)Module1.NodeNext((QMapNodeBase*)a);
	}
	internal static unsafe MiscErrorsMapNode *MiscErrorsNodePrevious(MiscErrorsMapNode *a) {
		return (MiscErrorsMapNode*)Module1.NodePrevious((QMapNodeBase*)a);
	}
	internal static unsafe MiscErrorsMapNode *MiscErrorsMapDataRoot(MiscErrorsMapData *a) {
		return (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 12));
	}
	/// <summary>
	/// Returns null when the key is absent. Callers cannot tell a missing key from a stored null
	/// Item; MiscErrorsMapValueOrDefault lets them supply a distinct fallback.
	/// </summary>
	internal static unsafe alohacom.MiscErrors.Item *MiscErrorsMapValue(MiscErrorsMap *a, alohacom.MiscErrors.Id *key) {
		MiscErrorsMapNode* node = Module1.MiscErrorsMapFindNode((MiscErrorsMapData*)(*(System.Int32*)a), key);
		if (node != null) {
			return (alohacom.MiscErrors.Item*)(*(System.Int32*)((IntPtr)(void*)node + 16));
		}
		return null;
	}
	/// <summary>
	/// Frees d with the same 4, 4 arguments used by AllocateMiscErrorsArray.
	/// </summary>
	internal static unsafe void FreeMiscErrorsVectorData(MiscErrorsVector *a, MiscErrorsVectorData *d) {
		Module1.ArrayDataPointer((QArrayData*)d);
		Module1.ArrayDataPointer((QArrayData*)d);
		Module1.ArrayDataDeallocate((QArrayData*)d, 4, 4);
	}
	/// <summary>
	/// Visits the whole subtree. It recurses on the left child and loops along the right child, so
	/// only left descents add to the stack depth. A null a is not checked and must not be passed.
	/// </summary>
	internal static unsafe void DestroyMiscErrorsSubTree(MiscErrorsMapNode *a) {
		while (true) {
			System.UInt32 left = *(System.UInt32*)((IntPtr)(void*)a + 4);
			if (left != 0) {
				Module1.DestroyMiscErrorsSubTree((MiscErrorsMapNode*)left);
			}
			System.UInt32 right = *(System.UInt32*)((IntPtr)(void*)a + 8);
			if (right == 0) {
				break;
			}
			a = (MiscErrorsMapNode*)right;
		}
	}
	/// <summary>
	/// Same address computation as MiscErrorsIteratorValue.
	/// </summary>
	internal static unsafe alohacom.MiscErrors.Item **MiscErrorsIteratorDereference(MiscErrorsMap.iterator *a) {
		return (alohacom.MiscErrors.Item**)(*(System.Int32*)a + 16);
	}
	internal static unsafe alohacom.MiscErrors *MiscErrorsArrayBegin(MiscErrorsVectorData *a, alohacom.MiscErrors *unused) {
		return (alohacom.MiscErrors*)Module1.ArrayDataPointer((QArrayData*)a);
	}
	/// <summary>
	/// Like MemoryTypeArrayEnd: the end is the data pointer plus the count stored at byte 4 of the
	/// block.
	/// </summary>
	internal static unsafe alohacom.MiscErrors *MiscErrorsArrayEnd(MiscErrorsVectorData *a, alohacom.MiscErrors *unused) {
		alohacom.MiscErrors* result = (alohacom.MiscErrors*)Module1.ArrayDataPointer((QArrayData*)a);
		return result + *(System.Int32*)((IntPtr)(void*)a + 4);
	}
	internal static unsafe void MiscErrorsArrayDeallocate(QArrayData *data) {
		Module1.ArrayDataDeallocate(data, 4, 4);
	}
	/// <summary>
	/// Returns a new empty data block, with its root slot read as zero by the begin and find
	/// helpers.
	/// </summary>
	internal static unsafe MiscErrorsMapData *CreateMiscErrorsMapData() {
		return (MiscErrorsMapData*)Module1.MapDataCreate();
	}
	internal static unsafe MiscErrorsMapNode *MiscErrorsNodeLeft(MiscErrorsMapNode *a) {
		return (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 4));
	}
	internal static unsafe MiscErrorsMapNode *MiscErrorsNodeRight(MiscErrorsMapNode *a) {
		return (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 8));
	}
	internal static unsafe alohacom.MiscErrors *MiscErrorsArrayData(MiscErrorsVectorData *a) {
		return (alohacom.MiscErrors*)Module1.ArrayDataPointer((QArrayData*)a);
	}
	/// <summary>
	/// On a miss, returns the pointer held in *defaultValue; otherwise it returns the node's Item
	/// pointer at byte 16.
	/// </summary>
	internal static unsafe alohacom.MiscErrors.Item *MiscErrorsMapValueOrDefault(MiscErrorsMap *a, alohacom.MiscErrors.Id *key, alohacom.MiscErrors.Item **defaultValue) {
		MiscErrorsMapNode* node = Module1.MiscErrorsMapFindNode((MiscErrorsMapData*)(*(System.Int32*)a), key);
		if (node != null) {
			return (alohacom.MiscErrors.Item*)(*(System.Int32*)((IntPtr)(void*)node + 16));
		}
		return (alohacom.MiscErrors.Item*)(*(System.Int32*)defaultValue);
	}
	/// <summary>
	/// Same two-step search as MemoryTypeMapFindNode: a lower bound first, then the reverse
	/// less-than test to confirm equality.
	/// </summary>
	internal static unsafe MiscErrorsMapNode *MiscErrorsMapFindNode(MiscErrorsMapData *a, alohacom.MiscErrors.Id *akey) {
		if (*(System.Int32*)((IntPtr)(void*)a + 12) != 0) {
			MiscErrorsMapNode* y = Module1.MiscErrorsNodeLowerBound((MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 12)), akey);
			if (y != null && !(*(System.Int32*)akey < *(System.Int32*)((IntPtr)(void*)y + 12))) {
				return y;
			}
		}
		return null;
	}
	/// <summary>
	/// Recursive deep copy into d that keeps each node's key, Item pointer, color and child shape.
	/// Children are re-parented to their new copies, and a leaf gets explicit zero child slots.
	/// </summary>
	internal static unsafe MiscErrorsMapNode *MiscErrorsNodeCopy(MiscErrorsMapNode *a, MiscErrorsMapData *d) {
		MiscErrorsMapNode* cur = Module1.MiscErrorsMapDataCreateNode(d, (alohacom.MiscErrors.Id*)((IntPtr)(void*)a + 12), (alohacom.MiscErrors.Item**)((IntPtr)(void*)a + 16), null, false);
		Module1.NodeSetColor((QMapNodeBase*)cur, Module1.NodeColor((QMapNodeBase*)a));
		if (*(System.UInt32*)((IntPtr)(void*)a + 4) != 0) {
			MiscErrorsMapNode* leftCopy = Module1.MiscErrorsNodeCopy((MiscErrorsMapNode*)(*(System.UInt32*)((IntPtr)(void*)a + 4)), d);
			*(System.Int32*)((IntPtr)(void*)cur + 4) = (System.Int32)leftCopy;
			Module1.NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)cur);
		} else {
			*(System.Int32*)((IntPtr)(void*)cur + 4) = 0;
		}
		if (*(System.UInt32*)((IntPtr)(void*)a + 8) != 0) {
			MiscErrorsMapNode* rightCopy = Module1.MiscErrorsNodeCopy((MiscErrorsMapNode*)(*(System.UInt32*)((IntPtr)(void*)a + 8)), d);
			*(System.Int32*)((IntPtr)(void*)cur + 8) = (System.Int32)rightCopy;
			Module1.NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)cur);
		} else {
			*(System.Int32*)((IntPtr)(void*)cur + 8) = 0;
		}
		return cur;
	}
	internal static unsafe void MiscErrorsRangeNoOp(MiscErrorsVector *a, alohacom.MiscErrors *from, alohacom.MiscErrors *to) {
	}
	/// <summary>
	/// Allocation for MiscErrors arrays; the 4, 4 pair must match MiscErrorsArrayDeallocate and
	/// FreeMiscErrorsVectorData.
	/// </summary>
	internal static unsafe MiscErrorsVectorData *AllocateMiscErrorsArray(System.UInt32 capacity, QArrayDataAllocationOptions options) {
		return (MiscErrorsVectorData*)Module1.ArrayDataAllocate(4, 4, capacity, options);
	}
	internal static unsafe System.Boolean MiscErrorsIdLess(alohacom.MiscErrors.Id *key1, alohacom.MiscErrors.Id *key2) {
		return *(System.Int32*)key1 < *(System.Int32*)key2;
	}
	/// <summary>
	/// Returns the leftmost node whose key is greater than or equal to *key, or null if every key
	/// is smaller or the subtree is empty. Example: for keys 2, 6 and 9 with key 7, the result is
	/// 9.
	/// </summary>
	internal static unsafe MiscErrorsMapNode *MiscErrorsNodeLowerBound(MiscErrorsMapNode *a, alohacom.MiscErrors.Id *key) {
		MiscErrorsMapNode* lastNode = a;
		MiscErrorsMapNode* near = null;
		if (a != null) {
			System.Int32 _key = *(System.Int32*)key;
			do {
				if (*(System.Int32*)((IntPtr)(void*)lastNode + 12) < _key) {
					lastNode = (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)lastNode + 8));
				} else {
					near = lastNode;
					lastNode = (MiscErrorsMapNode*)(*(System.Int32*)((IntPtr)(void*)lastNode + 4));
				}
			} while (lastNode != null);
		}
		return near;
	}
	/// <summary>
	/// Sets each element from from up to, but not including, to to InvalidId. Nothing is written
	/// when from equals to.
	/// </summary>
	internal static unsafe void DestructMiscErrorsRange(MiscErrorsVector *a, alohacom.MiscErrors *from, alohacom.MiscErrors *to) {
		if (from != to) {
			do {
				alohacom.MiscErrors* tmp = from++;
				alohacom.MiscErrors* pp = null;
				System.Boolean deleted = false;
				try {
					alohacom.MiscErrors* _pp = tmp;
					pp = _pp;
					if (_pp == null) {
						deleted = true;
					} else {
						*(System.Int32*)_pp = InvalidId;
						deleted = true;
					}
				} finally {
					if (!deleted) {
						Module1.delete(pp, tmp);
					}
				}
			} while (from != to);
		}
	}
	/// <summary>
	/// Destructs the PrgMedium registry and frees its storage only if bit 0 of flags is set; the
	/// argument pointer is returned either way.
	/// </summary>
	internal static unsafe void* DeletePrgMediumRegistry(alohacom.PrgMedium.Registry *a, System.UInt32 flags) {
		Module1.PrgMediumRegistryDestruct(a);
		if ((flags & 1) != 0) {
			Module1.delete(a);
		}
		return a;
	}
	internal static unsafe alohacom.PrgMedium *InitPrgMedium(alohacom.PrgMedium *a, alohacom.PrgMedium.Id id) {
		*(System.Int32*)a = (System.Int32)id;
		return a;
	}
	/// <summary>
	/// Starts the value as InvalidId, so IsPrgMediumValid returns false until an Id is set.
	/// </summary>
	internal static unsafe alohacom.PrgMedium *InitPrgMedium(alohacom.PrgMedium *a) {
		*(System.Int32*)a = InvalidId;
		return a;
	}
	internal static unsafe alohacom.PrgMedium.Id *AssignPrgMedium(alohacom.PrgMedium *a, alohacom.PrgMedium.Id *assign) {
		*(System.Int32*)a = *(System.Int32*)assign;
		return assign;
	}
	/// <summary>
	/// Validity means only that the stored Id differs from InvalidId; no other range is checked.
	/// </summary>
	internal static unsafe System.Boolean IsPrgMediumValid(alohacom.PrgMedium *a) {
		return !(*(System.Int32*)a == InvalidId);
	}
	internal static unsafe void SetPrgMedium(alohacom.PrgMedium *a, alohacom.PrgMedium.Id id) {
		*(System.Int32*)a = (System.Int32)id;
	}
	internal static unsafe System.Boolean PrgMediumEquals(alohacom.PrgMedium *a, alohacom.PrgMedium *compare) {
		return *(System.Int32*)a == *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean PrgMediumEquals(alohacom.PrgMedium *a, alohacom.PrgMedium.Id *id) {
		return *(System.Int32*)a == *(System.Int32*)id;
	}
	internal static unsafe System.Boolean PrgMediumNotEquals(alohacom.PrgMedium *a, alohacom.PrgMedium *compare) {
		return *(System.Int32*)a != *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean PrgMediumNotEquals(alohacom.PrgMedium *a, alohacom.PrgMedium.Id *id) {
		return *(System.Int32*)a != *(System.Int32*)id;
	}
	internal static unsafe System.Boolean PrgMediumLess(alohacom.PrgMedium *a, alohacom.PrgMedium *compare) {
		return *(System.Int32*)a < *(System.Int32*)compare;
	}
	/// <summary>
	/// As with MiscErrors, these compare signed raw Ids, and the inclusive forms are negations of
	/// the strict opposite.
	/// </summary>
	internal static unsafe System.Boolean PrgMediumLessOrEqual(alohacom.PrgMedium *a, alohacom.PrgMedium *compare) {
		return !(*(System.Int32*)a > *(System.Int32*)compare);
	}
	internal static unsafe System.Boolean PrgMediumGreater(alohacom.PrgMedium *a, alohacom.PrgMedium *compare) {
		return *(System.Int32*)a > *(System.Int32*)compare;
	}
	internal static unsafe System.Boolean PrgMediumGreaterOrEqual(alohacom.PrgMedium *a, alohacom.PrgMedium *compare) {
		return !(*(System.Int32*)a < *(System.Int32*)compare);
	}
	internal static unsafe System.Boolean IdEquals(alohacom.PrgMedium.Id *id, alohacom.PrgMedium *value) {
		return *(System.Int32*)value == *(System.Int32*)id;
	}
	internal static unsafe System.Boolean IdNotEquals(alohacom.PrgMedium.Id *id, alohacom.PrgMedium *value) {
		return *(System.Int32*)value != *(System.Int32*)id;
	}
	/// <summary>
	/// Reads the Id stored at byte 12 of a PrgMedium Item.
	/// </summary>
	internal static unsafe alohacom.PrgMedium.Id PrgMediumItemId(alohacom.PrgMedium.Item *a) {
		return (alohacom.PrgMedium.Id)(*(System.Int32*)((IntPtr)(void*)a + 12));
	}
	/// <summary>
	/// Hashes the raw Id cast to unsigned, so the hash agrees with PrgMediumEquals.
	/// </summary>
	internal static unsafe uint qHash(alohacom.PrgMedium *value) {
		return (System.UInt32)Module1.PrgMediumValue(value);
	}
	/// <summary>
	/// Stores p unchanged in the wrapper's first 4 bytes.
	/// </summary>
	internal static unsafe boost.PrgMediumRegistryPtr *InitPrgMediumRegistryPtr(boost.PrgMediumRegistryPtr *a, alohacom.PrgMedium.Registry *p) {
		*(System.Int32*)a = (System.Int32)p;
		return a;
	}
	internal static unsafe alohacom.PrgMedium.Registry *GetPrgMediumRegistry(boost.PrgMediumRegistryPtr *a) {
		return *(alohacom.PrgMedium.Registry**)a;
	}
	/// <summary>
	/// Calls PrgMediumMapDetach first and only then reads the data pointer. The result is the
	/// cached first node, or the sentinel at byte 8 when the root at byte 12 is zero.
	/// </summary>
	internal static unsafe PrgMediumMap.iterator *PrgMediumMapBegin(PrgMediumMap *a, PrgMediumMap.iterator *b) {
		Module1.PrgMediumMapDetach(a);
		PrgMediumMapNode* d;
		if (*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 12) != 0) {
			d = (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 20));
		} else {
			d = (PrgMediumMapNode*)((IntPtr)(void*)*(System.Int32*)a + 8);
		}
		*(System.Int32*)b = (System.Int32)d;
		return b;
	}
	/// <summary>
	/// Read-only begin with no detach call; an empty map gives the same sentinel address as
	/// PrgMediumMapEnd.
	/// </summary>
	internal static unsafe PrgMediumMap.const_iterator *PrgMediumMapBegin(PrgMediumMap *a, PrgMediumMap.const_iterator *b) {
		PrgMediumMapNode* d;
		if (*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 12) != 0) {
			d = (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)*(System.Int32*)a + 20));
		} else {
			d = (PrgMediumMapNode*)((IntPtr)(void*)*(System.Int32*)a + 8);
		}
		*(System.Int32*)b = (System.Int32)d;
		return b;
	}
	/// <summary>
	/// Detaches, then points the iterator at the sentinel at byte 8 of the current data block.
	/// </summary>
	internal static unsafe PrgMediumMap.iterator *PrgMediumMapEnd(PrgMediumMap *a, PrgMediumMap.iterator *b) {
		Module1.PrgMediumMapDetach(a);
		*(System.Int32*)b = *(System.Int32*)a + 8;
		return b;
	}
	internal static unsafe PrgMediumMap.const_iterator *PrgMediumMapEnd(PrgMediumMap *a, PrgMediumMap.const_iterator *b) {
		*(System.Int32*)b = *(System.Int32*)a + 8;
		return b;
	}
	/// <summary>
	/// Gives a pointer to the Item pointer slot at byte 16 of the current node.
	/// </summary>
	internal static unsafe alohacom.PrgMedium.Item **PrgMediumIteratorValue(PrgMediumMap.iterator *a) {
		return (alohacom.PrgMedium.Item**)(*(System.Int32*)a + 16);
	}
	/// <summary>
	/// Iterator comparison is by node address only.
	/// </summary>
	internal static unsafe System.Boolean PrgMediumIteratorNotEquals(PrgMediumMap.iterator *a, PrgMediumMap.iterator *o) {
		return *(System.Int32*)a != *(System.Int32*)o;
	}
	internal static unsafe alohacom.PrgMedium.Item **PrgMediumConstIteratorValue(PrgMediumMap.const_iterator *a) {
		return (alohacom.PrgMedium.Item**)(*(System.Int32*)a + 16);
	}
	internal static unsafe System.Boolean PrgMediumConstIteratorNotEquals(PrgMediumMap.const_iterator *a, PrgMediumMap.const_iterator *o) {
		return *(System.Int32*)a != *(System.Int32*)o;
	}
	internal static unsafe PrgMediumMap.iterator *InitPrgMediumIterator(PrgMediumMap.iterator *a, PrgMediumMapNode *node) {
		*(System.Int32*)a = (System.Int32)node;
		return a;
	}
	internal static unsafe PrgMediumMap.const_iterator *InitPrgMediumConstIterator(PrgMediumMap.const_iterator *a, PrgMediumMapNode *node) {
		*(System.Int32*)a = (System.Int32)node;
		return a;
	}
	/// <summary>
	/// The sentinel node at byte 8 doubles as the end position, and its left slot at byte 12 holds
	/// the root.
	/// </summary>
	internal static unsafe PrgMediumMapNode *PrgMediumMapDataEnd(PrgMediumMapData *a) {
		return (PrgMediumMapNode*)((IntPtr)(void*)a + 8);
	}
	internal static unsafe PrgMediumMapNode *PrgMediumMapDataBegin(PrgMediumMapData *a) {
		if (*(System.Int32*)((IntPtr)(void*)a + 12) != 0) {
			return (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 20));
		} else {
			return (PrgMediumMapNode*)((IntPtr)(void*)a + 8);
		}
	}
	/// <summary>
	/// Frees the tree nodes before the data block, because the root pointer is read from byte 12 of
	/// that block.
	/// </summary>
	internal static unsafe void DestroyPrgMediumMapData(PrgMediumMapData *a) {
		System.Int32 deleteNode = *(System.Int32*)((IntPtr)(void*)a + 12);
		if (deleteNode != 0) {
			Module1.DestroyPrgMediumSubTree((PrgMediumMapNode*)deleteNode);
			Module1.MapDataFreeTree((QMapDataBase*)a, (QMapNodeBase*)(*(System.Int32*)((IntPtr)(void*)a + 12)), 4);
		}
		Module1.MapDataFreeData((QMapDataBase*)a);
	}
	internal static unsafe PrgMediumMapNode *PrgMediumNodeNext(PrgMediumMapNode *a) {
		return (PrgMediumMapNode*)Module1.NodeNext((QMapNodeBase*)a);
	}
	internal static unsafe PrgMediumMapNode *PrgMediumNodePrevious(PrgMediumMapNode *a) {
		return (PrgMediumMapNode*)Module1.NodePrevious((QMapNodeBase*)a);
	}
	internal static unsafe PrgMediumMapNode *PrgMediumMapDataRoot(PrgMediumMapData *a) {
		return (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 12));
	}
	/// <summary>
	/// A null result means the key is absent.
	/// </summary>
	internal static unsafe alohacom.PrgMedium.Item *PrgMediumMapValue(PrgMediumMap *a, alohacom.PrgMedium.Id *key) {
		PrgMediumMapNode* node = Module1.PrgMediumMapFindNode((PrgMediumMapData*)(*(System.Int32*)a), key);
		if (node != null) {
			return (alohacom.PrgMedium.Item*)(*(System.Int32*)((IntPtr)(void*)node + 16));
		}
		return null;
	}
	/// <summary>
	/// Releases d with the 4, 4 pair used by AllocatePrgMediumArray.
	/// </summary>
	internal static unsafe void FreePrgMediumVectorData(PrgMediumVector *a, PrgMediumVectorData *d) {
		Module1.ArrayDataPointer((QArrayData*)d);
		Module1.ArrayDataPointer((QArrayData*)d);
		Module1.ArrayDataDeallocate((QArrayData*)d, 4, 4);
	}
	/// <summary>
	/// Recursion goes down left children, while right children are followed in the loop, so a
	/// right-leaning tree does not deepen the stack.
	/// </summary>
	internal static unsafe void DestroyPrgMediumSubTree(PrgMediumMapNode *a) {
		while (true) {
			System.UInt32 left = *(System.UInt32*)((IntPtr)(void*)a + 4);
			if (left != 0) {
				Module1.DestroyPrgMediumSubTree((PrgMediumMapNode*)left);
			}
			System.UInt32 right = *(System.UInt32*)((IntPtr)(void*)a + 8);
			if (right == 0) {
				break;
			}
			a = (PrgMediumMapNode*)right;
		}
	}
	internal static unsafe alohacom.PrgMedium.Item **PrgMediumIteratorDereference(PrgMediumMap.iterator *a) {
		return (alohacom.PrgMedium.Item**)(*(System.Int32*)a + 16);
	}
	internal static unsafe alohacom.PrgMedium *PrgMediumArrayBegin(PrgMediumVectorData *a, alohacom.PrgMedium *unused) {
		return (alohacom.PrgMedium*)Module1.ArrayDataPointer((QArrayData*)a);
	}
	internal static unsafe alohacom.PrgMedium *PrgMediumArrayEnd(PrgMediumVectorData *a, alohacom.PrgMedium *unused) {
		alohacom.PrgMedium* result = (alohacom.PrgMedium*)Module1.ArrayDataPointer((QArrayData*)a);
		return result + *(System.Int32*)((IntPtr)(void*)a + 4);
	}
	internal static unsafe void PrgMediumArrayDeallocate(QArrayData *data) {
		Module1.ArrayDataDeallocate(data, 4, 4);
	}
	internal static unsafe PrgMediumMapData *CreatePrgMediumMapData() {
		return (PrgMediumMapData*)Module1.MapDataCreate();
	}
	internal static unsafe PrgMediumMapNode *PrgMediumNodeLeft(PrgMediumMapNode *a) {
		return (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 4));
	}
	internal static unsafe PrgMediumMapNode *PrgMediumNodeRight(PrgMediumMapNode *a) {
		return (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 8));
	}
	internal static unsafe alohacom.PrgMedium *PrgMediumArrayData(PrgMediumVectorData *a) {
		return (alohacom.PrgMedium*)Module1.ArrayDataPointer((QArrayData*)a);
	}
	/// <summary>
	/// The default is read through defaultValue only when the lookup misses.
	/// </summary>
	internal static unsafe alohacom.PrgMedium.Item *PrgMediumMapValueOrDefault(PrgMediumMap *a, alohacom.PrgMedium.Id *key, alohacom.PrgMedium.Item **defaultValue) {
		PrgMediumMapNode* node = Module1.PrgMediumMapFindNode((PrgMediumMapData*)(*(System.Int32*)a), key);
		if (node != null) {
			return (alohacom.PrgMedium.Item*)(*(System.Int32*)((IntPtr)(void*)node + 16));
		}
		return (alohacom.PrgMedium.Item*)(*(System.Int32*)defaultValue);
	}
	/// <summary>
	/// An empty tree (root zero) returns null without a walk. Otherwise a lower-bound node is
	/// accepted only when akey is not less than its key, which, together with the lower-bound rule,
	/// means the keys are equal.
	/// </summary>
	internal static unsafe PrgMediumMapNode *PrgMediumMapFindNode(PrgMediumMapData *a, alohacom.PrgMedium.Id *akey) {
		if (*(System.Int32*)((IntPtr)(void*)a + 12) != 0) {
			PrgMediumMapNode* y = Module1.PrgMediumNodeLowerBound((PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)a + 12)), akey);
			if (y != null && !(*(System.Int32*)akey < *(System.Int32*)((IntPtr)(void*)y + 12))) {
				return y;
			}
		}
		return null;
	}
	/// <summary>
	/// Copies the subtree at a into d. Each node keeps its key, Item pointer and color, and both
	/// children are copied recursively and linked back through their parent pointers.
	/// </summary>
	internal static unsafe PrgMediumMapNode *PrgMediumNodeCopy(PrgMediumMapNode *a, PrgMediumMapData *d) {
		PrgMediumMapNode* cur = Module1.PrgMediumMapDataCreateNode(d, (alohacom.PrgMedium.Id*)((IntPtr)(void*)a + 12), (alohacom.PrgMedium.Item**)((IntPtr)(void*)a + 16), null, false);
		Module1.NodeSetColor((QMapNodeBase*)cur, Module1.NodeColor((QMapNodeBase*)a));
		if (*(System.UInt32*)((IntPtr)(void*)a + 4) != 0) {
			PrgMediumMapNode* leftCopy = Module1.PrgMediumNodeCopy((PrgMediumMapNode*)(*(System.UInt32*)((IntPtr)(void*)a + 4)), d);
			*(System.Int32*)((IntPtr)(void*)cur + 4) = (System.Int32)leftCopy;
			Module1.NodeSetParent((QMapNodeBase*)leftCopy, (QMapNodeBase*)cur);
		} else {
			*(System.Int32*)((IntPtr)(void*)cur + 4) = 0;
		}
		if (*(System.UInt32*)((IntPtr)(void*)a + 8) != 0) {
			PrgMediumMapNode* rightCopy = Module1.PrgMediumNodeCopy((PrgMediumMapNode*)(*(System.UInt32*)((IntPtr)(void*)a + 8)), d);
			*(System.Int32*)((IntPtr)(void*)cur + 8) = (System.Int32)rightCopy;
			Module1.NodeSetParent((QMapNodeBase*)rightCopy, (QMapNodeBase*)cur);
		} else {
			*(System.Int32*)((IntPtr)(void*)cur + 8) = 0;
		}
		return cur;
	}
	internal static unsafe void PrgMediumRangeNoOp(PrgMediumVector *a, alohacom.PrgMedium *from, alohacom.PrgMedium *to) {
	}
	/// <summary>
	/// Allocates capacity PrgMedium elements using the same 4, 4 pair as the matching deallocate
	/// calls.
	/// </summary>
	internal static unsafe PrgMediumVectorData *AllocatePrgMediumArray(System.UInt32 capacity, QArrayDataAllocationOptions options) {
		return (PrgMediumVectorData*)Module1.ArrayDataAllocate(4, 4, capacity, options);
	}
	internal static unsafe System.Boolean PrgMediumIdLess(alohacom.PrgMedium.Id *key1, alohacom.PrgMedium.Id *key2) {
		return *(System.Int32*)key1 < *(System.Int32*)key2;
	}
	/// <summary>
	/// Walks right past smaller keys and left after recording a candidate. Example: for keys 4, 7
	/// and 10 with key 10, the walk is 7 → 10, where near becomes 10, then left to null, so 10 is
	/// returned.
	/// </summary>
	internal static unsafe PrgMediumMapNode *PrgMediumNodeLowerBound(PrgMediumMapNode *a, alohacom.PrgMedium.Id *key) {
		PrgMediumMapNode* lastNode = a;
		PrgMediumMapNode* near = null;
		if (a != null) {
			System.Int32 _key = *(System.Int32*)key;
			do {
				if (*(System.Int32*)((IntPtr)(void*)lastNode + 12) < _key) {
					lastNode = (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)lastNode + 8));
				} else {
					near = lastNode;
					lastNode = (PrgMediumMapNode*)(*(System.Int32*)((IntPtr)(void*)lastNode + 4));
				}
			} while (lastNode != null);
		}
		return near;
	}
}
