#if UNITY_2019
using System;
using UnityEngine.Profiling;
namespace CyvoVan
{
    public class ProfilerMarker : IDisposable
    {
        public ProfilerMarker(string name) { }
        public void Dispose() { }
    }
}
#endif
