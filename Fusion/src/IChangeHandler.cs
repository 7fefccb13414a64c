/*
 * Contract to apply changes by strategy or for one program, plus ApplyNextChanges, which returns
 * an int.
 */
namespace Fusion
{
  public interface IChangeHandler
  {
    void ApplyChanges(eAPPLY_CHANGES_STRATEGY changeStrategy);
    void ApplyProgramChanges(int programNumber, bool makeAudible);
    int ApplyNextChanges();
  }
}
