// Stand-in for the Dreamteck Splines asset, a paid package that is not on these machines: just the
// steps that BlankUser overrides.
using UnityEngine;

namespace Dreamteck.Splines
{
    public class SplineUser : MonoBehaviour
    {
        protected virtual void LateRun() { }
        protected virtual void Build() { }
        protected virtual void PostBuild() { }
    }
}
