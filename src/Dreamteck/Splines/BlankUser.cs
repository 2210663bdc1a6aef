using UnityEngine;

namespace Dreamteck.Splines
{
    /// <summary>
    /// Empty SplineUser subclass; each override must end by calling its base method so the spline
    /// user keeps running its own LateRun, Build and PostBuild work.
    /// </summary>
    public class BlankUser : SplineUser
    {
        // Use this for initialization
        void Start()
        {

        }

        protected override void LateRun()
        {
            // Don't forget to call base.LateRun(); in the end of each custom LateRun();
            base.LateRun();
        }

        protected override void Build()
        {
            // Don't forget to call base.Build(); in the end of each custom Build();
            base.Build();
        }

        protected override void PostBuild()
        {
            // Don't forget to call base.PostBuild(); in the end of each custom PostBuild();
            base.PostBuild();
        }
    }
}
