// Stand-in for AGX Dynamics' native math types (agx namespace of agxDotNet): agx.Vec3, agx.Quat,
// agx.AffineMatrix4x4, agx.RangeReal and the agxSWIG constants and conversions. Real math on doubles (agx.Real);
// a plain stand-in without a solver.
using System;

namespace agx
{
    public class Vec3
    {
        public Vec3()
        {
        }

        public Vec3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double x { get; set; }

        public double y { get; set; }

        public double z { get; set; }

        public void set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double length()
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }
    }

    public class Quat
    {
        public Quat()
        {
            w = 1.0;
        }

        public Quat(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public double x { get; set; }

        public double y { get; set; }

        public double z { get; set; }

        public double w { get; set; }

        // The rotation as angles (radians) about x, then y, then z of the fixed frame, in a Vec3.
        public Vec3 getAsEulerAngles()
        {
            var sinY = Math.Max(-1.0, Math.Min(1.0, 2.0 * (w * y - z * x)));
            return new Vec3(
                Math.Atan2(2.0 * (w * x + y * z), 1.0 - 2.0 * (x * x + y * y)),
                Math.Asin(sinY),
                Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (y * y + z * z)));
        }
    }

    public class AffineMatrix4x4
    {
        private readonly Quat rotation;
        private readonly Vec3 translation;

        public AffineMatrix4x4(Quat rotation, Vec3 translation)
        {
            this.rotation = rotation;
            this.translation = translation;
        }

        public Vec3 getTranslate()
        {
            return translation;
        }
    }

    public class RangeReal
    {
        private double lowerValue;
        private double upperValue;

        // The range [-|r|, |r|].
        public RangeReal(double r)
        {
            lowerValue = -Math.Abs(r);
            upperValue = Math.Abs(r);
        }

        public RangeReal(double lower, double upper)
        {
            lowerValue = lower;
            upperValue = upper;
        }

        public double lower()
        {
            return lowerValue;
        }

        public double upper()
        {
            return upperValue;
        }

        public void setLower(double value)
        {
            lowerValue = value;
        }

        public void setUpper(double value)
        {
            upperValue = value;
        }
    }

    public static class agxSWIG
    {
        public const double GRAVITY_ACCELERATION = 9.80665;

        public static double degreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static double radiansToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }
    }
}
