/*
 * Bridges managed code and native objects laid out as C++ structures. It reads and writes fields
 * at fixed byte offsets, wraps shared-pointer words, and keeps managed objects alive through
 * GCHandles stored inside native roots. Shared pointers are treated as two words: an object
 * pointer at offset 0, which HasPointer tests, and a control block at offset 4, which is handed to
 * ReleaseControlBlock when nonzero; InitEmptySharedPointer zeroes both. Root helpers follow a
 * lifecycle: InitGcRoot allocates a handle, GetTarget and AssignGcRoot read or retarget it, and
 * FreeGcRoot frees and zeroes it. ApplyChangesStrategy values are a single integer compared
 * directly, with InvalidId marking the unset state. The map helpers walk the ApplyChangesMap node
 * tree, whose end node sits at offset 8 of the map data.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Fusion;
using Fusion.Effects;
using alohacom;

internal partial class Module1 {
    /// <summary>
    /// Returns the first word of the shared pointer, the stored object pointer, without touching
    /// the control block at offset 4, so no count changes; an empty pointer gives null.
    /// </summary>
    internal static unsafe AlohaComEffectImpl* GetEffectImpl(boost.EffectImplPtr* sharedPointer) {
        return *(AlohaComEffectImpl**)sharedPointer;
    }
    /// <summary>
    /// Same read as GetEffectImpl, applied to the effect shared pointer: the object pointer at
    /// offset 0 is returned and ownership stays with the shared pointer.
    /// </summary>
    internal static unsafe AlohaComEffect* GetEffect(boost.EffectPtr* sharedPointer) {
        return *(AlohaComEffect**)sharedPointer;
    }
    /// <summary>
    /// Returns anyPointer as passed; source is not read and nothing is written.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, boost.EffectStatePtr* source) {
        return anyPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, AlohaComEffectState* source) {
        return anyPointer;
    }
    /// <summary>
    /// Returns null whatever type is asked for, so a deleter lookup through this counter never
    /// yields one.
    /// </summary>
    internal static unsafe void* GetDeleter(boost.detail.aey* counter, type_info* type) {
        return null;
    }
    /// <summary>
    /// Returns null, like the typed overload above.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.aey* counter) {
        return null;
    }
    /// <summary>
    /// The first word of root holds a GCHandle as an integer, which is turned back into a handle
    /// and its target cast to IEffect. Root must already hold a live handle, because converting a
    /// zero value to GCHandle throws InvalidOperationException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe IEffect GetTarget(EffectRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IEffect)@object.Target;
    }
    /// <summary>
    /// Performs the same steps as GetTarget for EffectRoot; the handle stays allocated, so reading
    /// does not release the object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe IEffect GetTargetValue(EffectRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IEffect)@object.Target;
    }
    /// <summary>
    /// Allocates a normal GCHandle for target, keeping it reachable until FreeGcRoot, and stores
    /// the handle's integer value in the first word of root. Each call allocates a new handle, so
    /// root should not already hold one that still needs freeing.
    /// </summary>
    internal static unsafe EffectStateRoot* InitGcRoot(EffectStateRoot* root, IEffectState target) {
        @IntPtr @object = @GCHandle.ToIntPtr(@GCHandle.Alloc(target));
        *(int*)root = @object.ToInt32();
        return root;
    }
    [SpecialName]
    internal static unsafe EffectStateRoot* InitGcRoot(EffectStateRoot* root, EffectStateRoot* other) {
        @IntPtr @value = new @IntPtr(*(int*)other);
        @IntPtr @item;
        @GCHandle @handle = (@GCHandle)@value;
        @item = @GCHandle.ToIntPtr(@GCHandle.Alloc(@handle.Target));
        *(int*)root = @item.ToInt32();
        return root;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcRoot(EffectStateRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        @object.Free();
        *(int*)root = 0;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe EffectStateRoot* AssignGcRoot(EffectStateRoot* root, IEffectState target) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        @object.Target = target;
        return root;
    }
    /// <summary>
    /// Returns anyPointer unchanged, like the other InitAnyPointer overloads.
    /// </summary>
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, boost.EffectStateImplPtr* source) {
        return anyPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, AlohaComEffectStateImpl* source) {
        return anyPointer;
    }
    /// <summary>
    /// Returns null for any requested type.
    /// </summary>
    internal static unsafe void* GetDeleter(boost.detail.afe* counter, type_info* type) {
        return null;
    }
    internal static unsafe void* GetUntypedDeleter(boost.detail.afe* counter) {
        return null;
    }
    /// <summary>
    /// The word at offset 4 of state is the only value passed on. EffectStateImplSetEffectState
    /// receives it here, and each EffectState helper below forwards the same word to its own
    /// EffectStateImpl function.
    /// </summary>
    internal static unsafe void EffectStateCall1(AlohaComEffectState* state) {
        EffectStateImplSetEffectState(*(int*)((int)state + 4));
    }
    /// <summary>
    /// Passes settings and memoryType through with the offset-4 word and returns the integer result
    /// of EffectStateImplSetStateSettings unchanged.
    /// </summary>
    internal static unsafe int EffectStateCallWithSettings(AlohaComEffectState* state, QString* settings, MemoryType memoryType) {
        return EffectStateImplSetStateSettings(*(int*)((int)state + 4), settings, memoryType);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EffectStateQuery(AlohaComEffectState* state) {
        return EffectStateImplIsCurrentState(*(int*)((int)state + 4));
    }
    internal static unsafe void EffectStateCall2(AlohaComEffectState* state) {
        EffectStateImplMakeStateAudible(*(int*)((int)state + 4));
    }
    internal static unsafe void EffectStateCall3(AlohaComEffectState* state) {
        EffectStateImplMakeStateAudibleOnly(*(int*)((int)state + 4));
    }
    internal static unsafe void EffectStateCall4(AlohaComEffectState* state) {
        EffectStateImplReadStateSettings(*(int*)((int)state + 4));
    }
    internal static unsafe void EffectStateCall5(AlohaComEffectState* state) {
        EffectStateImplReadAudibleStateSettings(*(int*)((int)state + 4));
    }
    /// <summary>
    /// Hands sourceLayout to EffectStateImplWriteAudibleStateSettings together with the offset-4
    /// word of state.
    /// </summary>
    internal static unsafe void EffectStateCallWithLayout(AlohaComEffectState* state, MemoryType sourceLayout) {
        EffectStateImplWriteAudibleStateSettings(*(int*)((int)state + 4), sourceLayout);
    }
    /// <summary>
    /// Reads the object pointer stored at offset 0 of the shared pointer, leaving the count
    /// untouched.
    /// </summary>
    internal static unsafe AlohaComEffectStateImpl* GetEffectStateImpl(boost.EffectStateImplPtr* sharedPointer) {
        return *(AlohaComEffectStateImpl**)sharedPointer;
    }
    [SecuritySafeCritical]
    internal static unsafe IEffectState GetTarget(EffectStateRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IEffectState)@object.Target;
    }
    internal static void DoNothing1() {
    }
    [SecuritySafeCritical]
    internal static unsafe IEnvironment GetTarget(EnvironmentRoot* root) {
        @IntPtr @value = new @IntPtr(*(void**)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IEnvironment)@object.Target;
    }
    /// <summary>
    /// The control block word at offset 4 is released only when nonzero, so an empty pointer set up
    /// by InitEmptySharedPointer makes this a no-op.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.GainTableImplPtr* sharedPointer) {
        uint num = (uint)*(int*)((int)sharedPointer + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
    }
    /// <summary>
    /// Same release as the GainTableImplPtr overload.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.GainTablePtr* sharedPointer) {
        uint num = (uint)*(int*)((int)sharedPointer + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
    }
    /// <summary>
    /// Returns the object pointer at offset 0 without changing ownership.
    /// </summary>
    internal static unsafe AlohaComGainTableImpl* GetGainTableImpl(boost.GainTableImplPtr* sharedPointer) {
        return *(AlohaComGainTableImpl**)sharedPointer;
    }
    internal static unsafe AlohaComGainTable* GetGainTable(boost.GainTablePtr* sharedPointer) {
        return *(AlohaComGainTable**)sharedPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, boost.GainTablePtr* source) {
        return anyPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, AlohaComGainTable* source) {
        return anyPointer;
    }
    internal static unsafe void* GetDeleter(boost.detail.afw* counter, type_info* type) {
        return null;
    }
    internal static unsafe void* GetUntypedDeleter(boost.detail.afw* counter) {
        return null;
    }
    /// <summary>
    /// Same allocation pattern as InitGcRoot for effect states: a new handle keeps target alive
    /// until FreeGcRoot is called on this root.
    /// </summary>
    internal static unsafe GainTableRoot* InitGcRoot(GainTableRoot* root, IGainTable target) {
        @IntPtr @object = @GCHandle.ToIntPtr(@GCHandle.Alloc(target));
        *(int*)root = @object.ToInt32();
        return root;
    }
    [SpecialName]
    internal static unsafe GainTableRoot* InitGcRoot(GainTableRoot* root, GainTableRoot* other) {
        @IntPtr @value = new @IntPtr(*(int*)other);
        @IntPtr @item;
        @GCHandle @handle = (@GCHandle)@value;
        @item = @GCHandle.ToIntPtr(@GCHandle.Alloc(@handle.Target));
        *(int*)root = @item.ToInt32();
        return root;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcRoot(GainTableRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        @object.Free();
        *(int*)root = 0;
    }
    [SecuritySafeCritical]
    internal static unsafe IGainTable GetTarget(GainTableRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IGainTable)@object.Target;
    }
    [SecuritySafeCritical]
    internal static unsafe IGainTable GetTargetValue(GainTableRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IGainTable)@object.Target;
    }
    /// <summary>
    /// Zeroes both words, so HasPointer reports false and ReleaseSharedPointer finds nothing to
    /// release; afterwards offsets 0 and 4 both hold 0.
    /// </summary>
    internal static unsafe boost.GainTableImplPtr* InitEmptySharedPointer(boost.GainTableImplPtr* sharedPointer) {
        *(int*)sharedPointer = 0;
        *(int*)((int)sharedPointer + 4) = 0;
        return sharedPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, boost.GainTableImplPtr* source) {
        return anyPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, AlohaComGainTableImpl* source) {
        return anyPointer;
    }
    internal static unsafe void* GetDeleter(boost.detail.agd* counter, type_info* type) {
        return null;
    }
    internal static unsafe void* GetUntypedDeleter(boost.detail.agd* counter) {
        return null;
    }
    /// <summary>
    /// Reads the object pointer at offset 0 of the shared pointer.
    /// </summary>
    internal static unsafe AlohaComGeneralPurposeImpl* GetGeneralPurposeImpl(boost.GeneralPurposeImplPtr* sharedPointer) {
        return *(AlohaComGeneralPurposeImpl**)sharedPointer;
    }
    internal static void DoNothing2() {
    }
    [SecuritySafeCritical]
    internal static unsafe IGeneralPurpose GetTarget(GeneralPurposeRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IGeneralPurpose)@object.Target;
    }
    [SecuritySafeCritical]
    internal static unsafe IGeneralPurpose GetTargetValue(GeneralPurposeRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IGeneralPurpose)@object.Target;
    }
    /// <summary>
    /// The target name QString sits at offset 4 of identification and is set through QStringAssign
    /// from targetName.
    /// </summary>
    internal static unsafe void SetTargetName(AlohaComHIIdentification* identification, QString* targetName) {
        QStringAssign((QString*)((int)identification + 4), targetName);
    }
    /// <summary>
    /// The identification fields are consecutive ints: version at 8, manufacturer at 12, HI number
    /// at 16 and brand id at 20. Each getter and setter reads or writes its word directly, with no
    /// range check.
    /// </summary>
    internal static unsafe int GetTargetVersion(AlohaComHIIdentification* identification) {
        return *(int*)((int)identification + 8);
    }
    internal static unsafe void SetTargetVersion(AlohaComHIIdentification* identification, int targetVersion) {
        *(int*)((int)identification + 8) = targetVersion;
    }
    internal static unsafe int GetManufacturer(AlohaComHIIdentification* identification) {
        return *(int*)((int)identification + 12);
    }
    internal static unsafe void SetManufacturer(AlohaComHIIdentification* identification, int manifacturer) {
        *(int*)((int)identification + 12) = manifacturer;
    }
    internal static unsafe int GetHINumber(AlohaComHIIdentification* identification) {
        return *(int*)((int)identification + 16);
    }
    internal static unsafe void SetHINumber(AlohaComHIIdentification* identification, int HINumber) {
        *(int*)((int)identification + 16) = HINumber;
    }
    internal static unsafe int GetBrandId(AlohaComHIIdentification* identification) {
        return *(int*)((int)identification + 20);
    }
    internal static unsafe void SetBrandId(AlohaComHIIdentification* identification, int BrandID) {
        *(int*)((int)identification + 20) = BrandID;
    }
    /// <summary>
    /// Views the list as QListData and returns ListDataSize; ListAt below uses the same view.
    /// </summary>
    internal static unsafe int ListSize(StringList* list) {
        return ListDataSize((QListData*)list);
    }
    internal static unsafe void AppendToList(StringList* list, QString* t) {
        StringListAppend(list, t);
    }
    internal static unsafe void AppendToList(IntList* list, int* t) {
        IntListAppend(list, t);
    }
    /// <summary>
    /// Passes i straight to ListDataAt with no bounds check here, so keeping 0 &lt;= i &lt;
    /// ListSize(list) falls to the caller.
    /// </summary>
    internal static unsafe QString* ListAt(StringList* list, int i) {
        return (QString*)ListDataAt((QListData*)list, i);
    }
    /// <summary>
    /// The node's storage is treated as the QString itself, so the node pointer is returned as the
    /// value pointer.
    /// </summary>
    internal static unsafe QString* NodeValue(StringList.Node* node) {
        return (QString*)node;
    }
    /// <summary>
    /// If QStringCopy throws, flag is still false and the finally block deletes the node memory, so
    /// a half-built node is not left behind. On success, or when n is null, nothing is deleted.
    /// </summary>
    internal static unsafe void ConstructNode(StringList* list, StringList.Node* n, QString* t) {
        QString* nodePointer = (QString*)n;
        bool flag = false;
        try {
            if (n != null) {
                QStringCopy((QString*)n, t);
            }
            flag = true;
        }
        finally {
            if (!flag) {
                delete((void*)nodePointer, (void*)n);
            }
        }
    }
    /// <summary>
    /// Destroys the QString held in the node's storage; the node memory itself is not freed here.
    /// </summary>
    internal static unsafe void DestructNode(StringList* list, StringList.Node* n) {
        QStringDestruct((QString*)n);
    }
    /// <summary>
    /// Int nodes hold plain ints, so there is nothing to destroy.
    /// </summary>
    internal static unsafe void DestructNode(IntList* list, IntList.Node* n) {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ProgMediumInfoEquals(AlohaComProgMediumInfo* info, AlohaComProgMediumInfo* other) {
        bool result;
        if (QStringEquals((QString*)((int)info + 4), (QString*)((int)other + 4)) && QStringEquals((QString*)((int)info + 8), (QString*)((int)other + 8)) && QStringEquals((QString*)((int)info + 12), (QString*)((int)other + 12)) && PrgMediumEquals((PrgMedium*)((int)info + 16), (PrgMedium*)((int)other + 16))) {
            result = true;
            return result;
        }
        result = false;
        return result;
    }
    /// <summary>
    /// Releases the control block at offset 4 only when it is nonzero.
    /// </summary>
    internal static unsafe void ReleaseSharedPointer(boost.AutomaticsPtr* sharedPointer) {
        uint num = (uint)*(int*)((int)sharedPointer + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
    }
    /// <summary>
    /// Returns the stored object pointer without changing the count.
    /// </summary>
    internal static unsafe AlohaComProgramImpl* GetProgramImpl(boost.ProgramImplPtr* sharedPointer) {
        return *(AlohaComProgramImpl**)sharedPointer;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPointer(boost.ProgramImplPtr* sharedPointer) {
        bool result;
        if (*(int*)sharedPointer == 0) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPointer(boost.GainTablePtr* sharedPointer) {
        bool result;
        if (*(int*)sharedPointer == 0) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    internal static void DoNothing3() {
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, boost.AutomaticsPtr* source) {
        return anyPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, AlohaComAutomatics* source) {
        return anyPointer;
    }
    internal static unsafe void* GetDeleter(boost.detail.agt* counter, type_info* type) {
        return null;
    }
    internal static unsafe void* GetUntypedDeleter(boost.detail.agt* counter) {
        return null;
    }
    [SecuritySafeCritical]
    internal static unsafe IProgram GetTarget(ProgramRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IProgram)@object.Target;
    }
    [SecuritySafeCritical]
    internal static unsafe IProgram GetTargetValue(ProgramRoot* root) {
        @IntPtr @value = new @IntPtr(*(int*)root);
        @GCHandle @object = (@GCHandle)@value;
        return (IProgram)@object.Target;
    }
    /// <summary>
    /// Unlike the int-based roots, the handle is stored as a full pointer through ToPointer.
    /// </summary>
    internal static unsafe AutomaticsRoot* InitGcRoot(AutomaticsRoot* root, IAutomatics target) {
        @IntPtr @object = @GCHandle.ToIntPtr(@GCHandle.Alloc(target));
        *(void**)root = @object.ToPointer();
        return root;
    }
    /// <summary>
    /// Zeroes the object word and the control block word.
    /// </summary>
    internal static unsafe boost.AutomaticsImplPtr* InitEmptySharedPointer(boost.AutomaticsImplPtr* sharedPointer) {
        *(int*)sharedPointer = 0;
        *(int*)((int)sharedPointer + 4) = 0;
        return sharedPointer;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPointer(boost.GainTableImplPtr* sharedPointer) {
        bool result;
        if (*(int*)sharedPointer == 0) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, boost.AutomaticsImplPtr* source) {
        return anyPointer;
    }
    internal static unsafe boost.detail.sp_any_pointer* InitAnyPointer(boost.detail.sp_any_pointer* anyPointer, AlohaComAutomaticsImpl* source) {
        return anyPointer;
    }
    internal static unsafe void* GetDeleter(boost.detail.agy* counter, type_info* type) {
        return null;
    }
    internal static unsafe void* GetUntypedDeleter(boost.detail.agy* counter) {
        return null;
    }
    /// <summary>
    /// Returns the int at offset 12 of the layout.
    /// </summary>
    internal static unsafe int SnapShootLayoutNumber(AlohaComSnapShootLayout* layout) {
        return *(int*)((int)layout + 12);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SnapShootLayoutFlag(AlohaComSnapShootLayout* layout) {
        return *(byte*)((int)layout + 16) != 0;
    }
    /// <summary>
    /// Exits the thread with code 0 through ThreadExit.
    /// </summary>
    internal static unsafe void ThreadInvokeDefault(AlohaComThread* thread) {
        ThreadExit(thread, 0);
    }
    /// <summary>
    /// ThreadNoOp and the three ThreadMessage helpers have empty bodies; their arguments are not
    /// read.
    /// </summary>
    internal static unsafe void ThreadNoOp(AlohaComThread* thread) {
    }
    internal static unsafe void ThreadMessage1(AlohaComThread* thread, QString* methodName, QString* message) {
    }
    internal static unsafe void ThreadMessage2(AlohaComThread* thread, QString* methodName, QString* message) {
    }
    internal static unsafe void ThreadMessage3(AlohaComThread* thread, QString* methodName, QString* message) {
    }
    /// <summary>
    /// Stores the single flag f as the whole int, replacing any earlier contents, unlike
    /// AddTypeFlag, which ORs.
    /// </summary>
    internal static unsafe QEventLoopProcessEventsFlags* InitProcessEventsFlags(QEventLoopProcessEventsFlags* flags, QEventLoop.ProcessEventsFlag f) {
        *(int*)flags = (int)f;
        return flags;
    }
    /// <summary>
    /// Returns the int at offset 4; WirelessChipSecondValue reads the one at offset 8.
    /// </summary>
    internal static unsafe int WirelessChipFirstValue(AlohaComWirelessChipInfo* info) {
        return *(int*)((int)info + 4);
    }
    internal static unsafe int WirelessChipSecondValue(AlohaComWirelessChipInfo* info) {
        return *(int*)((int)info + 8);
    }
    /// <summary>
    /// Returns controller as passed; nothing is copied from source.
    /// </summary>
    internal static unsafe alohacom.Lego2mm2Controller* CopyController(alohacom.Lego2mm2Controller* controller, alohacom.Lego2mm2Controller* source) {
        return controller;
    }
    /// <summary>
    /// Stores ai as the flag's only int; FlagValue reads the same word back.
    /// </summary>
    internal static unsafe QFlag* InitFlag(QFlag* flag, int ai) {
        *(int*)flag = ai;
        return flag;
    }
    internal static unsafe int FlagValue(QFlag* flag) {
        return *(int*)flag;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool UninitializeController() {
        return Fusion.Lego2mm2Controller.Uninitialize();
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeController() {
        return Fusion.Lego2mm2Controller.Initialize();
    }
    /// <summary>
    /// FirstIdentifier1 to FirstIdentifier4 all return ChipPtrMetaTypeId, and every
    /// SecondIdentifier helper returns SnapShootLayoutPtrMetaTypeId, so each numbered pair yields
    /// the same two ids.
    /// </summary>
    internal static int FirstIdentifier1() {
        return ChipPtrMetaTypeId();
    }
    internal static int SecondIdentifier1() {
        return SnapShootLayoutPtrMetaTypeId();
    }
    internal static int FirstIdentifier2() {
        return ChipPtrMetaTypeId();
    }
    internal static int SecondIdentifier2() {
        return SnapShootLayoutPtrMetaTypeId();
    }
    /// <summary>
    /// Empty; the pointed-to int is neither read nor written.
    /// </summary>
    internal static unsafe void IgnoreValue1(int* _q_value) {
    }
    internal static unsafe void IgnoreValue2(int* _q_value) {
    }
    /// <summary>
    /// ORs f into the current flags. Flags 1 with f 4 becomes 5, and adding a flag that is already
    /// set leaves the value unchanged.
    /// </summary>
    internal static unsafe QMetaTypeTypeFlags* AddTypeFlag(QMetaTypeTypeFlags* flags, QMetaType.TypeFlag f) {
        *(int*)flags = *(int*)flags | (int)f;
        return flags;
    }
    internal static int FirstIdentifier3() {
        return ChipPtrMetaTypeId();
    }
    internal static int SecondIdentifier3() {
        return SnapShootLayoutPtrMetaTypeId();
    }
    internal static int FirstIdentifier4() {
        return ChipPtrMetaTypeId();
    }
    /// <summary>
    /// A null t is ignored. Otherwise the control block at offset 4 is released first, while t is
    /// still valid memory, and only then is t deleted.
    /// </summary>
    internal static unsafe void DeleteChipPtr(void* t) {
        uint num;
        if (t != null) {
            num = (uint)*(int*)((int)t + 4);
            if (num != 0) {
                ReleaseControlBlock(num);
            }
            delete(t);
        }
    }
    /// <summary>
    /// Unlike DeleteChipPtr, t is not checked for null and is not freed. Only the held
    /// reference is dropped.
    /// </summary>
    internal static unsafe void DestructChipPtr(void* t) {
        uint num = (uint)*(int*)((int)t + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
    }
    /// <summary>
    /// Returns null, so no meta object is supplied.
    /// </summary>
    internal static unsafe QMetaObject* MetaObjectNone1() {
        return null;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse1(int value) {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse2(int value) {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse3(int value) {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse4(int value) {
        return false;
    }
    internal static int SecondIdentifier4() {
        return SnapShootLayoutPtrMetaTypeId();
    }
    /// <summary>
    /// Follows the same order as DeleteChipPtr: release the control block at offset 4, then delete
    /// t. A null t does nothing.
    /// </summary>
    internal static unsafe void DeleteSnapShootLayoutPtr(void* t) {
        uint num;
        if (t != null) {
            num = (uint)*(int*)((int)t + 4);
            if (num != 0) {
                ReleaseControlBlock(num);
            }
            delete(t);
        }
    }
    /// <summary>
    /// Drops the control block reference without freeing t, and does not check t for null.
    /// </summary>
    internal static unsafe void DestructSnapShootLayoutPtr(void* t) {
        uint num = (uint)*(int*)((int)t + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
    }
    internal static unsafe QMetaObject* MetaObjectNone2() {
        return null;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse5(int value) {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse6(int value) {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse7(int value) {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysFalse8(int value) {
        return false;
    }
    /// <summary>
    /// Bit 0 of flags decides whether the shared pointer's own memory is freed after the release.
    /// Flags 1 or 3 free it, while flags 0 or 2 only release the reference. sharedPointer is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DestroySharedPointer(boost.ChipPtr* sharedPointer, uint flags) {
        uint num = (uint)*(int*)((int)sharedPointer + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
        if ((flags & 1u) != 0u) {
            delete((void*)sharedPointer);
        }
        return (void*)sharedPointer;
    }
    /// <summary>
    /// Same steps as the ChipPtr overload, applied to the layout shared pointer.
    /// </summary>
    internal static unsafe void* DestroySharedPointer(boost.SnapShootLayoutPtr* sharedPointer, uint flags) {
        uint num = (uint)*(int*)((int)sharedPointer + 4);
        if (num != 0) {
            ReleaseControlBlock(num);
        }
        if ((flags & 1u) != 0u) {
            delete((void*)sharedPointer);
        }
        return (void*)sharedPointer;
    }
    /// <summary>
    /// Zeroes both words, leaving a pointer from which DestroySharedPointer releases nothing.
    /// </summary>
    internal static unsafe boost.ChipPtr* InitEmptySharedPointer(boost.ChipPtr* sharedPointer) {
        *(int*)sharedPointer = 0;
        *(int*)((int)sharedPointer + 4) = 0;
        return sharedPointer;
    }
    internal static unsafe boost.SnapShootLayoutPtr* InitEmptySharedPointer(boost.SnapShootLayoutPtr* sharedPointer) {
        *(int*)sharedPointer = 0;
        *(int*)((int)sharedPointer + 4) = 0;
        return sharedPointer;
    }
    internal static unsafe void IgnoreValue3(int* value) {
    }
    /// <summary>
    /// Stores c as the character's single signed byte.
    /// </summary>
    internal static unsafe QLatin1Char* InitLatin1Char(QLatin1Char* latin1Char, sbyte c) {
        *(sbyte*)latin1Char = c;
        return latin1Char;
    }
    /// <summary>
    /// The registry's contents are torn down by ApplyChangesStrategyRegistryDestruct before the optional free. Bit 0 of flags
    /// requests freeing the registry memory itself, as in DestroySharedPointer.
    /// </summary>
    internal static unsafe void* DestroyRegistry(ApplyChangesStrategy.Registry* registry, uint flags) {
        ApplyChangesStrategyRegistryDestruct(registry);
        if ((flags & 1u) != 0u) {
            delete((void*)registry);
        }
        return (void*)registry;
    }
    /// <summary>
    /// Stores id as the strategy's only int; the overload without id stores InvalidId instead.
    /// </summary>
    internal static unsafe ApplyChangesStrategy* InitStrategy(ApplyChangesStrategy* strategy, ApplyChangesStrategy.Id id) {
        *(int*)strategy = (int)id;
        return strategy;
    }
    /// <summary>
    /// A default strategy holds InvalidId, so IsStrategyValid returns false until an id is set.
    /// </summary>
    internal static unsafe ApplyChangesStrategy* InitStrategy(ApplyChangesStrategy* strategy) {
        *(int*)strategy = InvalidId;
        return strategy;
    }
    /// <summary>
    /// Copies the id into strategy and returns assign rather than strategy, so a chained use gets
    /// the id pointer back.
    /// </summary>
    internal static unsafe ApplyChangesStrategy.Id* AssignStrategyId(ApplyChangesStrategy* strategy, ApplyChangesStrategy.Id* assign) {
        *(int*)strategy = *(int*)assign;
        return assign;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStrategyValid(ApplyChangesStrategy* strategy) {
        bool result;
        if (*(int*)strategy == InvalidId) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    internal static unsafe void SetStrategyId(ApplyChangesStrategy* strategy, ApplyChangesStrategy.Id id) {
        *(int*)strategy = (int)id;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyEquals(ApplyChangesStrategy* strategy, ApplyChangesStrategy* compare) {
        // Compares the stored ints directly.
        return *(int*)strategy == *(int*)compare;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyEquals(ApplyChangesStrategy* strategy, ApplyChangesStrategy.Id* id) {
        return *(int*)strategy == *(int*)id;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyNotEquals(ApplyChangesStrategy* strategy, ApplyChangesStrategy* compare) {
        bool result;
        if (*(int*)strategy == *(int*)compare) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyNotEquals(ApplyChangesStrategy* strategy, ApplyChangesStrategy.Id* id) {
        bool result;
        if (*(int*)strategy == *(int*)id) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyLess(ApplyChangesStrategy* strategy, ApplyChangesStrategy* compare) {
        // Ordering follows the stored ints: with ids 1 and 2, StrategyLess gives true and
        // StrategyGreater gives false.
        return *(int*)strategy < *(int*)compare;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyLessOrEqual(ApplyChangesStrategy* strategy, ApplyChangesStrategy* compare) {
        // Computed as not greater, so equal ids give true: 2 against 2 yields true.
        return !(*(int*)strategy > *(int*)compare);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyGreater(ApplyChangesStrategy* strategy, ApplyChangesStrategy* compare) {
        return *(int*)strategy > *(int*)compare;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StrategyGreaterOrEqual(ApplyChangesStrategy* strategy, ApplyChangesStrategy* compare) {
        // Computed as not less, so 3 against 3 yields true.
        return !(*(int*)strategy < *(int*)compare);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdEqualsStrategy(ApplyChangesStrategy.Id* id, ApplyChangesStrategy* value) {
        return *(int*)value == *(int*)id;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IdNotEqualsStrategy(ApplyChangesStrategy.Id* id, ApplyChangesStrategy* value) {
        bool result;
        if (*(int*)value == *(int*)id) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    /// <summary>
    /// The item's id is the int at offset 12, cast to ApplyChangesStrategy.Id with no range check.
    /// </summary>
    internal static unsafe ApplyChangesStrategy.Id GetItemId(ApplyChangesStrategy.Item* item) {
        return (ApplyChangesStrategy.Id)(*(int*)((int)item + 12));
    }
    /// <summary>
    /// Hashing goes through ApplyChangesStrategyValue. If equality here compares only the stored integer, the hash must
    /// also depend only on it, or hashed containers will miss entries.
    /// </summary>
    internal static unsafe uint qHash(ApplyChangesStrategy* value) {
        return (uint)ApplyChangesStrategyValue(value);
    }
    /// <summary>
    /// Stores f as the whole option value, replacing earlier contents.
    /// </summary>
    internal static unsafe QArrayDataAllocationOptions* InitAllocationOptions(QArrayDataAllocationOptions* options, QArrayData.AllocationOption f) {
        *(int*)options = (int)f;
        return options;
    }
    /// <summary>
    /// Writes p into the first word of pointer; nothing else in pointer is written.
    /// </summary>
    internal static unsafe boost.ApplyChangesStrategyRegistryPtr* InitRegistryPointer(boost.ApplyChangesStrategyRegistryPtr* pointer, ApplyChangesStrategy.Registry* p) {
        *(ApplyChangesStrategy.Registry**)pointer = p;
        return pointer;
    }
    /// <summary>
    /// Reads back the word that InitRegistryPointer wrote.
    /// </summary>
    internal static unsafe ApplyChangesStrategy.Registry* GetRegistry(boost.ApplyChangesStrategyRegistryPtr* pointer) {
        return *(ApplyChangesStrategy.Registry**)pointer;
    }
    /// <summary>
    /// Unlike the const overload, ApplyChangesMapDetach is called on the map first. Only the mutable iterators need
    /// this, so iterators taken after it refer to the map data read on the next line.
    /// </summary>
    internal static unsafe ApplyChangesMap.iterator* MapBegin(ApplyChangesMap* map, ApplyChangesMap.iterator* b) {
        ApplyChangesMapDetach(map);
        // The map data is read after ApplyChangesMapDetach, since that call may replace the data pointer stored in
        // the map.
        ApplyChangesMapData* mapData = *(ApplyChangesMapData**)map;
        ApplyChangesMapNode* nodePointer;
        // A nonzero root word at offset 12 means the map has nodes, and offset 20 then holds the
        // first node. An empty map gets the end node at offset 8, so begin equals MapEnd and a
        // loop using IteratorNotEquals ends at once.
        if (*(int*)((int)mapData + 12) != 0) {
            nodePointer = *(ApplyChangesMapNode**)((int)mapData + 20);
        }
        else {
            nodePointer = (ApplyChangesMapNode*)((int)mapData + 8);
        }
        *(ApplyChangesMapNode**)b = nodePointer;
        return b;
    }
    internal static unsafe ApplyChangesMap.const_iterator* MapBegin(ApplyChangesMap* map, ApplyChangesMap.const_iterator* b) {
        // No detach happens here, so the const iterator reads the map data as it currently is.
        ApplyChangesMapData* mapData = *(ApplyChangesMapData**)map;
        ApplyChangesMapNode* nodePointer;
        // Same begin rule as the mutable overload: the node at offset 20 when the root is set, the
        // end node otherwise.
        if (*(int*)((int)mapData + 12) != 0) {
            nodePointer = *(ApplyChangesMapNode**)((int)mapData + 20);
        }
        else {
            nodePointer = (ApplyChangesMapNode*)((int)mapData + 8);
        }
        *(ApplyChangesMapNode**)b = nodePointer;
        return b;
    }
    /// <summary>
    /// ApplyChangesMapDetach runs here too, so that end is computed from the same map data that MapBegin used.
    /// Comparing a begin and an end taken from different data would never match.
    /// </summary>
    internal static unsafe ApplyChangesMap.iterator* MapEnd(ApplyChangesMap* map, ApplyChangesMap.iterator* b) {
        ApplyChangesMapDetach(map);
        *(int*)b = *(int*)map + 8;
        return b;
    }
    internal static unsafe ApplyChangesMap.const_iterator* MapEnd(ApplyChangesMap* map, ApplyChangesMap.const_iterator* b) {
        *(int*)b = *(int*)map + 8;
        return b;
    }
    internal static unsafe ApplyChangesStrategy.Item** IteratorValue(ApplyChangesMap.iterator* iterator) {
        // The value slot is at offset 16 of the node. A pointer to the slot is returned, so the
        // caller can read or replace the stored Item pointer.
        return (ApplyChangesStrategy.Item**)(*(int*)iterator + 16);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEquals(ApplyChangesMap.iterator* iterator, ApplyChangesMap.iterator* o) {
        bool result;
        if (*(int*)iterator == *(int*)o) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    internal static unsafe ApplyChangesStrategy.Item** IteratorValue(ApplyChangesMap.const_iterator* iterator) {
        return (ApplyChangesStrategy.Item**)(*(int*)iterator + 16);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEquals(ApplyChangesMap.const_iterator* iterator, ApplyChangesMap.const_iterator* o) {
        bool result;
        if (*(int*)iterator == *(int*)o) {
            result = false;
            return result;
        }
        result = true;
        return result;
    }
    /// <summary>
    /// Uses the same offset-16 value slot as the ApplyChangesMap iterators.
    /// </summary>
    internal static unsafe basetype.BfEnumItem** IteratorValue(StringKeyMap.const_iterator* iterator) {
        return (basetype.BfEnumItem**)(*(int*)iterator + 16);
    }
    internal static unsafe basetype.BfEnumItem** IteratorValue(IntKeyMap.const_iterator* iterator) {
        return (basetype.BfEnumItem**)(*(int*)iterator + 16);
    }
    /// <summary>
    /// Stores node as the iterator's only word.
    /// </summary>
    internal static unsafe ApplyChangesMap.iterator* InitIterator(ApplyChangesMap.iterator* iterator, ApplyChangesMapNode* node) {
        *(ApplyChangesMapNode**)iterator = node;
        return iterator;
    }
    internal static unsafe ApplyChangesMap.const_iterator* InitIterator(ApplyChangesMap.const_iterator* iterator, ApplyChangesMapNode* node) {
        *(ApplyChangesMapNode**)iterator = node;
        return iterator;
    }
    /// <summary>
    /// The end node is the map data address plus 8; with data at 1000, the end node is at 1008.
    /// </summary>
    internal static unsafe ApplyChangesMapNode* MapEndNode(ApplyChangesMapData* mapData) {
        return (ApplyChangesMapNode*)((int)mapData + 8);
    }
    internal static unsafe ApplyChangesMapNode* MapBeginNode(ApplyChangesMapData* mapData) {
        // Mirrors MapBegin without detaching: the node at offset 20 when the root at offset 12 is
        // nonzero, else the end node.
        if (*(int*)((int)mapData + 12) != 0) {
            return *(ApplyChangesMapNode**)((int)mapData + 20);
        }
        return (ApplyChangesMapNode*)((int)mapData + 8);
    }
    /// <summary>
    /// Nodes are freed only when a root exists. The root offset is read a second time for MapDataFreeTree, so
    /// fgp must not modify it.
    /// </summary>
    internal static unsafe void DestroyMapData(ApplyChangesMapData* mapData) {
        int num = *(int*)((int)mapData + 12);
        if (num != 0) {
            // ApplyChangesMapNodeDestroySubTree runs on the root before MapDataFreeTree receives
            // the same root word.
            ApplyChangesMapNodeDestroySubTree((ApplyChangesMapNode*)num);
            MapDataFreeTree((QMapDataBase*)mapData, *(int*)((int)mapData + 12), 4);
        }
        // MapDataFreeData runs whether or not the map has nodes, so an empty map's data is still released.
        MapDataFreeData((QMapDataBase*)mapData);
    }
    /// <summary>
    /// Steps to the next node by viewing node as a QMapNodeBase for NodeNext and casting the result
    /// back.
    /// </summary>
    internal static unsafe ApplyChangesMapNode* NextNode(ApplyChangesMapNode* node) {
        return (ApplyChangesMapNode*)NodeNext((QMapNodeBase*)node);
    }
    /// <summary>
    /// Steps back through NodePrevious, with the same casts as NextNode.
    /// </summary>
    internal static unsafe ApplyChangesMapNode* PreviousNode(ApplyChangesMapNode* node) {
        return (ApplyChangesMapNode*)NodePrevious((QMapNodeBase*)node);
    }
    internal static unsafe ApplyChangesMapNode* MapRoot(ApplyChangesMapData* mapData) {
        // Returns the root word at offset 12; zero means an empty map, which is the same test
        // MapBeginNode and DestroyMapData use.
        return *(ApplyChangesMapNode**)((int)mapData + 12);
    }
}
