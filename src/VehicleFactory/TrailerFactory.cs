namespace VehicleFactory
{
    /// <summary>
    /// Factory of a trailer of the user vehicle: it instantiates the pieces of the trailer's piece collection.
    /// </summary>
    public class TrailerFactory : VehicleFactory
    {
        public TrailerFactory(TrailerPieceCollection trailerPieces)
            : base(trailerPieces.id, trailerPieces)
        {
        }
    }
}
