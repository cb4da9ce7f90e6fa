/*
 * Resets the listed GameObjects through the IReset component on each, and is itself an IReset, so
 * resetters can nest.
 */
using CroquetAssets;
using UnityEngine;

public class Resetter : MonoBehaviour, IReset
{

  [SerializeField]
  public GameObject[] objects;

  private IReset[] resetList;

  public void Awake()
  {
    // Built lazily so Reset also works when it runs before Awake.
    if (resetList == null)
    {
      Init();
    }
  }

  public void Init()
  {
    int n = objects.Length;
    resetList = new IReset[n];
    for (int i = 0; i < n; ++i)
    {
      resetList[i] = objects[i].GetComponent<IReset>();
    }
  }

  public void Reset()
  {
    if (resetList == null)
    {
      Init();
    }

    foreach (var i in resetList)
    {
      i.Reset();
    }
  }
}
