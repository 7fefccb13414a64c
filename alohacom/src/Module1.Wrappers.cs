/*
 * Glue helpers for native objects held through reference-counted holders, for lists of environment
 * types, and for GC handles that tie managed interfaces to native memory. Each holder is read as
 * two 4-byte words: the object pointer at offset 0 and the control-block word at offset 4. The
 * Assign methods copy wrapper objects holder by holder through AssignSharedPointer. The Swap
 * methods exchange both words without touching any count. The ReleaseSharedPointer overloads pass
 * a nonzero control-block word to ReleaseControlBlock. The Chip methods read the implementation
 * pointer out of the chip's holder and pass it on, the list helpers walk a data block of 4-byte
 * node slots, and each GC-root slot holds one GCHandle that must be created before use and freed
 * once.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns null whatever type_info is passed, so asking this holder for a deleter of any type
    /// yields none.
    /// </summary>
    internal static unsafe void* GetDeleter(boost.detail.rw* a, type_info* A_0)
    {
        return null;
    }

    /// <summary>
    /// Returns null for every holder, matching the typed lookup above.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.rw* a)
    {
        return null;
    }

    /// <summary>
    /// Copies the two holders of A_0 into a: the one at offset 4 and then the one at offset 12,
    /// each through AssignSharedPointer. The bytes before offset 4 are not written, so whatever a
    /// keeps there survives the assignment. The method returns a so calls can be chained. If a and
    /// A_0 are the same object, each call receives the same holder twice.
    /// </summary>
    internal static unsafe alohacom.AlohaComEnvironment* AssignEnvironment(alohacom.AlohaComEnvironment* a, alohacom.AlohaComEnvironment* A_0)
    {
        AssignSharedPointer((boost.ChipFunctionalityImplPtr*)((byte*)a + 4), (boost.ChipFunctionalityImplPtr*)((byte*)A_0 + 4));
        AssignSharedPointer((boost.EnvironmentImplPtr*)((byte*)a + 12), (boost.EnvironmentImplPtr*)((byte*)A_0 + 12));
        return a;
    }

    /// <summary>
    /// Runs DestructEnvironment every time, then frees the memory only when bit 0 of A_0 is set.
    /// A_0 = 0 leaves the storage allocated, while A_0 = 1 (or 3, since the other bits are ignored)
    /// also calls delete. The returned value is the address that was passed in, even when its
    /// memory has just been released, so in that case callers may compare it but must not
    /// dereference it.
    /// </summary>
    internal static unsafe void* EnvironmentScalarDelete(alohacom.AlohaComEnvironment* a, uint A_0)
    {
        DestructEnvironment(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    /// <summary>
    /// Calls ReleaseControlBlock only when the word at offset 4 is nonzero. An empty holder is left alone.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.EnvironmentImplPtr* a)
    {
        // The word is read as a uint and passed on as a raw value. The object pointer at offset 0
        // is neither read nor cleared, so the holder still contains its old words after the call.
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Applies the same release rule to the EnvironmentPtr holder. A zero word at offset 4 skips
    /// the call, any other value goes unchanged to ReleaseControlBlock, and neither word of the
    /// holder is reset.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.EnvironmentPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Returns the raw object pointer stored at offset 0 without touching the control block, so the
    /// count does not change and the result is null for an empty holder.
    /// </summary>
    internal static unsafe alohacom.AlohaComAutomaticsImpl* GetAutomaticsImpl(boost.AutomaticsImplPtr* a)
    {
        return *(alohacom.AlohaComAutomaticsImpl**)a;
    }

    /// <summary>
    /// Exchanges both halves of two holders: the object pointers at offset 0 and the control-block
    /// pointers at offset 4. No count is raised or lowered, because ownership only moves between
    /// the two holders. Swapping just one half would pair an object with another object's control
    /// block. Passing the same holder twice leaves it as it was.
    /// </summary>
    internal static unsafe void Swap(boost.EnvironmentImplPtr* a, boost.EnvironmentImplPtr* other)
    {
        alohacom.AlohaComEnvironmentImpl* tmp_px = *(alohacom.AlohaComEnvironmentImpl**)a;
        *(alohacom.AlohaComEnvironmentImpl**)a = *(alohacom.AlohaComEnvironmentImpl**)other;
        *(alohacom.AlohaComEnvironmentImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    /// <summary>
    /// Exchanges two raw pointers. Both arguments must point at valid slots, and nothing is
    /// released or retained.
    /// </summary>
    internal static unsafe void SwapPointers(alohacom.AlohaComEnvironmentImpl** _Left, alohacom.AlohaComEnvironmentImpl** _Right)
    {
        alohacom.AlohaComEnvironmentImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    /// <summary>
    /// Deletes every element pointer stored in a list data block, then disposes the block. The
    /// begin and end indices are ints at offsets 8 and 12, and the node slots start at offset 16, 4
    /// bytes each. With begin = 2 and end = 5, end points at d+36 and begin at d+24, so the loop
    /// deletes the slots at d+32, d+28 and d+24, last element first. When begin equals end, no
    /// element is deleted and only the block is disposed. The list pointer a is not read.
    /// </summary>
    internal static unsafe void DeallocList(EnvironmentTypeList* a, QListData.Data* d)
    {
        EnvironmentTypeList.Node* end = (EnvironmentTypeList.Node*)((byte*)d + 16 + *(int*)((byte*)d + 12) * 4);
        EnvironmentTypeList.Node* begin = (EnvironmentTypeList.Node*)((byte*)d + 16 + *(int*)((byte*)d + 8) * 4);
        while (end != begin)
        {
            // Stepping back before each delete keeps end exclusive, so the slot at the end index
            // itself is never touched.
            end = (EnvironmentTypeList.Node*)((byte*)end - 4);
            delete(*(void**)end);
        }
        // Runs only after every slot has been processed, because the slots are read from inside d.
        ListDataDispose(d);
    }

    /// <summary>
    /// Returns the argument unchanged, with no copy and no dereference.
    /// </summary>
    internal static unsafe alohacom.AlohaComEnvironmentImpl** Forward(alohacom.AlohaComEnvironmentImpl** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Deletes the element pointers in the half-open slot range [from, to), walking down from to -
    /// 4 to from so the last element goes first. For from = p and to = p + 12, it deletes the slots
    /// at p+8, p+4 and p. Equal bounds delete nothing. The list pointer a is not read, and the
    /// slots keep the addresses they held.
    /// </summary>
    internal static unsafe void DestructNode(EnvironmentTypeList* a, EnvironmentTypeList.Node* from, EnvironmentTypeList.Node* to)
    {
        if (from != to)
        {
            do
            {
                // The loop condition is checked only after each delete, so to must sit a whole
                // number of 4-byte slots above from for the walk to stop exactly at from.
                to = (EnvironmentTypeList.Node*)((byte*)to - 4);
                delete(*(void**)to);
            } while (to != from);
        }
    }

    /// <summary>
    /// Returns a as given. Neither a nor A_0 is read or written, so a keeps whatever it held
    /// before.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.EnvironmentPtr* A_0)
    {
        return a;
    }

    /// <summary>
    /// Like the overload above, this returns a untouched and ignores the environment pointer.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComEnvironment* A_0)
    {
        return a;
    }

    /// <summary>
    /// Returns null for every type_info, so this holder reports no deleter.
    /// </summary>
    internal static unsafe void* GetDeleter(boost.detail.sq* a, type_info* A_0)
    {
        return null;
    }

    /// <summary>
    /// Returns null for every holder.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.sq* a)
    {
        return null;
    }

    /// <summary>
    /// Reads the count as a plain int at offset 0. Counts of 0 and 1 give false, and any other
    /// value gives true, such as 2 or -1. The read is an ordinary load, so the answer describes one
    /// moment only.
    /// </summary>
    internal static unsafe bool IsShared(QtPrivate.RefCount* a)
    {
        int count = *(int*)a;
        return count != 1 && count != 0;
    }

    /// <summary>
    /// Creates a second GC handle for the object behind r's handle and stores it in a. After this,
    /// a and r each own a handle to the same managed object, and each must be freed once through
    /// FreeGcRoot. r must already hold a live handle, and that handle is not changed. If r's target
    /// is null, the new handle in a also targets null.
    /// </summary>
    internal static unsafe AutomaticsRoot* InitGcRoot(AutomaticsRoot* a, AutomaticsRoot* r)
    {
        // The slot stores the handle's IntPtr form as a raw pointer. Wrapping it back into an
        // IntPtr and casting to GCHandle recovers the handle that GCHandle.ToIntPtr produced.
        IntPtr pin = new IntPtr(*(void**)r);
        GCHandle pinableHolder = (GCHandle)pin;
        *(void**)a = GCHandle.ToIntPtr(GCHandle.Alloc(pinableHolder.Target)).ToPointer();
        return a;
    }

    /// <summary>
    /// Frees the handle stored in a and clears the slot to null, so this root no longer keeps the
    /// managed object alive. Copies made with InitGcRoot hold their own handles and must be freed
    /// separately.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcRoot(AutomaticsRoot* a)
    {
        IntPtr pin = new IntPtr(*(void**)a);
        GCHandle pinableHolder = (GCHandle)pin;
        pinableHolder.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// Returns the managed object behind the handle in a, cast to Fusion.IAutomatics. A null target
    /// returns null, and a target of another type makes the cast throw InvalidCastException. The
    /// slot must hold a live handle from InitGcRoot, not the null that FreeGcRoot leaves.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Fusion.IAutomatics GetTarget(AutomaticsRoot* a)
    {
        IntPtr pin = new IntPtr(*(void**)a);
        GCHandle pinableHolder = (GCHandle)pin;
        return (Fusion.IAutomatics)pinableHolder.Target;
    }

    /// <summary>
    /// Allocates a fresh handle whose target is null and stores it in a. Later AssignGcRoot calls
    /// then set the target without allocating again. Even while it refers to nothing, this handle
    /// must still be released with FreeGcRoot.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe EnvironmentRoot* InitGcRoot(EnvironmentRoot* a)
    {
        *(void**)a = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToPointer();
        return a;
    }

    /// <summary>
    /// Follows the same copy rule as the AutomaticsRoot version: a gets its own new handle to the
    /// object behind r's handle, and the two handles are freed separately.
    /// </summary>
    internal static unsafe EnvironmentRoot* InitGcRoot(EnvironmentRoot* a, EnvironmentRoot* r)
    {
        IntPtr pin = new IntPtr(*(void**)r);
        GCHandle pinableHolder = (GCHandle)pin;
        *(void**)a = GCHandle.ToIntPtr(GCHandle.Alloc(pinableHolder.Target)).ToPointer();
        return a;
    }

    /// <summary>
    /// Frees a's handle and nulls the slot. After this, the managed environment object stays alive
    /// only while some other handle or reference holds it.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcRoot(EnvironmentRoot* a)
    {
        IntPtr pin = new IntPtr(*(void**)a);
        GCHandle pinableHolder = (GCHandle)pin;
        pinableHolder.Free();
        *(void**)a = null;
    }

    /// <summary>
    /// Replaces the target of the handle already in a instead of allocating a new one, so
    /// InitGcRoot must have set up a first. Passing null keeps the handle but lets the previous
    /// object be collected. Copies made earlier with InitGcRoot keep their own old target. The
    /// method returns a.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe EnvironmentRoot* AssignGcRoot(EnvironmentRoot* a, Fusion.IEnvironment t)
    {
        IntPtr pin = new IntPtr(*(void**)a);
        GCHandle pinableHolder = (GCHandle)pin;
        pinableHolder.Target = t;
        return a;
    }

    /// <summary>
    /// Exchanges only the data-block pointers of two lists. The elements and their storage move
    /// with the block, and no node is copied or deleted. The method returns a.
    /// </summary>
    internal static unsafe EnvironmentTypeList* Swap(EnvironmentTypeList* a, EnvironmentTypeList* other)
    {
        QListData.Data* tmp_d = *(QListData.Data**)a;
        *(QListData.Data**)a = *(QListData.Data**)other;
        *(QListData.Data**)other = tmp_d;
        return a;
    }

    /// <summary>
    /// Reads a as an EnvironmentTypeList and runs EnvironmentTypeListDestruct on it, so a must
    /// point at list memory.
    /// </summary>
    internal static unsafe void DestroyList(sy* a)
    {
        EnvironmentTypeListDestruct((EnvironmentTypeList*)a);
    }

    /// <summary>
    /// Passes t unchanged to EnvironmentTypeListAppend. Whatever that call places in the slots is
    /// later deleted by DeallocList or DestructNode.
    /// </summary>
    internal static unsafe void AppendToList(EnvironmentTypeList* a, alohacom.EnvironmentType* t)
    {
        EnvironmentTypeListAppend(a, t);
    }

    /// <summary>
    /// Two iterators are equal exactly when they hold the same slot address. The list itself is not
    /// consulted.
    /// </summary>
    internal static unsafe bool IteratorNotEquals(EnvironmentTypeList.const_iterator* a, EnvironmentTypeList.const_iterator* o)
    {
        return *(void**)a != *(void**)o;
    }

    /// <summary>
    /// Moves forward by one 4-byte slot. Nothing stops it at the end, so callers loop while
    /// IteratorNotEquals against ListEnd returns true.
    /// </summary>
    internal static unsafe EnvironmentTypeList.const_iterator* IteratorIncrement(EnvironmentTypeList.const_iterator* a)
    {
        *(byte**)a = *(byte**)a + 4;
        return a;
    }

    /// <summary>
    /// Stores the address of the first used slot, as given by ListDataBegin, into b, and returns b
    /// so it can be used at once. The same list address is read as QListData, whose first word is
    /// the data pointer that Swap exchanges.
    /// </summary>
    internal static unsafe EnvironmentTypeList.const_iterator* ListBegin(EnvironmentTypeList* a, EnvironmentTypeList.const_iterator* b)
    {
        *(void**)b = ListDataBegin((QListData*)a);
        return b;
    }

    /// <summary>
    /// Stores the one-past-last slot address from ListDataEnd into b. A typical walk calls
    /// ListBegin and ListEnd, reads each slot with NodeValue, and steps with IteratorIncrement
    /// until IteratorNotEquals returns false. For an empty list both addresses are equal, so the
    /// loop body never runs.
    /// </summary>
    internal static unsafe EnvironmentTypeList.const_iterator* ListEnd(EnvironmentTypeList* a, EnvironmentTypeList.const_iterator* b)
    {
        *(void**)b = ListDataEnd((QListData*)a);
        return b;
    }

    /// <summary>
    /// A node is one 4-byte slot holding an EnvironmentType pointer. This returns that pointer
    /// without copying the element.
    /// </summary>
    internal static unsafe alohacom.EnvironmentType* NodeValue(EnvironmentTypeList.Node* a)
    {
        return *(alohacom.EnvironmentType**)a;
    }

    /// <summary>
    /// Points the iterator at slot n and returns it. n is not checked against the list's bounds.
    /// </summary>
    internal static unsafe EnvironmentTypeList.const_iterator* InitIterator(EnvironmentTypeList.const_iterator* a, EnvironmentTypeList.Node* n)
    {
        *(EnvironmentTypeList.Node**)a = n;
        return a;
    }

    /// <summary>
    /// Returns a without writing to it and ignores A_0.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.EnvironmentImplPtr* A_0)
    {
        return a;
    }

    /// <summary>
    /// Returns a unchanged and ignores the implementation pointer.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComEnvironmentImpl* A_0)
    {
        return a;
    }

    /// <summary>
    /// Deletes the element whose pointer sits in slot n. The slot keeps the old address, so it must
    /// be overwritten or dropped before anything reads it again.
    /// </summary>
    internal static unsafe void DestructNode(EnvironmentTypeList* a, EnvironmentTypeList.Node* n)
    {
        delete(*(void**)n);
    }

    /// <summary>
    /// Returns null for any type_info.
    /// </summary>
    internal static unsafe void* GetDeleter(boost.detail.sz* a, type_info* A_0)
    {
        return null;
    }

    /// <summary>
    /// Returns null for every holder.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.sz* a)
    {
        return null;
    }

    /// <summary>
    /// Writes value as a plain int at offset 0 and returns a. The store is not an atomic operation,
    /// so it suits only the time before other threads can see the object.
    /// </summary>
    internal static unsafe QAtomicInt* InitAtomicInt(QAtomicInt* a, int value)
    {
        *(int*)a = value;
        return a;
    }

    /// <summary>
    /// Copies only the holder at offset 4 from A_0 into a. Unlike the environment and
    /// general-purpose assignments, there is no second holder at offset 12. The method returns a.
    /// </summary>
    internal static unsafe alohacom.AlohaComChip* AssignChip(alohacom.AlohaComChip* a, alohacom.AlohaComChip* A_0)
    {
        AssignSharedPointer((boost.ChipImplPtr*)((byte*)a + 4), (boost.ChipImplPtr*)((byte*)A_0 + 4));
        return a;
    }

    /// <summary>
    /// Releases the chip-implementation holder's control block when the word at offset 4 is
    /// nonzero. Zero marks an empty holder and skips the call.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.ChipImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Assigns the single holder at offset 4 and returns a, leaving the other bytes of a as they
    /// were.
    /// </summary>
    internal static unsafe alohacom.AlohaComCommunicationDevice* AssignCommunicationDevice(alohacom.AlohaComCommunicationDevice* a, alohacom.AlohaComCommunicationDevice* A_0)
    {
        AssignSharedPointer((boost.CommunicationDeviceImplPtr*)((byte*)a + 4), (boost.CommunicationDeviceImplPtr*)((byte*)A_0 + 4));
        return a;
    }

    /// <summary>
    /// Always runs the destructor, and bit 0 of A_0 decides whether delete then frees the memory.
    /// With A_0 = 0, the object is destroyed in place and its storage stays with the caller.
    /// </summary>
    internal static unsafe void* CommunicationDeviceScalarDelete(alohacom.AlohaComCommunicationDevice* a, uint A_0)
    {
        DestructCommunicationDevice(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    /// <summary>
    /// Applies the same nonzero-word release rule as the other holders, and leaves both words in
    /// place.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.CommunicationDeviceImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Assigns the effect holder at offset 4 and returns a.
    /// </summary>
    internal static unsafe alohacom.AlohaComEffect* AssignEffect(alohacom.AlohaComEffect* a, alohacom.AlohaComEffect* A_0)
    {
        AssignSharedPointer((boost.EffectImplPtr*)((byte*)a + 4), (boost.EffectImplPtr*)((byte*)A_0 + 4));
        return a;
    }

    /// <summary>
    /// Destructs first, then frees only when bit 0 of A_0 is set. The original address is returned
    /// either way.
    /// </summary>
    internal static unsafe void* EffectScalarDelete(alohacom.AlohaComEffect* a, uint A_0)
    {
        DestructEffect(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    /// <summary>
    /// A zero control-block word means there is nothing to release.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.EffectImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Assigns the holder at offset 4 of the effect state and returns a.
    /// </summary>
    internal static unsafe alohacom.AlohaComEffectState* AssignEffectState(alohacom.AlohaComEffectState* a, alohacom.AlohaComEffectState* A_0)
    {
        AssignSharedPointer((boost.EffectStateImplPtr*)((byte*)a + 4), (boost.EffectStateImplPtr*)((byte*)A_0 + 4));
        return a;
    }

    /// <summary>
    /// Follows the same destruct-then-maybe-free pattern: even values of A_0 keep the storage, odd
    /// values release it.
    /// </summary>
    internal static unsafe void* EffectStateScalarDelete(alohacom.AlohaComEffectState* a, uint A_0)
    {
        DestructEffectState(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    internal static unsafe void ReleaseSharedPointer(boost.EffectStateImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Copies two holders, at offsets 4 and 12, in that order. The holder at offset 4 has the same
    /// type as in AssignEnvironment and AssignDataRecording, so these three wrappers share that
    /// leading field layout.
    /// </summary>
    internal static unsafe alohacom.AlohaComGeneralPurpose* AssignGeneralPurpose(alohacom.AlohaComGeneralPurpose* a, alohacom.AlohaComGeneralPurpose* A_0)
    {
        AssignSharedPointer((boost.ChipFunctionalityImplPtr*)((byte*)a + 4), (boost.ChipFunctionalityImplPtr*)((byte*)A_0 + 4));
        AssignSharedPointer((boost.GeneralPurposeImplPtr*)((byte*)a + 12), (boost.GeneralPurposeImplPtr*)((byte*)A_0 + 12));
        return a;
    }

    /// <summary>
    /// Destructs always, and calls delete only for odd A_0.
    /// </summary>
    internal static unsafe void* GeneralPurposeScalarDelete(alohacom.AlohaComGeneralPurpose* a, uint A_0)
    {
        DestructGeneralPurpose(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    /// <summary>
    /// Calls ReleaseControlBlock only for a nonzero word at offset 4.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.GeneralPurposeImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Assigns the single holder at offset 4 and returns a.
    /// </summary>
    internal static unsafe alohacom.AlohaComChipStatus* AssignChipStatus(alohacom.AlohaComChipStatus* a, alohacom.AlohaComChipStatus* A_0)
    {
        AssignSharedPointer((boost.ChipStatusImplPtr*)((byte*)a + 4), (boost.ChipStatusImplPtr*)((byte*)A_0 + 4));
        return a;
    }

    internal static unsafe void ReleaseSharedPointer(boost.ChipStatusImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Like AssignGeneralPurpose, this copies the shared holder at offset 4 and then the
    /// type-specific holder at offset 12.
    /// </summary>
    internal static unsafe alohacom.AlohaComDataRecording* AssignDataRecording(alohacom.AlohaComDataRecording* a, alohacom.AlohaComDataRecording* A_0)
    {
        AssignSharedPointer((boost.ChipFunctionalityImplPtr*)((byte*)a + 4), (boost.ChipFunctionalityImplPtr*)((byte*)A_0 + 4));
        AssignSharedPointer((boost.DataRecordingImplPtr*)((byte*)a + 12), (boost.DataRecordingImplPtr*)((byte*)A_0 + 12));
        return a;
    }

    /// <summary>
    /// Destructs always. Bit 0 of A_0 selects whether the memory is also released.
    /// </summary>
    internal static unsafe void* DataRecordingScalarDelete(alohacom.AlohaComDataRecording* a, uint A_0)
    {
        DestructDataRecording(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    internal static unsafe void ReleaseSharedPointer(boost.DataRecordingImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Besides the holder at offset 4, this copies the int at offset 12 and the single byte at
    /// offset 16 directly, so those three fields of A_0 end up in a. Bytes after offset 16 are not
    /// written.
    /// </summary>
    internal static unsafe alohacom.AlohaComSnapShootLayout* AssignSnapShootLayout(alohacom.AlohaComSnapShootLayout* a, alohacom.AlohaComSnapShootLayout* A_0)
    {
        AssignSharedPointer((boost.SnapShootLayoutImplPtr*)((byte*)a + 4), (boost.SnapShootLayoutImplPtr*)((byte*)A_0 + 4));
        *(int*)((byte*)a + 12) = *(int*)((byte*)A_0 + 12);
        *((byte*)a + 16) = *((byte*)A_0 + 16);
        return a;
    }

    /// <summary>
    /// Destructs always. Odd A_0 also frees the memory, and the passed address is returned.
    /// </summary>
    internal static unsafe void* SnapShootLayoutScalarDelete(alohacom.AlohaComSnapShootLayout* a, uint A_0)
    {
        DestructSnapShootLayout(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a);
        }
        return a;
    }

    internal static unsafe void ReleaseSharedPointer(boost.SnapShootLayoutImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// The settings object begins with its holder, so a and A_0 are passed with no offset, unlike
    /// the other wrappers.
    /// </summary>
    internal static unsafe alohacom.AlohaComChipSettings* AssignChipSettings(alohacom.AlohaComChipSettings* a, alohacom.AlohaComChipSettings* A_0)
    {
        AssignSharedPointer((boost.ChipSettingsImplPtr*)a, (boost.ChipSettingsImplPtr*)A_0);
        return a;
    }

    internal static unsafe void ReleaseSharedPointer(boost.ChipSettingsImplPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Reads the implementation pointer from the chip's holder at offset 4, which is that holder's
    /// object-pointer half, and passes it along with connected. There is no null check, so the chip
    /// must hold an implementation, and no count is taken for the duration of the call.
    /// </summary>
    internal static unsafe void ChipCheckIdentification(alohacom.AlohaComChip* a, bool connected)
    {
        ChipImplCheckIdentification(*(alohacom.AlohaComChipImpl**)((byte*)a + 4), connected);
    }

    /// <summary>
    /// Returns ChipImplReadEeprom's result for the chip's implementation unchanged.
    /// </summary>
    internal static unsafe bool ChipReadEeprom(alohacom.AlohaComChip* a)
    {
        return ChipImplReadEeprom(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    /// <summary>
    /// Forwards to the implementation's EEPROM write. No status comes back through this wrapper.
    /// </summary>
    internal static unsafe void ChipWriteEeprom(alohacom.AlohaComChip* a)
    {
        ChipImplWriteEeprom(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    /// <summary>
    /// Releases the program-list holder when its control-block word is nonzero.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.AllProgramsPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.GeneralPurposePtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.DataRecordingPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.AccousticsPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.ChipStatusPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.ChipSettingsPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.CommunicationDevicePtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    internal static unsafe void ReleaseSharedPointer(boost.ChipPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Each chip operation below has the same shape. The implementation pointer at offset 4 is read
    /// afresh on every call, so reassigning the chip's holder takes effect on the next call.
    /// </summary>
    internal static unsafe void ChipApplyAsOriginalSettings(alohacom.AlohaComChip* a)
    {
        ChipImplApplyAsOriginalSettings(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    internal static unsafe void ChipRestoreOriginalSettings(alohacom.AlohaComChip* a)
    {
        ChipImplRestoreOriginalSettings(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    internal static unsafe void ChipInvalidateSettings(alohacom.AlohaComChip* a)
    {
        ChipImplInvalidateSettings(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    internal static unsafe void ChipInitializeFittingSession(alohacom.AlohaComChip* a)
    {
        ChipImplInitializeFittingSession(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    internal static unsafe void ChipCloseFittingSession(alohacom.AlohaComChip* a)
    {
        ChipImplCloseFittingSession(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    /// <summary>
    /// Passes changeStrategy through unchanged.
    /// </summary>
    internal static unsafe void ChipApplyChanges(alohacom.AlohaComChip* a, alohacom.ApplyChangesStrategy changeStrategy)
    {
        ChipImplApplyChanges(*(alohacom.AlohaComChipImpl**)((byte*)a + 4), changeStrategy);
    }

    /// <summary>
    /// Passes programNumber and makeAudible through with no range check here.
    /// </summary>
    internal static unsafe void ChipApplyProgramChanges(alohacom.AlohaComChip* a, int programNumber, bool makeAudible)
    {
        ChipImplApplyProgramChanges(*(alohacom.AlohaComChipImpl**)((byte*)a + 4), programNumber, makeAudible);
    }

    /// <summary>
    /// Returns ChipImplApplyNextChanges' int result unchanged.
    /// </summary>
    internal static unsafe int ChipApplyNextChanges(alohacom.AlohaComChip* a)
    {
        return ChipImplApplyNextChanges(*(alohacom.AlohaComChipImpl**)((byte*)a + 4));
    }

    internal static unsafe void ReleaseSharedPointer(boost.SnapShootLayoutPtr* a)
    {
        uint counter = *(uint*)((byte*)a + 4);
        if (counter != 0)
        {
            ReleaseControlBlock(counter);
        }
    }

    /// <summary>
    /// Writes value to the first int of a and returns a. The value is not masked or checked.
    /// </summary>
    internal static unsafe ix* InitFlags(ix* a, int value)
    {
        *(int*)a = value;
        return a;
    }

    /// <summary>
    /// Returns the object-pointer half of the holder. The count is left untouched, and the result
    /// is null when the holder is empty.
    /// </summary>
    internal static unsafe alohacom.AlohaComChipImpl* GetChipImpl(boost.ChipImplPtr* a)
    {
        return *(alohacom.AlohaComChipImpl**)a;
    }

    /// <summary>
    /// Returns the raw chip pointer with no count change. Check HasPointer first if the holder may
    /// be empty.
    /// </summary>
    internal static unsafe alohacom.AlohaComChip* GetNativeChip(boost.ChipPtr* a)
    {
        return *(alohacom.AlohaComChip**)a;
    }

    /// <summary>
    /// Returns true exactly when the object pointer at offset 0 is nonnull. The control-block word
    /// is not checked.
    /// </summary>
    internal static unsafe bool HasPointer(boost.ChipPtr* a)
    {
        return *(void**)a != null;
    }

    /// <summary>
    /// Returns the raw layout pointer at offset 0 and takes no reference.
    /// </summary>
    internal static unsafe alohacom.AlohaComSnapShootLayout* GetNativeSnapShootLayout(boost.SnapShootLayoutPtr* a)
    {
        return *(alohacom.AlohaComSnapShootLayout**)a;
    }

    /// <summary>
    /// Returns the raw program-list pointer at offset 0 and takes no reference.
    /// </summary>
    internal static unsafe alohacom.AlohaComAllPrograms* GetNativeAllPrograms(boost.AllProgramsPtr* a)
    {
        return *(alohacom.AlohaComAllPrograms**)a;
    }

    /// <summary>
    /// Returns the raw status pointer at offset 0 and takes no reference.
    /// </summary>
    internal static unsafe alohacom.AlohaComChipStatus* GetNativeChipStatus(boost.ChipStatusPtr* a)
    {
        return *(alohacom.AlohaComChipStatus**)a;
    }

    /// <summary>
    /// Uses the same two-word exchange as the environment Swap. Counts stay as they are because
    /// ownership only moves between the two holders.
    /// </summary>
    internal static unsafe void Swap(boost.ChipImplPtr* a, boost.ChipImplPtr* other)
    {
        alohacom.AlohaComChipImpl* tmp_px = *(alohacom.AlohaComChipImpl**)a;
        *(alohacom.AlohaComChipImpl**)a = *(alohacom.AlohaComChipImpl**)other;
        *(alohacom.AlohaComChipImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    /// <summary>
    /// Swaps both the object pointers and the control-block words, so each object stays paired with
    /// its own control block.
    /// </summary>
    internal static unsafe void Swap(boost.CommunicationDeviceImplPtr* a, boost.CommunicationDeviceImplPtr* other)
    {
        alohacom.AlohaComCommunicationDeviceImpl* tmp_px = *(alohacom.AlohaComCommunicationDeviceImpl**)a;
        *(alohacom.AlohaComCommunicationDeviceImpl**)a = *(alohacom.AlohaComCommunicationDeviceImpl**)other;
        *(alohacom.AlohaComCommunicationDeviceImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    internal static unsafe void Swap(boost.EffectImplPtr* a, boost.EffectImplPtr* other)
    {
        alohacom.AlohaComEffectImpl* tmp_px = *(alohacom.AlohaComEffectImpl**)a;
        *(alohacom.AlohaComEffectImpl**)a = *(alohacom.AlohaComEffectImpl**)other;
        *(alohacom.AlohaComEffectImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    internal static unsafe void Swap(boost.EffectStateImplPtr* a, boost.EffectStateImplPtr* other)
    {
        alohacom.AlohaComEffectStateImpl* tmp_px = *(alohacom.AlohaComEffectStateImpl**)a;
        *(alohacom.AlohaComEffectStateImpl**)a = *(alohacom.AlohaComEffectStateImpl**)other;
        *(alohacom.AlohaComEffectStateImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    internal static unsafe void Swap(boost.GeneralPurposeImplPtr* a, boost.GeneralPurposeImplPtr* other)
    {
        alohacom.AlohaComGeneralPurposeImpl* tmp_px = *(alohacom.AlohaComGeneralPurposeImpl**)a;
        *(alohacom.AlohaComGeneralPurposeImpl**)a = *(alohacom.AlohaComGeneralPurposeImpl**)other;
        *(alohacom.AlohaComGeneralPurposeImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    internal static unsafe void Swap(boost.ChipStatusImplPtr* a, boost.ChipStatusImplPtr* other)
    {
        alohacom.AlohaComChipStatusImpl* tmp_px = *(alohacom.AlohaComChipStatusImpl**)a;
        *(alohacom.AlohaComChipStatusImpl**)a = *(alohacom.AlohaComChipStatusImpl**)other;
        *(alohacom.AlohaComChipStatusImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    internal static unsafe void Swap(boost.DataRecordingImplPtr* a, boost.DataRecordingImplPtr* other)
    {
        alohacom.AlohaComDataRecordingImpl* tmp_px = *(alohacom.AlohaComDataRecordingImpl**)a;
        *(alohacom.AlohaComDataRecordingImpl**)a = *(alohacom.AlohaComDataRecordingImpl**)other;
        *(alohacom.AlohaComDataRecordingImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    /// <summary>
    /// Swaps both words of the layout holders. The plain fields that AssignSnapShootLayout copies
    /// live in the wrapper, not here.
    /// </summary>
    internal static unsafe void Swap(boost.SnapShootLayoutImplPtr* a, boost.SnapShootLayoutImplPtr* other)
    {
        alohacom.AlohaComSnapShootLayoutImpl* tmp_px = *(alohacom.AlohaComSnapShootLayoutImpl**)a;
        *(alohacom.AlohaComSnapShootLayoutImpl**)a = *(alohacom.AlohaComSnapShootLayoutImpl**)other;
        *(alohacom.AlohaComSnapShootLayoutImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    internal static unsafe void Swap(boost.ChipSettingsImplPtr* a, boost.ChipSettingsImplPtr* other)
    {
        alohacom.AlohaComChipSettingsImpl* tmp_px = *(alohacom.AlohaComChipSettingsImpl**)a;
        *(alohacom.AlohaComChipSettingsImpl**)a = *(alohacom.AlohaComChipSettingsImpl**)other;
        *(alohacom.AlohaComChipSettingsImpl**)other = tmp_px;

        boost.detail.sp_counted_base* tmp_pi_ = *(boost.detail.sp_counted_base**)((byte*)other + 4);
        *(boost.detail.sp_counted_base**)((byte*)other + 4) = *(boost.detail.sp_counted_base**)((byte*)a + 4);
        *(boost.detail.sp_counted_base**)((byte*)a + 4) = tmp_pi_;
    }

    /// <summary>
    /// Exchanges two raw pointers. Nothing is retained or released.
    /// </summary>
    internal static unsafe void SwapPointers(alohacom.AlohaComChipImpl** _Left, alohacom.AlohaComChipImpl** _Right)
    {
        alohacom.AlohaComChipImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComCommunicationDeviceImpl** _Left, alohacom.AlohaComCommunicationDeviceImpl** _Right)
    {
        alohacom.AlohaComCommunicationDeviceImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComEffectImpl** _Left, alohacom.AlohaComEffectImpl** _Right)
    {
        alohacom.AlohaComEffectImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComEffectStateImpl** _Left, alohacom.AlohaComEffectStateImpl** _Right)
    {
        alohacom.AlohaComEffectStateImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComGeneralPurposeImpl** _Left, alohacom.AlohaComGeneralPurposeImpl** _Right)
    {
        alohacom.AlohaComGeneralPurposeImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComChipStatusImpl** _Left, alohacom.AlohaComChipStatusImpl** _Right)
    {
        alohacom.AlohaComChipStatusImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComDataRecordingImpl** _Left, alohacom.AlohaComDataRecordingImpl** _Right)
    {
        alohacom.AlohaComDataRecordingImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComSnapShootLayoutImpl** _Left, alohacom.AlohaComSnapShootLayoutImpl** _Right)
    {
        alohacom.AlohaComSnapShootLayoutImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    internal static unsafe void SwapPointers(alohacom.AlohaComChipSettingsImpl** _Left, alohacom.AlohaComChipSettingsImpl** _Right)
    {
        alohacom.AlohaComChipSettingsImpl* _Tmp = *_Left; *_Left = *_Right; *_Right = _Tmp;
    }

    /// <summary>
    /// Returns the argument unchanged.
    /// </summary>
    internal static unsafe alohacom.AlohaComChipImpl** Forward(alohacom.AlohaComChipImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComCommunicationDeviceImpl** Forward(alohacom.AlohaComCommunicationDeviceImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComEffectImpl** Forward(alohacom.AlohaComEffectImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComEffectStateImpl** Forward(alohacom.AlohaComEffectStateImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComGeneralPurposeImpl** Forward(alohacom.AlohaComGeneralPurposeImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComChipStatusImpl** Forward(alohacom.AlohaComChipStatusImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComDataRecordingImpl** Forward(alohacom.AlohaComDataRecordingImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComSnapShootLayoutImpl** Forward(alohacom.AlohaComSnapShootLayoutImpl** _Arg)
    {
        return (_Arg);
    }

    internal static unsafe alohacom.AlohaComChipSettingsImpl** Forward(alohacom.AlohaComChipSettingsImpl** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Returns a unchanged and ignores the program-list holder.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.AllProgramsPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComAllPrograms* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.GeneralPurposePtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComGeneralPurpose* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.DataRecordingPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComDataRecording* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.AccousticsPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComAccoustics* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.ChipStatusPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComChipStatus* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.ChipSettingsPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComChipSettings* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.CommunicationDevicePtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComCommunicationDevice* A_0)
    {
        return a;
    }

    /// <summary>
    /// Returns a unchanged and ignores the chip holder.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.ChipPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComChip* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, boost.SnapShootLayoutPtr* A_0)
    {
        return a;
    }

    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* a, alohacom.AlohaComSnapShootLayout* A_0)
    {
        return a;
    }

    /// <summary>
    /// Returns null for any type_info.
    /// </summary>
    internal static unsafe void* GetDeleter(boost.detail.aad* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aad* a)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(boost.detail.aae* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aae* a)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(boost.detail.aaf* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aaf* a)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(boost.detail.aag* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aag* a)
    {
        return null;
    }

    /// <summary>
    /// Passes the pointer stored at offset 12 of a to dqp. a itself is not changed, and that slot
    /// is not cleared afterwards.
    /// </summary>
    internal static unsafe void Dispose(boost.detail.aah* a)
    {
        dqp(*(void**)((byte*)a + 12));
    }

    internal static unsafe void* GetDeleter(boost.detail.aah* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aah* a)
    {
        return null;
    }

    /// <summary>
    /// Passes the pointer stored at offset 12 of a to dqq. As with the overload above, the slot
    /// keeps its value.
    /// </summary>
    internal static unsafe void Dispose(boost.detail.aai* a)
    {
        dqq(*(void**)((byte*)a + 12));
    }

    internal static unsafe void* GetDeleter(boost.detail.aai* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aai* a)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(boost.detail.aaj* a, type_info* A_0)
    {
        return null;
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.aaj* a)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(boost.detail.aak* a, type_info* A_0)
    {
        return null;
    }

    /// <summary>
    /// Returns null for every holder.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.aak* a)
    {
        return null;
    }
}
