/*
 * Delegate type for handlers that take one ChipStatus argument and return nothing.
 */
namespace Fusion
{
  public delegate void ChipStatusChange(ChipStatus chipStatus);
}
