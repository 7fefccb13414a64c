// Stands in for the Boost headers the native half of the bridge was built with: boost::shared_ptr<T>
// (object pointer px at 0, control block pn at 4), boost::scoped_ptr (one pointer) and the
// boost::detail control blocks, all in their 32-bit layouts. The short names are the decompiler's.
namespace boost
{
    /// <summary>shared_ptr&lt;T&gt;: px@0, pn@4.</summary>
    internal struct ChipFactoryImplPtr { public int px, pn; }
    internal struct ChipImplPtr { public int px, pn; }
    internal struct CommunicationDeviceImplPtr { public int px, pn; }
    internal struct EffectImplPtr { public int px, pn; }
    internal struct EffectStateImplPtr { public int px, pn; }
    internal struct ChipFunctionalityImplPtr { public int px, pn; }
    internal struct ChipStatusImplPtr { public int px, pn; }
    internal struct DataRecordingImplPtr { public int px, pn; }
    internal struct ChipSettingsImplPtr { public int px, pn; }
    internal struct SnapShootLayoutImplPtr { public int px, pn; }
    internal struct GeneralPurposeImplPtr { public int px, pn; }
    internal struct AccousticsImplPtr { public int px, pn; }
    internal struct AllProgramsImplPtr { public int px, pn; }
    internal struct EnvironmentImplPtr { public int px, pn; }
    internal struct AutomaticsImplPtr { public int px, pn; }
    internal struct ProgramImplPtr { public int px, pn; }
    internal struct GainTableImplPtr { public int px, pn; }
    internal struct EffectPtr { public int px, pn; }
    internal struct EffectStatePtr { public int px, pn; }
    internal struct CommunicationDevicePtr { public int px, pn; }
    internal struct EnvironmentPtr { public int px, pn; }
    internal struct AutomaticsPtr { public int px, pn; }
    internal struct GainTablePtr { public int px, pn; }
    internal struct AllProgramsPtr { public int px, pn; }
    internal struct GeneralPurposePtr { public int px, pn; }
    internal struct DataRecordingPtr { public int px, pn; }
    internal struct AccousticsPtr { public int px, pn; }
    internal struct ChipStatusPtr { public int px, pn; }
    internal struct ChipSettingsPtr { public int px, pn; }
    internal struct ChipPtr { public int px, pn; }
    internal struct SnapShootLayoutPtr { public int px, pn; }
    /// <summary>scoped_ptr&lt;X::Registry&gt;: one pointer.</summary>
    internal struct ApplyChangesStrategyRegistryPtr { public int px; }
    /// <summary>
    /// Unlike boost::scoped_ptr, which deletes its object when it goes out of scope, this struct
    /// frees nothing when it is dropped.
    /// </summary>
    internal struct DataSourceRegistryPtr { public int px; }
    internal struct EffectStatusRegistryPtr { public int px; }
    internal struct EnvironmentTypeRegistryPtr { public int px; }
    internal struct ErrorTypeRegistryPtr { public int px; }
    internal struct FittingModeRegistryPtr { public int px; }
    internal struct MiscErrorsRegistryPtr { public int px; }
    internal struct PrgMediumRegistryPtr { public int px; }
    internal struct CommunicationErrorsRegistryPtr { public int px; }
    internal struct ConnectionErrorsRegistryPtr { public int px; }
}

namespace boost.detail
{
    /// <summary>sp_counted_base: vtable@0, use count@4, weak count@8.</summary>
    internal struct sp_counted_base { public int vptr, use_count, weak_count; }
    /// <summary>The untyped pointer a control block hands out.</summary>
    internal struct sp_any_pointer { }
    /// <summary>sp_counted_impl_p&lt;T&gt;: the base, then the owned pointer px@12.</summary>
    internal struct rw { public sp_counted_base counted; public int px; }
    internal struct sq { public sp_counted_base counted; public int px; }
    internal struct sz { public sp_counted_base counted; public int px; }
    internal struct aad { public sp_counted_base counted; public int px; }
    internal struct aae { public sp_counted_base counted; public int px; }
    internal struct aaf { public sp_counted_base counted; public int px; }
    internal struct aag { public sp_counted_base counted; public int px; }
    internal struct aah { public sp_counted_base counted; public int px; }
    internal struct aai { public sp_counted_base counted; public int px; }
    internal struct aaj { public sp_counted_base counted; public int px; }
    internal struct aak { public sp_counted_base counted; public int px; }
    internal struct aal { public sp_counted_base counted; public int px; }
    internal struct aba { public sp_counted_base counted; public int px; }
    internal struct abh { public sp_counted_base counted; public int px; }
    internal struct abi { public sp_counted_base counted; public int px; }
    internal struct abo { public sp_counted_base counted; public int px; }
    internal struct abv { public sp_counted_base counted; public int px; }
    internal struct acf { public sp_counted_base counted; public int px; }
    internal struct acg { public sp_counted_base counted; public int px; }
    internal struct ach { public sp_counted_base counted; public int px; }
    internal struct aci { public sp_counted_base counted; public int px; }
    internal struct acj { public sp_counted_base counted; public int px; }
    internal struct ack { public sp_counted_base counted; public int px; }
    internal struct acl { public sp_counted_base counted; public int px; }
    internal struct aey { public sp_counted_base counted; public int px; }
    internal struct afe { public sp_counted_base counted; public int px; }
    internal struct afw { public sp_counted_base counted; public int px; }
    internal struct agd { public sp_counted_base counted; public int px; }
    internal struct agt { public sp_counted_base counted; public int px; }
    internal struct agy { public sp_counted_base counted; public int px; }
}
