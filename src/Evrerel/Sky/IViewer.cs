/*
 * Describes a camera-like viewer: its position, orientation, field of view and clip range. It also
 * answers per-object queries: whether a sky object is needed or visible, its pixel size, and which
 * level of detail applies.
 */
using Evrerel.MathLib;
using UnityEngine.Scripting;

namespace Evrerel.Sky
{
    /// <summary>
    /// RequireDerived tells Unity's code stripping to keep the types that implement this interface.
    /// </summary>
    [RequireDerived]
    public interface IViewer
    {
        Vector3D Position { get; }
        Vector3D ZeroPoint { get; }
        QuaternionD Rotation { get; }

        Vector3D Forward { get; }
        Vector3D Up { get; }
        
        /// <summary>
        /// Universal and plain variants of field of view, tan and height are exposed side by side.
        /// </summary>
        float UniversalFieldOfView { get; }
        float FieldOfView { get; }

        float Scale { get; }

        float MaxFOV { get; }
        double UniversalTan { get; }
        double Tan { get; }
        double UniversalCos { get;}

        double Near { get; }
        double Far { get; }
        double FarMNear { get; }
        float Height { get; }
        float UniversalHeight { get; }

        Vector3D WorldToScreenCenteredPoint(ref Vector3D world);

        SkyObject TrackedObject { get; }

        bool IsNeeded(SkyObject obj);

        bool IsVisible(SkyObject obj);

        float PixelSize(SkyObject obj);
        double SurfaceRadius(SkyObject obj);
        double TargetFov(SkyObject obj);

        int LODNumber(SolarObject obj);
        float LODCoef(SolarObject obj, float minLOD, float maxLOD);

        float TrajectoryAlpha(ITrajectoryObject obj);
    }
}
