// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (this is MonoBehaviour m) StandIn.Refresh(m); }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }
}
