namespace Tellador.DynamicObject.Descriptors
{
    /// <summary>
    /// Where the scene places an AGX cone (the prefab "ConeAGX_PF"; the Training Manager's placeholder "Cone_PF").
    /// </summary>
    public class ConeAGXDescriptor : BaseDynamicObjectDescriptor
    {
        public override string PrefabName
        {
            get { return CONEAGX_NAME; }
        }

        public override string TMPlaceholderName
        {
            get { return CONEAGX_NAME_TM; }
        }
    }
}
