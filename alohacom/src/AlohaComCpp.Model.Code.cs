/*
 * Connects native records, reached through raw pointers with 4-byte fields, to managed Fusion
 * objects. One group works on two-word pointer records: they are zeroed, read, swapped or
 * released. The first word is read back as the native object. The second word, when nonzero, is
 * handed to ReleaseControlBlock. Another group keeps a managed object reachable from native memory
 * by storing a GCHandle value in the first four bytes of a root slot. Such a slot is filled by an
 * Init overload, read by a Get method, retargeted by a Set method and finished by a Free method,
 * in that order. The methods keep no state of their own and act only on the memory passed to them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Returns null whatever type is asked for, so this overload never yields a deleter. The same
	/// holds for every GetDeleter and GetUntypedDeleter overload here.
	/// </summary>
	internal static unsafe void* GetDeleter(boost.detail.aal* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.aal* a)
	{
		return null;
	}

	/// <summary>
	/// Null is ignored. Otherwise cleanup runs before the memory is freed, because DestructChipStatus must still
	/// see a valid object.
	/// </summary>
	internal static unsafe void DeleteChipStatus(alohacom.AlohaComChipStatus* x)
	{
		if (x != null)
		{
			DestructChipStatus(x);
			delete((void*)x);
		}
	}

	/// <summary>
	/// Null is ignored. Otherwise ReleaseChipSettingsImpl reads and releases the word at offset 4
	/// before the block is freed, since that word must be read while the memory is still valid.
	/// </summary>
	internal static unsafe void DeleteChipSettings(alohacom.AlohaComChipSettings* x)
	{
		if (x != null)
		{
			ReleaseChipSettingsImpl(x);
			delete((void*)x);
		}
	}

	/// <summary>
	/// Cleanup always runs, but the memory is freed only when bit 0 of __flags is set. Example:
	/// flags 1 or 3 give a nonzero AND with 1, so DestructChipStatus runs and then delete. Flags 0
	/// or 2 give 0, so only DestructChipStatus runs and the storage stays with the caller. Unlike
	/// DeleteChipStatus there is no null check, so a must point to a live object.
	/// </summary>
	internal static unsafe void* ChipStatusScalarDelete(alohacom.AlohaComChipStatus* a, uint __flags)
	{
		DestructChipStatus(a);
		if ((__flags & 1U) != 0U)
		{
			delete(((void*)a));
		}
		// The same pointer comes back in both cases. After a freeing call it must not be
		// dereferenced.
		return ((void*)a);
	}

	/// <summary>
	/// Same pattern as ChipStatusScalarDelete, with ReleaseChipSettingsImpl as the cleanup step and
	/// bit 0 of __flags deciding whether delete follows.
	/// </summary>
	internal static unsafe void* ChipSettingsScalarDelete(alohacom.AlohaComChipSettings* a, uint __flags)
	{
		ReleaseChipSettingsImpl(a);
		if ((__flags & 1U) != 0U)
		{
			delete(((void*)a));
		}
		return ((void*)a);
	}

	internal static unsafe alohacom.AlohaComChipFactory* AssignChipFactory(alohacom.AlohaComChipFactory* a, alohacom.AlohaComChipFactory* A_0)
	{
		// Only the shared-pointer pair starting at offset 4 is assigned, and AssignSharedPointer handles it. The
		// first four bytes of the factory are left as they are.
		AssignSharedPointer((boost.ChipFactoryImplPtr*)((byte*)a + 4), (boost.ChipFactoryImplPtr*)((byte*)A_0 + 4));
		return a;
	}

	/// <summary>
	/// Only the second word of the record is read and passed on. The first word, the object
	/// pointer, is left as it is.
	/// </summary>
	internal static unsafe void ReleaseChipFactoryImplPtr(boost.ChipFactoryImplPtr* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		// A zero second word marks an empty record, such as one fresh from InitChipFactoryImplPtr,
		// and then nothing is released.
		if (num != 0U)
		{
			ReleaseControlBlock(num);
		}
	}

	/// <summary>
	/// Zeroes both words. This gives the empty state that the Release methods skip and that
	/// GetChipFactoryImpl reports as a null pointer.
	/// </summary>
	internal static unsafe boost.ChipFactoryImplPtr* InitChipFactoryImplPtr(boost.ChipFactoryImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	/// <summary>
	/// Returns the first word reinterpreted as the native object pointer; for an empty record this
	/// is null. The 32-bit read relies on pointers being four bytes.
	/// </summary>
	internal static unsafe alohacom.AlohaComChipFactoryImpl* GetChipFactoryImpl(boost.ChipFactoryImplPtr* a)
	{
		return (alohacom.AlohaComChipFactoryImpl*)(*(int*)a);
	}

	/// <summary>
	/// Exchanges both words of the two records without calling ReleaseControlBlock, so whatever
	/// each record refers to simply moves to the other. Example: a = (P1, C1) and other = (P2, C2)
	/// become a = (P2, C2) and other = (P1, C1).
	/// </summary>
	internal static unsafe void SwapChipFactoryImplPtr(boost.ChipFactoryImplPtr* a, boost.ChipFactoryImplPtr* other)
	{
		boost.detail.sp_counted_base* d;
		alohacom.AlohaComChipFactoryImpl* f = (alohacom.AlohaComChipFactoryImpl*)(*(int*)a);
		*(int*)a = *(int*)other;
		*(int*)other = (int)f;
		// The second word goes through d in the same three-step rotation the first word went
		// through with f. Without the temporary, one value would be overwritten before it was
		// copied.
		d = (boost.detail.sp_counted_base*)(*(int*)((byte*)other + 4));
		*(int*)((byte*)other + 4) = *(int*)((byte*)a + 4);
		*(int*)((byte*)a + 4) = (int)d;
	}

	/// <summary>
	/// Plain exchange of two native object pointers through a temporary; nothing is released.
	/// </summary>
	internal static unsafe void SwapChipFactoryImplPointers(alohacom.AlohaComChipFactoryImpl** _Left, alohacom.AlohaComChipFactoryImpl** _Right)
	{
		alohacom.AlohaComChipFactoryImpl* left = *_Left;
		*_Left = *_Right;
		*_Right = left;
	}

	internal static unsafe alohacom.AlohaComChipFactoryImpl** ForwardChipFactoryImplPointer(alohacom.AlohaComChipFactoryImpl** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns __result as passed and never reads or writes it or the second argument. The same
	/// holds for every AnyPointer method here.
	/// </summary>
	internal static unsafe boost.detail.sp_any_pointer* ChipFactoryImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.ChipFactoryImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipFactoryImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComChipFactoryImpl* A_0)
	{
		return __result;
	}

	internal static unsafe void* GetDeleter(boost.detail.aba* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.aba* a)
	{
		return null;
	}

	/// <summary>
	/// Creates the slot with a handle whose target is null. SetChipFactoryRoot must then supply the
	/// factory, and FreeChipFactoryRoot must eventually release the handle.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe ChipFactoryRoot* InitChipFactoryRoot(ChipFactoryRoot* a)
	{
		// GCHandle.Alloc gives a normal handle, which keeps any later target from being collected.
		// Its value is stored in the slot's first four bytes, and IntPtr.ToInt32 throws
		// OverflowException if that value does not fit in 32 bits.
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)a = pointer.ToInt32();
		return a;
	}

	/// <summary>
	/// Releases the handle and writes 0 into the slot, so the old handle value is no longer kept
	/// there. An Init method must run again before the slot is used.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeChipFactoryRoot(ChipFactoryRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Retargets the existing handle instead of allocating a new one. The slot value stays the
	/// same, and any previous target is no longer kept alive by this handle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ChipFactoryRoot* SetChipFactoryRoot(ChipFactoryRoot* a, Fusion.IChipFactory t)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Turns the slot value back into its handle and casts the target. A null target, as after
	/// InitChipFactoryRoot without SetChipFactoryRoot, yields null. A target of another type makes
	/// the cast throw InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Fusion.IChipFactory GetChipFactory(ChipFactoryRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IChipFactory)gCHandle.Target;
	}

	/// <summary>
	/// Allocates a handle for t straight away, unlike the parameterless overload, which starts with
	/// a null target.
	/// </summary>
	internal static unsafe CommunicationDeviceRoot* InitCommunicationDeviceRoot(CommunicationDeviceRoot* __result, Fusion.ICommunicationDevice t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	/// <summary>
	/// Copy form: it allocates a second handle to r's target rather than copying r's handle value.
	/// The two slots can then be freed independently, and each needs its own Free call.
	/// </summary>
	[SpecialName]
	internal static unsafe CommunicationDeviceRoot* InitCommunicationDeviceRoot(CommunicationDeviceRoot* __result, CommunicationDeviceRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeCommunicationDeviceRoot(CommunicationDeviceRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal static unsafe boost.CommunicationDeviceImplPtr* InitCommunicationDeviceImplPtr(boost.CommunicationDeviceImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	/// <summary>
	/// Same as InitCommunicationDeviceRoot(t), for an IChip: t is held by a new handle owned by
	/// this slot.
	/// </summary>
	internal static unsafe ChipRoot* InitChipRoot(ChipRoot* __result, Fusion.IChip t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	/// <summary>
	/// Copy form for ChipRoot: a new handle to r's target, independent of r's handle.
	/// </summary>
	[SpecialName]
	internal static unsafe ChipRoot* InitChipRoot(ChipRoot* __result, ChipRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeChipRoot(ChipRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal static unsafe boost.ChipImplPtr* InitChipImplPtr(boost.ChipImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.ChipImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComChipImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* CommunicationDeviceImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.CommunicationDeviceImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* CommunicationDeviceImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComCommunicationDeviceImpl* A_0)
	{
		return __result;
	}

	internal static unsafe void* GetDeleter(boost.detail.abh* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.abh* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.abi* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.abi* a)
	{
		return null;
	}

	/// <summary>
	/// Destroys the list through StringListDestruct, reinterpreting the QStringList as its underlying StringList data.
	/// </summary>
	internal static unsafe void DestroyStringList(QStringList* a)
	{
		StringListDestruct((StringList*)a);
	}

	/// <summary>
	/// Same release step as ReleaseChipFactoryImplPtr, applied to an effect pointer record. Only a
	/// nonzero second word reaches ReleaseControlBlock.
	/// </summary>
	internal static unsafe void ReleaseEffectPtr(boost.EffectPtr* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0U)
		{
			ReleaseControlBlock(num);
		}
	}

	/// <summary>
	/// Reads the first word of the record as the functionality object; null when the record is
	/// empty.
	/// </summary>
	internal static unsafe alohacom.AlohaComChipFunctionalityImpl* GetChipFunctionalityImpl(boost.ChipFunctionalityImplPtr* a)
	{
		return (alohacom.AlohaComChipFunctionalityImpl*)(*(int*)a);
	}

	internal static unsafe boost.detail.sp_any_pointer* EffectPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.EffectPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* EffectAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComEffect* A_0)
	{
		return __result;
	}

	internal static unsafe void* GetDeleter(boost.detail.abo* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.abo* a)
	{
		return null;
	}

	/// <summary>
	/// The assignment is delegated to StringListAssign. b is returned so that assignments can be chained.
	/// </summary>
	internal static unsafe QStringList* AssignStringList(QStringList* b, QStringList* A_0)
	{
		StringListAssign((StringList*)b, (StringList*)A_0);
		return b;
	}

	/// <summary>
	/// Finds the managed IChipFunctionality behind the slot. Despite its name, __result is only
	/// read here.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Fusion.IChipFunctionality GetChipFunctionality(ChipFunctionalityRoot* __result)
	{
		IntPtr pointer = new IntPtr(*(int*)__result);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IChipFunctionality)gCHandle.Target;
	}

	/// <summary>
	/// Starts an effect root with a null-target handle. SetEffectRoot fills it later and
	/// FreeEffectRoot releases it.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe EffectRoot* InitEffectRoot(EffectRoot* a)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)a = pointer.ToInt32();
		return a;
	}

	/// <summary>
	/// Copy form: a gets its own handle to r's target, so freeing r later still leaves a's target
	/// reachable.
	/// </summary>
	[SpecialName]
	internal static unsafe EffectRoot* InitEffectRoot(EffectRoot* a, EffectRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)a = pointer2.ToInt32();
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeEffectRoot(EffectRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Replaces the target of the handle already in the slot. The slot must have come from one of
	/// the InitEffectRoot overloads.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe EffectRoot* SetEffectRoot(EffectRoot* a, Fusion.Effects.IEffect t)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Exchanges only the first word, the list's data pointer. The two lists trade contents without
	/// any element being copied or released.
	/// </summary>
	internal static unsafe void SwapStringListData(StringList* a, StringList* other)
	{
		QListData.Data* ptr = (QListData.Data*)(*(int*)a);
		*(int*)a = *(int*)other;
		*(int*)other = (int)ptr;
	}

	internal static unsafe boost.detail.sp_any_pointer* EffectImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.EffectImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* EffectImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComEffectImpl* A_0)
	{
		return __result;
	}

	internal static unsafe void* GetDeleter(boost.detail.abv* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.abv* a)
	{
		return null;
	}

	/// <summary>
	/// Parameterless form: the handle starts with a null target, and GetCommunicationDevice returns
	/// null until a target is stored.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe CommunicationDeviceRoot* InitCommunicationDeviceRoot(CommunicationDeviceRoot* __result)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	/// <summary>
	/// Reads the handle from the slot and casts its target to ICommunicationDevice; __result is
	/// only read.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Fusion.ICommunicationDevice GetCommunicationDevice(CommunicationDeviceRoot* __result)
	{
		IntPtr pointer = new IntPtr(*(int*)__result);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.ICommunicationDevice)gCHandle.Target;
	}

	/// <summary>
	/// First word of the record as the native device implementation; null for a record zeroed by
	/// InitCommunicationDeviceImplPtr.
	/// </summary>
	internal static unsafe alohacom.AlohaComCommunicationDeviceImpl* GetCommunicationDeviceImpl(boost.CommunicationDeviceImplPtr* a)
	{
		return (alohacom.AlohaComCommunicationDeviceImpl*)(*(int*)a);
	}

	/// <summary>
	/// Allocates a handle for t and stores its value, like the other one-argument root
	/// initializers.
	/// </summary>
	internal static unsafe AccousticsRoot* InitAccousticsRoot(AccousticsRoot* __result, Fusion.IAccoustics t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	internal static unsafe GeneralPurposeRoot* InitGeneralPurposeRoot(GeneralPurposeRoot* __result, Fusion.IGeneralPurpose t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	[SpecialName]
	internal static unsafe GeneralPurposeRoot* InitGeneralPurposeRoot(GeneralPurposeRoot* __result, GeneralPurposeRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeGeneralPurposeRoot(GeneralPurposeRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal static unsafe ChipStatusRoot* InitChipStatusRoot(ChipStatusRoot* __result, Fusion.IChipStatus t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	[SpecialName]
	internal static unsafe ChipStatusRoot* InitChipStatusRoot(ChipStatusRoot* __result, ChipStatusRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeChipStatusRoot(ChipStatusRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal static unsafe DataRecordingRoot* InitDataRecordingRoot(DataRecordingRoot* __result, Fusion.IDataRecording t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	[SpecialName]
	internal static unsafe DataRecordingRoot* InitDataRecordingRoot(DataRecordingRoot* __result, DataRecordingRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeDataRecordingRoot(DataRecordingRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// This root holds a Fusion.SnapShootLayout, a concrete type, and GetSnapShootLayout casts back
	/// to that same type.
	/// </summary>
	internal static unsafe SnapShootLayoutRoot* InitSnapShootLayoutRoot(SnapShootLayoutRoot* __result, Fusion.SnapShootLayout t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	[SpecialName]
	internal static unsafe SnapShootLayoutRoot* InitSnapShootLayoutRoot(SnapShootLayoutRoot* __result, SnapShootLayoutRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeSnapShootLayoutRoot(SnapShootLayoutRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	[SecuritySafeCritical]
	internal static unsafe Fusion.SnapShootLayout GetSnapShootLayout(SnapShootLayoutRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.SnapShootLayout)gCHandle.Target;
	}

	internal static unsafe ChipSettingsRoot* InitChipSettingsRoot(ChipSettingsRoot* __result, Fusion.IChipSettings t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	[SpecialName]
	internal static unsafe ChipSettingsRoot* InitChipSettingsRoot(ChipSettingsRoot* __result, ChipSettingsRoot* r)
	{
		IntPtr pointer = new IntPtr(*(int*)r);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		IntPtr pointer2 = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
		*(int*)__result = pointer2.ToInt32();
		return __result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeChipSettingsRoot(ChipSettingsRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// GetChip and GetChipTarget do the same lookup: the handle comes from the first four bytes and
	/// its target is cast to IChip.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Fusion.IChip GetChip(ChipRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IChip)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe Fusion.IChip GetChipTarget(ChipRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IChip)gCHandle.Target;
	}

	internal static unsafe AllProgramsRoot* InitAllProgramsRoot(AllProgramsRoot* __result, Fusion.IAllPrograms t)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)__result = pointer.ToInt32();
		return __result;
	}

	/// <summary>
	/// Empties a device pointer record. HasCommunicationDevice then returns false and
	/// GetNativeCommunicationDevice returns null.
	/// </summary>
	internal static unsafe boost.CommunicationDevicePtr* InitCommunicationDevicePtr(boost.CommunicationDevicePtr* __result)
	{
		*(int*)__result = 0;
		*(int*)((byte*)__result + 4) = 0;
		return __result;
	}

	internal static unsafe alohacom.AlohaComCommunicationDevice* GetNativeCommunicationDevice(boost.CommunicationDevicePtr* a)
	{
		return (alohacom.AlohaComCommunicationDevice*)(*(int*)a);
	}

	/// <summary>
	/// True exactly when the first word is nonzero; the second word plays no part. Example: a
	/// record from InitCommunicationDevicePtr has first word 0, so the result is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasCommunicationDevice(boost.CommunicationDevicePtr* a)
	{
		int num;
		if (*(int*)a != 0)
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		// num is always 0 or 1, so the byte cast keeps it and the comparison turns it back into a
		// bool.
		return (byte)num != 0;
	}

	/// <summary>
	/// Each Init...ImplPtr method from here on zeroes both words of its record, giving a null
	/// object pointer and a zero second word.
	/// </summary>
	internal static unsafe boost.AllProgramsImplPtr* InitAllProgramsImplPtr(boost.AllProgramsImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.GeneralPurposeImplPtr* InitGeneralPurposeImplPtr(boost.GeneralPurposeImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.AccousticsImplPtr* InitAccousticsImplPtr(boost.AccousticsImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.ChipStatusImplPtr* InitChipStatusImplPtr(boost.ChipStatusImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.DataRecordingImplPtr* InitDataRecordingImplPtr(boost.DataRecordingImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.ChipSettingsImplPtr* InitChipSettingsImplPtr(boost.ChipSettingsImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	internal static unsafe boost.SnapShootLayoutImplPtr* InitSnapShootLayoutImplPtr(boost.SnapShootLayoutImplPtr* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		return a;
	}

	/// <summary>
	/// Reads the first word as the layout implementation; __result is the input record, not an
	/// output.
	/// </summary>
	internal static unsafe alohacom.AlohaComSnapShootLayoutImpl* GetSnapShootLayoutImpl(boost.SnapShootLayoutImplPtr* __result)
	{
		return (alohacom.AlohaComSnapShootLayoutImpl*)(*(int*)__result);
	}

	internal static unsafe boost.detail.sp_any_pointer* AllProgramsImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.AllProgramsImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* AllProgramsImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComAllProgramsImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* GeneralPurposeImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.GeneralPurposeImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* GeneralPurposeImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComGeneralPurposeImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* AccousticsImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.AccousticsImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* AccousticsImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComAccousticsImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipStatusImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.ChipStatusImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipStatusImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComChipStatusImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* DataRecordingImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.DataRecordingImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* DataRecordingImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComDataRecordingImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipSettingsImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.ChipSettingsImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* ChipSettingsImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComChipSettingsImpl* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* SnapShootLayoutImplPtrAnyPointer(boost.detail.sp_any_pointer* __result, boost.SnapShootLayoutImplPtr* A_0)
	{
		return __result;
	}

	internal static unsafe boost.detail.sp_any_pointer* SnapShootLayoutImplAnyPointer(boost.detail.sp_any_pointer* __result, alohacom.AlohaComSnapShootLayoutImpl* A_0)
	{
		return __result;
	}

	internal static unsafe void* GetDeleter(boost.detail.acf* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.acf* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.acg* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.acg* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.ach* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.ach* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.aci* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.aci* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.acj* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.acj* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.ack* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.ack* a)
	{
		return null;
	}

	internal static unsafe void* GetDeleter(boost.detail.acl* a, type_info* A_0)
	{
		return null;
	}

	internal static unsafe void* GetUntypedDeleter(boost.detail.acl* a)
	{
		return null;
	}

	/// <summary>
	/// Takes a settings object rather than a pointer record, but reads the word at offset 4 and
	/// releases it only if nonzero. DeleteChipSettings and ChipSettingsScalarDelete use it as their
	/// cleanup step.
	/// </summary>
	internal static unsafe void ReleaseChipSettingsImpl(alohacom.AlohaComChipSettings* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0U)
		{
			ReleaseControlBlock(num);
		}
	}

	internal static unsafe alohacom.AlohaComChipSettingsImpl* GetChipSettingsImpl(boost.ChipSettingsImplPtr* a)
	{
		return (alohacom.AlohaComChipSettingsImpl*)(*(int*)a);
	}

	[SecuritySafeCritical]
	internal static unsafe Fusion.IChipSettings GetChipSettings(ChipSettingsRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IChipSettings)gCHandle.Target;
	}

	/// <summary>
	/// Each of the four ChipStatusInvoke methods passes the word at offset 4 of the status object
	/// to one ChipStatusImpl function. There is no null check, so a must point to a live status
	/// object.
	/// </summary>
	internal static unsafe void ChipStatusInvokeFirst(alohacom.AlohaComChipStatus* a)
	{
		ChipStatusImplReadChipStatus(*(int*)((byte*)a + 4));
	}

	internal static unsafe void ChipStatusInvokeSecond(alohacom.AlohaComChipStatus* a)
	{
		ChipStatusImplForceReconnection(*(int*)((byte*)a + 4));
	}

	internal static unsafe void ChipStatusInvokeThird(alohacom.AlohaComChipStatus* a)
	{
		ChipStatusImplStartAsyncStatusRead(*(int*)((byte*)a + 4));
	}

	internal static unsafe void ChipStatusInvokeFourth(alohacom.AlohaComChipStatus* a)
	{
		ChipStatusImplStopAsyncStatusRead(*(int*)((byte*)a + 4));
	}

	internal static unsafe alohacom.AlohaComChipStatusImpl* GetChipStatusImpl(boost.ChipStatusImplPtr* a)
	{
		return (alohacom.AlohaComChipStatusImpl*)(*(int*)a);
	}

	[SecuritySafeCritical]
	internal static unsafe Fusion.IChipStatus GetChipStatus(ChipStatusRoot* __result)
	{
		IntPtr pointer = new IntPtr(*(int*)__result);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IChipStatus)gCHandle.Target;
	}

	/// <summary>
	/// Destructs with DestructWirelessChipInfo and frees only when bit 0 of __flags is set. With
	/// flags 0 the storage stays with the caller and the returned pointer still addresses it.
	/// </summary>
	internal static unsafe void* WirelessChipInfoScalarDelete(alohacom.AlohaComWirelessChipInfo* a, uint __flags)
	{
		DestructWirelessChipInfo(a);
		if ((__flags & 1U) != 0U)
		{
			delete(((void*)a));
		}
		return ((void*)a);
	}

	/// <summary>
	/// Same two-step pattern for a programming medium info object, with DestructProgMediumInfo as
	/// the cleanup.
	/// </summary>
	internal static unsafe void* ProgMediumInfoScalarDelete(alohacom.AlohaComProgMediumInfo* a, uint __flags)
	{
		DestructProgMediumInfo(a);
		if ((__flags & 1U) != 0U)
		{
			delete(((void*)a));
		}
		return ((void*)a);
	}

	/// <summary>
	/// Returns IsPrgMediumValid's verdict for the medium, marshalled as a one-byte bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CheckProgMedium(alohacom.PrgMedium medium)
	{
		return IsPrgMediumValid(medium);
	}

	/// <summary>
	/// Same lookup as GetCommunicationDevice.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Fusion.ICommunicationDevice GetCommunicationDeviceTarget(CommunicationDeviceRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.ICommunicationDevice)gCHandle.Target;
	}

	/// <summary>
	/// Copies only the word at offset 4 from x to a, as a plain value. The first four bytes of a
	/// stay as they are, and no release call is made. a is returned so assignments can be chained.
	/// </summary>
	internal static unsafe alohacom.AlohaComCpp* AssignCpp(alohacom.AlohaComCpp* a, alohacom.AlohaComCpp* x)
	{
		*(int*)((byte*)a + 4) = *(int*)((byte*)x + 4);
		return a;
	}

	/// <summary>
	/// An adn slot follows the same handle lifecycle as the other roots. This call stores a
	/// null-target handle, and FreeAdnRoot releases it.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe adn* InitAdnRoot(adn* a)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)a = pointer.ToInt32();
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeAdnRoot(adn* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Starts an identification root with a null target. SetIdentificationRoot stores the
	/// HIIdentification object in the same handle, and FreeIdentificationRoot releases it.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe IdentificationRoot* InitIdentificationRoot(IdentificationRoot* a)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)a = pointer.ToInt32();
		return a;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeIdentificationRoot(IdentificationRoot* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe IdentificationRoot* SetIdentificationRoot(IdentificationRoot* a, Fusion.HIIdentification t)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Same as InitAdnRoot, for an adp slot; FreeAdpRoot is its counterpart.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe adp* InitAdpRoot(adp* a)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)a = pointer.ToInt32();
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeAdpRoot(adp* a)
	{
		IntPtr pointer = new IntPtr(*(int*)a);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal static unsafe alohacom.AlohaComDataRecordingImpl* GetDataRecordingImpl(boost.DataRecordingImplPtr* a)
	{
		return (alohacom.AlohaComDataRecordingImpl*)(*(int*)a);
	}

	internal static void NoOperation()
	{
	}

	/// <summary>
	/// GetDataRecording and GetDataRecordingTarget give the same result: the handle's target cast
	/// to IDataRecording, or null when no target is set.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Fusion.IDataRecording GetDataRecording(DataRecordingRoot* __result)
	{
		IntPtr pointer = new IntPtr(*(int*)__result);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IDataRecording)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe Fusion.IDataRecording GetDataRecordingTarget(DataRecordingRoot* __result)
	{
		IntPtr pointer = new IntPtr(*(int*)__result);
		GCHandle gCHandle = GCHandle.FromIntPtr(pointer);
		return (Fusion.IDataRecording)gCHandle.Target;
	}

	/// <summary>
	/// The serial number is the word at offset 4, reinterpreted as unsigned. Example: a stored -1
	/// reads as 4294967295.
	/// </summary>
	internal static unsafe uint GetSerialNumber(alohacom.AlohaComDeviceInfo* __result)
	{
		return (uint)(*(int*)((byte*)__result + 4));
	}

	/// <summary>
	/// Writes the value back as a signed word. Under unchecked conversion 4294967295 is stored as
	/// -1, so GetSerialNumber returns the original value.
	/// </summary>
	internal static unsafe void SetSerialNumber(alohacom.AlohaComDeviceInfo* __result, uint serialNumber)
	{
		*(int*)((byte*)__result + 4) = (int)serialNumber;
	}

	/// <summary>
	/// Release step for an effect state record, identical in form to ReleaseEffectPtr.
	/// </summary>
	internal static unsafe void ReleaseEffectStatePtr(boost.EffectStatePtr* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0U)
		{
			ReleaseControlBlock(num);
		}
	}

	/// <summary>
	/// EffectImplEffectType is given the word at offset 4 and the caller's buffer b. b is then
	/// returned so the call can be used as an expression.
	/// </summary>
	internal static unsafe alohacom.RegionType* GetRegionType(alohacom.AlohaComEffect* a, alohacom.RegionType* b)
	{
		EffectImplEffectType(*(int*)((byte*)a + 4), b);
		return b;
	}

	/// <summary>
	/// Returns EffectImplIsFormula's result for the native effect at offset 4, marshalled as a one-byte bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool QueryEffectState(alohacom.AlohaComEffect* a)
	{
		return EffectImplIsFormula(*(int*)((byte*)a + 4));
	}
}
