/*
 * Keeps each property group's expanded state in a static dictionary keyed by Id and shared by
 * every instance, so a new instance with the same Id picks up the last state set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrefabEvolution
{
  [Serializable]
  public class ExposedPropertyGroup : BaseExposedData
  {
    private bool expandedLoaded = false;
    private bool expanded = true;

    public static Dictionary<int, bool> expandedDict = new Dictionary<int, bool>();
    public bool Expanded
    {
      get
      {
        // The stored state is read only once per instance; without one the group stays expanded.
        if(!expandedLoaded)
        {
          bool stored;
          if(expandedDict.TryGetValue(Id, out stored)) expanded = stored;
          expandedLoaded = true;
        }
        return expanded;
      }
      set
      {
        // An unchanged value writes nothing, so a group that was never toggled has no entry and
        // reads as expanded.
        if(value == expanded) return;

        if(!expandedDict.ContainsKey(Id))
        {
          expandedDict.Add(Id, true);
        }
        expandedDict[Id] = value;
        expanded = value;
      }
    }
  }
}
