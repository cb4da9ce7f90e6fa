/*
 * Memberless PEPrefabScript subclass, hidden from the Add Component menu.
 */
namespace PrefabEvolution
{
  [UnityEngine.AddComponentMenu("")]
  public class EvolvePrefab : PEPrefabScript
  {

  }
}
