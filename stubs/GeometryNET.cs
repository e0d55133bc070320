// Stand-in for the CAD program's API (MicroStation's Bentley.GeometryNET), which cannot be had here.
using System;

namespace Bentley.GeometryNET
{
    public struct DPoint3d
    {
        public double X, Y, Z;
        public static DPoint3d FromXYZ(double x, double y, double z)
        {
            return new DPoint3d { X = x, Y = y, Z = z };
        }
        public double Distance(DPoint3d other)
        {
            return Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + (Z - other.Z) * (Z - other.Z));
        }
    }

    public struct DVector3d
    {
        public double X, Y, Z;
        public static DVector3d FromXYZ(double x, double y, double z)
        {
            return new DVector3d { X = x, Y = y, Z = z };
        }
        public bool TryNormalize(out DVector3d result)
        {
            double length = Math.Sqrt(X * X + Y * Y + Z * Z);
            result = length == 0 ? this : FromXYZ(X / length, Y / length, Z / length);
            return length != 0;
        }
    }

    public struct Angle
    {
        public double Degrees { get; private set; }
        public static Angle FromDegrees(double degrees)
        {
            return new Angle { Degrees = degrees };
        }
    }

    // A cylinder or cone from the center of one end to the other: the geometry of a drawn body piece.
    public class DgnConeDetail
    {
        public DgnConeDetail(DPoint3d centerA, DPoint3d centerB, double radiusA, double radiusB)
        {
            CenterA = centerA;
            CenterB = centerB;
            RadiusA = radiusA;
            RadiusB = radiusB;
        }
        public DPoint3d CenterA { get; private set; }
        public DPoint3d CenterB { get; private set; }
        public double RadiusA { get; private set; }
        public double RadiusB { get; private set; }
    }
}
