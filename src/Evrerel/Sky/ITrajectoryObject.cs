/*
 * Contract for objects with a drawable orbital path. Every query except TrajectoryObjectSize takes
 * a JD time value, and the optional scaled flag asks for scaled values instead of raw ones.
 */
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public interface ITrajectoryObject
    {
        SolarOrbit TrajectoryOrbit(double JD);

        BaseSolarObject TrajectoryParent { get; set; }
        
        Vector3D TrajectoryPosition(double JD, bool scaled = false);
        
        Vector3D TrajectoryFocus(double JD, IViewer viewer, bool scaled = false);
        
        double TrajectoryPeriod(double JD);
        
        double TrajectorySize(double JD, bool scaled = false);
        
        double TrajectoryObjectSize(bool scaled = false);
        
        double TrajectoryTimeShift { get; }

        /// <summary>
        /// near and farmnear are passed by ref, so implementations adjust the caller's values in
        /// place.
        /// </summary>
        void TrajectoryLocalNearFar(Vector3D objectPos, double JD, IViewer viewer, ref double near, ref double farmnear);
    }
}
