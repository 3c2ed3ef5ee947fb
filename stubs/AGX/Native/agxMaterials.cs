// Stand-in for AGX Dynamics' native materials (agx namespace of agxDotNet): agx.Material with its
// agx.SurfaceMaterial, agx.ContactMaterial and the friction models. Holders of what the code sets; no solver.
namespace agx
{
    public class Material
    {
        public enum FrictionType
        {
            DIRECT,
            DIRECT_AND_ORTHOGONAL
        }

        private static uint lastIndex;
        private readonly uint index = lastIndex++;
        private readonly string name;
        private readonly SurfaceMaterial surfaceMaterial = new SurfaceMaterial();
        private FrictionType frictionType;

        public Material(string name)
        {
            this.name = name;
        }

        public string getName()
        {
            return name;
        }

        public uint getIndex()
        {
            return index;
        }

        public SurfaceMaterial getSurfaceMaterial()
        {
            return surfaceMaterial;
        }

        public void setFrictionType(FrictionType frictionType)
        {
            this.frictionType = frictionType;
        }

    }

    public class SurfaceMaterial
    {
        private bool frictionEnabled = true;
        private double roughness;
        private double viscosity;

        public void setFrictionEnabled(bool enabled)
        {
            frictionEnabled = enabled;
        }

        public void setRoughness(double roughness)
        {
            this.roughness = roughness;
        }

        public void setViscosity(double viscosity)
        {
            this.viscosity = viscosity;
        }

        public bool getFrictionEnabled()
        {
            return frictionEnabled;
        }

        public double getRoughness()
        {
            return roughness;
        }

        public double getViscosity()
        {
            return viscosity;
        }

    }

    public class ContactMaterial
    {
        private readonly Material first;
        private readonly Material second;

        public ContactMaterial(Material first, Material second)
        {
            this.first = first;
            this.second = second;
        }

    }

    public class FrictionModel
    {
        public enum SolveType
        {
            SPLIT,
            DIRECT,
            ITERATIVE,
            DIRECT_AND_ITERATIVE
        }

        private SolveType solveType = SolveType.SPLIT;

        public void setSolveType(SolveType solveType)
        {
            this.solveType = solveType;
        }

    }

    public class IterativeProjectedConeFriction : FrictionModel
    {
    }
}
