/*
 * Environment contract extending IEnvironmentProvider: read or activate one environment, replace
 * or read the set of supported environment types, and clear it.
 */
using System.Collections.Generic;

namespace Fusion
{
  public interface IAutomatics : IEnvironmentProvider
  {
    eENVIRONMENT_TYPE GetActiveEnvironment();
    void ActivateEnvironment(eENVIRONMENT_TYPE environmentID);
    void SupportEnvironments(ICollection<eENVIRONMENT_TYPE> environmentList);
    ICollection<eENVIRONMENT_TYPE> GetSupportedEnvironments();
    void ClearEnvironments();
  }
}
