// Stands in for the native code the bridge's helpers call: the C++ runtime (operator delete),
// boost's shared_ptr (release, assignment, checked_delete), QtCore's out-of-line container code
// (QArrayData, QMapDataBase, QMapNodeBase, QListData, QString), the QMap/QList template members that
// were not inlined, and the destructors of the native alohacom classes. Memory comes from the
// process heap (Marshal.AllocHGlobal); every layout is the 32-bit one the helpers read, so these run
// only in a 32-bit process.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    // ---- C++ runtime ----

    /// <summary>operator new: zeroed storage from the process heap.</summary>
    internal static void* New(int size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal(size);
        // Every byte is cleared here, whereas C++ operator new leaves new storage uninitialized,
        // so a field the caller never writes reads as 0 only under this stub.
        for (int i = 0; i < size; i++) p[i] = 0;
        return p;
    }

    internal static void delete(void* p)
    {
        if (p != null) Marshal.FreeHGlobal((IntPtr)p);
    }

    /// <summary>Placement delete: the storage belongs to the caller, so nothing is freed.</summary>
    internal static void delete(void* p, void* place)
    {
    }

    // ---- boost::shared_ptr ----

    /// <summary>
    /// sp_counted_base::release: the last owner disposes of the object, the last weak owner destroys
    /// the control block. Both go through the block's vtable (slot 1 dispose, slot 2 destroy).
    /// </summary>
    internal static void ReleaseControlBlock(uint pn)
    {
        boost.detail.sp_counted_base* b = (boost.detail.sp_counted_base*)pn;
        if (--b->use_count != 0) return;
        ((delegate*<void*, void>)(IntPtr)((int*)b->vptr)[1])(b);
        if (--b->weak_count == 0) ((delegate*<void*, void>)(IntPtr)((int*)b->vptr)[2])(b);
    }

    /// <summary>shared_ptr::operator=: shares the source's object and count, releases the old ones.</summary>
    private static void AssignShared(int* dst, int* src)
    {
        if (src[1] != 0) ((boost.detail.sp_counted_base*)src[1])->use_count++;
        uint old = (uint)dst[1];
        dst[0] = src[0];
        dst[1] = src[1];
        if (old != 0) ReleaseControlBlock(old);
    }

    private static void ReleaseShared(void* sp)
    {
        uint pn = *(uint*)((byte*)sp + 4);
        if (pn != 0) ReleaseControlBlock(pn);
    }

    internal static void AssignSharedPointer(boost.ChipFunctionalityImplPtr* a, boost.ChipFunctionalityImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.EnvironmentImplPtr* a, boost.EnvironmentImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.ChipImplPtr* a, boost.ChipImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.CommunicationDeviceImplPtr* a, boost.CommunicationDeviceImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.EffectImplPtr* a, boost.EffectImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.EffectStateImplPtr* a, boost.EffectStateImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.GeneralPurposeImplPtr* a, boost.GeneralPurposeImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.ChipStatusImplPtr* a, boost.ChipStatusImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.DataRecordingImplPtr* a, boost.DataRecordingImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.SnapShootLayoutImplPtr* a, boost.SnapShootLayoutImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.ChipSettingsImplPtr* a, boost.ChipSettingsImplPtr* r) => AssignShared((int*)a, (int*)r);
    internal static void AssignSharedPointer(boost.ChipFactoryImplPtr* a, boost.ChipFactoryImplPtr* r) => AssignShared((int*)a, (int*)r);

    /// <summary>boost::checked_delete of the object a control block owns.</summary>
    internal static void dqp(void* px) => delete(px);
    /// <summary>
    /// Both this and dqp only give the storage back to the heap. boost::checked_delete applies
    /// delete, which runs the owned object's destructor before freeing it, and no destructor runs
    /// here.
    /// </summary>
    internal static void dqq(void* px) => delete(px);

    // ---- destructors of the native alohacom classes: they release what they hold ----

    internal static void DestructChipStatus(alohacom.AlohaComChipStatus* a) => ReleaseShared(&a->impl);
    internal static void DestructCommunicationDevice(alohacom.AlohaComCommunicationDevice* a) => ReleaseShared(&a->impl);
    internal static void DestructEffect(alohacom.AlohaComEffect* a) => ReleaseShared(&a->impl);
    internal static void DestructEffectState(alohacom.AlohaComEffectState* a) => ReleaseShared(&a->impl);
    internal static void DestructSnapShootLayout(alohacom.AlohaComSnapShootLayout* a) => ReleaseShared(&a->impl);
    internal static void DestructEnvironment(alohacom.AlohaComEnvironment* a) { ReleaseShared(&a->impl); ReleaseShared(&a->functionality); }
    internal static void DestructGeneralPurpose(alohacom.AlohaComGeneralPurpose* a) { ReleaseShared(&a->impl); ReleaseShared(&a->functionality); }
    internal static void DestructDataRecording(alohacom.AlohaComDataRecording* a) { ReleaseShared(&a->impl); ReleaseShared(&a->functionality); }
    internal static void DestructWirelessChipInfo(alohacom.AlohaComWirelessChipInfo* a) { }
    internal static void DestructProgMediumInfo(alohacom.AlohaComProgMediumInfo* a) { QStringDestruct(&a->description); QStringDestruct(&a->port); QStringDestruct(&a->name); }

    /// <summary>PrgMedium::isValid, taking the medium by value.</summary>
    internal static bool IsPrgMediumValid(alohacom.PrgMedium medium) => IsPrgMediumValid(&medium);

    // ---- QThread / QMetaType ----

    /// <summary>QThread::exit(returnCode): no event loop runs in a library thread here, so there is nothing to stop.</summary>
    internal static void ThreadExit(alohacom.AlohaComThread* thread, int returnCode)
    {
    }

    private static readonly Dictionary<string, int> metaTypes = new Dictionary<string, int>();

    /// <summary>qMetaTypeId: user types are numbered from QMetaType::User (1024) as they are first asked for.</summary>
    private static int MetaTypeId(string name)
    {
        lock (metaTypes)
        {
            if (!metaTypes.TryGetValue(name, out int id)) metaTypes[name] = id = 1024 + metaTypes.Count;
            return id;
        }
    }

    internal static int ChipPtrMetaTypeId() => MetaTypeId("boost::shared_ptr<alohacom::AlohaComChip>");
    internal static int SnapShootLayoutPtrMetaTypeId() => MetaTypeId("boost::shared_ptr<alohacom::SnapShootLayout>");

    // ---- QArrayData ----

    internal static void* ArrayDataPointer(QArrayData* d) => (byte*)d + d->offset;

    /// <summary>
    /// A capacity of 0 still gets its own 16-byte header with ref 1 here. Qt's QArrayData::allocate
    /// instead returns its static shared empty data for a zero capacity, unless raw data is asked
    /// for.
    /// </summary>
    internal static QArrayData* ArrayDataAllocate(uint objectSize, uint alignment, uint capacity, QArrayDataAllocationOptions options)
    {
        QArrayData* d = (QArrayData*)New(16 + (int)(objectSize * capacity));
        d->@ref = 1;
        d->alloc = capacity | ((options.i & (int)QArrayData.AllocationOption.CapacityReserved) != 0 ? 0x80000000u : 0);
        d->offset = 16;
        return d;
    }

    /// <summary>The static shared data (ref -1) is never freed.</summary>
    internal static void ArrayDataDeallocate(QArrayData* d, uint objectSize, uint alignment)
    {
        if (d->@ref != -1) delete(d);
    }

    // ---- QMapDataBase / QMapNodeBase ----

    internal static QMapDataBase* MapDataCreate()
    {
        QMapDataBase* d = (QMapDataBase*)New(sizeof(QMapDataBase));
        d->@ref = 1;
        d->mostLeftNode = (int)&d->header;
        return d;
    }

    internal static void MapDataFreeData(QMapDataBase* d) => delete(d);

    internal static void MapDataFreeTree(QMapDataBase* d, QMapNodeBase* root, int alignment)
    {
        if (root->left != 0) MapDataFreeTree(d, (QMapNodeBase*)root->left, alignment);
        if (root->right != 0) MapDataFreeTree(d, (QMapNodeBase*)root->right, alignment);
        delete(root);
    }

    internal static QMapNodeBase* NodeNext(QMapNodeBase* n)
    {
        if (n->right != 0)
        {
            n = (QMapNodeBase*)n->right;
            while (n->left != 0) n = (QMapNodeBase*)n->left;
            return n;
        }
        QMapNodeBase* y = (QMapNodeBase*)(n->p & ~3);
        while (y != null && (int)n == y->right) { n = y; y = (QMapNodeBase*)(n->p & ~3); }
        return y;
    }

    internal static QMapNodeBase* NodePrevious(QMapNodeBase* n)
    {
        if (n->left != 0)
        {
            n = (QMapNodeBase*)n->left;
            while (n->right != 0) n = (QMapNodeBase*)n->right;
            return n;
        }
        QMapNodeBase* y = (QMapNodeBase*)(n->p & ~3);
        while (y != null && (int)n == y->left) { n = y; y = (QMapNodeBase*)(n->p & ~3); }
        return y;
    }

    internal static int NodeColor(QMapNodeBase* n) => n->p & 1;
    internal static void NodeSetColor(QMapNodeBase* n, int color) => n->p = (n->p & ~1) | color;
    internal static void NodeSetParent(QMapNodeBase* n, QMapNodeBase* parent) => n->p = (n->p & 3) | (int)parent;

    internal static void MapDataFreeTree(QMapDataBase* d, int root, int alignment) => MapDataFreeTree(d, (QMapNodeBase*)root, alignment);

    /// <summary>
    /// QMapData::createNode: a 20-byte node holding key and value; under a parent it becomes that
    /// parent's left or right child. The trees here are only ever copied node by node, so no
    /// rebalancing is done.
    /// </summary>
    private static void* CreateMapNode(void* data, void* key, void* value, void* parent, bool left)
    {
        QMapDataBase* d = (QMapDataBase*)data;
        QMapNodeBase* n = (QMapNodeBase*)New(20);
        ((int*)n)[3] = *(int*)key;
        ((int*)n)[4] = *(int*)value;
        d->size++;
        // Qt's QMapDataBase::createNode rebalances the red-black tree after hanging the new node
        // under its parent. Here the node is only linked and keeps the colour 0 it got from the
        // zeroed storage, so a tree grown by repeated inserts rather than by CopyTree is not kept
        // balanced.
        if (parent != null)
        {
            QMapNodeBase* p = (QMapNodeBase*)parent;
            if (left)
            {
                p->left = (int)n;
                if (d->mostLeftNode == (int)p) d->mostLeftNode = (int)n;
            }
            else p->right = (int)n;
            NodeSetParent(n, p);
        }
        return n;
    }

    internal static ApplyChangesMapNode* ApplyChangesMapDataCreateNode(ApplyChangesMapData* d, alohacom.ApplyChangesStrategy.Id* k, alohacom.ApplyChangesStrategy.Item** v, ApplyChangesMapNode* parent, bool left) => (ApplyChangesMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static CommunicationErrorsMapNode* CommunicationErrorsMapDataCreateNode(CommunicationErrorsMapData* d, alohacom.CommunicationErrors.Id* k, alohacom.CommunicationErrors.Item** v, CommunicationErrorsMapNode* parent, bool left) => (CommunicationErrorsMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static ConnectionTypeMapNode* ConnectionTypeMapDataCreateNode(ConnectionTypeMapData* d, alohacom.ConnectionType.Id* k, alohacom.ConnectionType.Item** v, ConnectionTypeMapNode* parent, bool left) => (ConnectionTypeMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static DataSourceMapNode* DataSourceMapDataCreateNode(DataSourceMapData* d, alohacom.DataSource.Id* k, alohacom.DataSource.Item** v, DataSourceMapNode* parent, bool left) => (DataSourceMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static EffectStatusMapNode* EffectStatusMapDataCreateNode(EffectStatusMapData* d, alohacom.EffectStatus.Id* k, alohacom.EffectStatus.Item** v, EffectStatusMapNode* parent, bool left) => (EffectStatusMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static EnvironmentTypeMapNode* EnvironmentTypeMapDataCreateNode(EnvironmentTypeMapData* d, alohacom.EnvironmentType.Id* k, alohacom.EnvironmentType.Item** v, EnvironmentTypeMapNode* parent, bool left) => (EnvironmentTypeMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static ErrorTypeMapNode* ErrorTypeMapDataCreateNode(ErrorTypeMapData* d, alohacom.ErrorType.Id* k, alohacom.ErrorType.Item** v, ErrorTypeMapNode* parent, bool left) => (ErrorTypeMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static MemoryTypeMapNode* MemoryTypeMapDataCreateNode(MemoryTypeMapData* d, alohacom.MemoryType.Id* k, alohacom.MemoryType.Item** v, MemoryTypeMapNode* parent, bool left) => (MemoryTypeMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static MiscErrorsMapNode* MiscErrorsMapDataCreateNode(MiscErrorsMapData* d, alohacom.MiscErrors.Id* k, alohacom.MiscErrors.Item** v, MiscErrorsMapNode* parent, bool left) => (MiscErrorsMapNode*)CreateMapNode(d, k, v, parent, left);
    internal static PrgMediumMapNode* PrgMediumMapDataCreateNode(PrgMediumMapData* d, alohacom.PrgMedium.Id* k, alohacom.PrgMedium.Item** v, PrgMediumMapNode* parent, bool left) => (PrgMediumMapNode*)CreateMapNode(d, k, v, parent, left);

    private static QMapNodeBase* CopyTree(QMapNodeBase* n, QMapDataBase* d)
    {
        QMapNodeBase* c = (QMapNodeBase*)CreateMapNode(d, (int*)n + 3, (int*)n + 4, null, false);
        NodeSetColor(c, NodeColor(n));
        if (n->left != 0) { c->left = (int)CopyTree((QMapNodeBase*)n->left, d); NodeSetParent((QMapNodeBase*)c->left, c); }
        if (n->right != 0) { c->right = (int)CopyTree((QMapNodeBase*)n->right, d); NodeSetParent((QMapNodeBase*)c->right, c); }
        return c;
    }

    /// <summary>Frees a map's data once its last owner lets go; the static shared data (ref -1) stays.</summary>
    private static void ReleaseMapData(QMapDataBase* d)
    {
        if (d == null || d->@ref == -1 || --d->@ref != 0) return;
        if (d->header.left != 0) MapDataFreeTree(d, (QMapNodeBase*)d->header.left, 4);
        MapDataFreeData(d);
    }

    /// <summary>QMap::detach: a map whose data is shared gets its own deep copy before it is changed.</summary>
    private static void DetachMap(void* map)
    {
        QMapDataBase* d = *(QMapDataBase**)map;
        if (d != null && (d->@ref == 1 || d->@ref == 0)) return;
        QMapDataBase* x = MapDataCreate();
        if (d != null && d->header.left != 0)
        {
            x->header.left = (int)CopyTree((QMapNodeBase*)d->header.left, x);
            NodeSetParent((QMapNodeBase*)x->header.left, &x->header);
            QMapNodeBase* m = (QMapNodeBase*)x->header.left;
            while (m->left != 0) m = (QMapNodeBase*)m->left;
            x->mostLeftNode = (int)m;
        }
        ReleaseMapData(d);
        *(QMapDataBase**)map = x;
    }

    internal static void ApplyChangesMapDetach(ApplyChangesMap* m) => DetachMap(m);
    internal static void CommunicationErrorsMapDetach(CommunicationErrorsMap* m) => DetachMap(m);
    internal static void ConnectionErrorsMapDetach(ConnectionErrorsMap* m) => DetachMap(m);
    internal static void DataSourceMapDetach(DataSourceMap* m) => DetachMap(m);
    internal static void EffectStatusMapDetach(EffectStatusMap* m) => DetachMap(m);
    internal static void EnvironmentTypeMapDetach(EnvironmentTypeMap* m) => DetachMap(m);
    internal static void ErrorTypeMapDetach(ErrorTypeMap* m) => DetachMap(m);
    internal static void MiscErrorsMapDetach(MiscErrorsMap* m) => DetachMap(m);
    internal static void PrgMediumMapDetach(PrgMediumMap* m) => DetachMap(m);

    // ---- the registries of the value types: each holds the QMap of its items ----

    internal static void ApplyChangesStrategyRegistryDestruct(alohacom.ApplyChangesStrategy.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void CommunicationErrorsRegistryDestruct(alohacom.CommunicationErrors.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void ConnectionErrorsRegistryDestruct(alohacom.ConnectionErrors.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void DataSourceRegistryDestruct(alohacom.DataSource.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void EffectStatusRegistryDestruct(alohacom.EffectStatus.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void EnvironmentTypeRegistryDestruct(alohacom.EnvironmentType.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void ErrorTypeRegistryDestruct(alohacom.ErrorType.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void FittingModeRegistryDestruct(alohacom.FittingMode.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void MiscErrorsRegistryDestruct(alohacom.MiscErrors.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);
    internal static void PrgMediumRegistryDestruct(alohacom.PrgMedium.Registry* r) => ReleaseMapData((QMapDataBase*)r->items);

    // ---- value(): the id a value type holds ----

    internal static int ApplyChangesStrategyValue(alohacom.ApplyChangesStrategy* v) => v->id;
    internal static int CommunicationErrorsValue(alohacom.CommunicationErrors* v) => *(int*)v;
    internal static int ConnectionErrorsValue(alohacom.ConnectionErrors* v) => *(int*)v;
    internal static int DataSourceValue(alohacom.DataSource* v) => v->id;
    internal static int EffectStatusValue(alohacom.EffectStatus* v) => v->id;
    internal static int EnvironmentTypeValue(alohacom.EnvironmentType* v) => v->id;
    internal static int ErrorTypeValue(alohacom.ErrorType* v) => v->id;
    internal static int FittingModeValue(alohacom.FittingMode* v) => v->id;
    internal static int MiscErrorsValue(alohacom.MiscErrors* v) => v->id;
    internal static int PrgMediumValue(alohacom.PrgMedium* v) => v->id;

    // ---- QString: d points to a QArrayData of UTF-16 units ----

    internal static void QStringCopy(QString* a, QString* other)
    {
        a->d = other->d;
        if (a->d != 0 && ((QArrayData*)a->d)->@ref != -1) ((QArrayData*)a->d)->@ref++;
    }

    internal static void QStringDestruct(QString* a)
    {
        QArrayData* d = (QArrayData*)a->d;
        if (d != null && d->@ref != -1 && --d->@ref == 0) ArrayDataDeallocate(d, 2, 4);
    }

    internal static QString* QStringAssign(QString* a, QString* other)
    {
        QString old = *a;
        QStringCopy(a, other);
        QStringDestruct(&old);
        return a;
    }

    private static string QStringText(QString* s)
    {
        QArrayData* d = (QArrayData*)s->d;
        return d == null ? "" : new string((char*)ArrayDataPointer(d), 0, d->size);
    }

    internal static bool QStringEquals(QString* a, QString* b) => QStringText(a) == QStringText(b);
    internal static bool QStringLess(QString* a, QString* b) => string.CompareOrdinal(QStringText(a), QStringText(b)) < 0;

    // ---- QListData: ref@0, alloc@4, begin@8, end@12, 4-byte slots from 16 ----

    internal static void** ListDataBegin(QListData* l) => (void**)(&((QListData.Data*)l->d)->array + ((QListData.Data*)l->d)->begin);
    internal static void** ListDataEnd(QListData* l) => (void**)(&((QListData.Data*)l->d)->array + ((QListData.Data*)l->d)->end);
    internal static void ListDataDispose(QListData.Data* d) => delete(d);
    internal static int ListDataSize(QListData* l) => l->d == 0 ? 0 : ((QListData.Data*)l->d)->end - ((QListData.Data*)l->d)->begin;
    internal static void** ListDataAt(QListData* l, int i) => (void**)((int*)ListDataBegin(l) + i);

    /// <summary>
    /// QList::append: the list gets its own, larger block when the block is shared or full (a shared
    /// block's slots are copied with copySlot), and the new last slot is returned.
    /// </summary>
    private static int* ListAppend(int* list, delegate*<int, int> copySlot)
    {
        QListData.Data* d = (QListData.Data*)*list;
        int n = d == null ? 0 : d->end - d->begin;
        // Qt enlarges an unshared but full block in place with realloc, by its own growth rule.
        // Here a new block of 2n+4 slots is always allocated: 4 for an empty list, 12 once 4 items
        // fill it. The items move to the new block's start and the old block is freed.
        if (d == null || d->@ref != 1 || d->end == d->alloc)
        {
            QListData.Data* x = (QListData.Data*)New(16 + 4 * (2 * n + 4));
            x->@ref = 1;
            x->alloc = 2 * n + 4;
            x->end = n;
            for (int i = 0; i < n; i++)
                (&x->array)[i] = d->@ref == 1 ? (&d->array)[d->begin + i] : copySlot((&d->array)[d->begin + i]);
            if (d != null && d->@ref == 1) ListDataDispose(d);
            else if (d != null && d->@ref != -1) d->@ref--;
            *list = (int)x;
            d = x;
        }
        return &d->array + d->end++;
    }

    private static int SameSlot(int slot) => slot;

    private static int CopyQStringSlot(int slot)
    {
        QString copy;
        QStringCopy(&copy, (QString*)&slot);
        return copy.d;
    }

    private static int CopyEnvironmentTypeSlot(int slot)
    {
        int* copy = (int*)New(4);
        *copy = *(int*)slot;
        return (int)copy;
    }

    /// <summary>QList&lt;QString&gt;::~QList: the last owner destroys the strings and frees the block.</summary>
    internal static void StringListDestruct(StringList* a)
    {
        QListData.Data* d = (QListData.Data*)a->d;
        if (d == null || d->@ref == -1 || --d->@ref != 0) return;
        for (int i = d->end; i-- > d->begin;) QStringDestruct((QString*)(&d->array + i));
        ListDataDispose(d);
    }

    internal static StringList* StringListAssign(StringList* a, StringList* other)
    {
        if (other->d != 0 && ((QListData.Data*)other->d)->@ref != -1) ((QListData.Data*)other->d)->@ref++;
        StringListDestruct(a);
        a->d = other->d;
        return a;
    }

    internal static void StringListAppend(StringList* list, QString* t) => QStringCopy((QString*)ListAppend(&list->d, &CopyQStringSlot), t);
    internal static void IntListAppend(IntList* list, int* t) => *ListAppend(&list->d, &SameSlot) = *t;

    /// <summary>QList&lt;EnvironmentType&gt;::~QList: the last owner deletes the elements and the block (DeallocList).</summary>
    internal static void EnvironmentTypeListDestruct(EnvironmentTypeList* a)
    {
        QListData.Data* d = (QListData.Data*)a->d;
        if (d != null && d->@ref != -1 && --d->@ref == 0) DeallocList(a, d);
    }

    internal static void EnvironmentTypeListAppend(EnvironmentTypeList* list, alohacom.EnvironmentType* t) => *ListAppend(&list->d, &CopyEnvironmentTypeSlot) = CopyEnvironmentTypeSlot((int)t);
}
