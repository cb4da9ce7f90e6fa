// Stand-in for the PrefabEvolution editor plugin: its two base classes, plain.
namespace PrefabEvolution
{
    public class PEPrefabScript : UnityEngine.MonoBehaviour { }

    [System.Serializable]
    public class BaseExposedData
    {
        public int Id;
    }
}
