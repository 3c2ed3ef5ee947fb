namespace VehicleDynamics
{
    /// <summary>
    /// The transfer case of a 4x4 vehicle (2H/4H/4L), its chains and differential block.
    /// </summary>
    public interface ITransfer
    {
        TransferState TransferPosition { get; }
        bool DifferentialBlock { get; }
        bool TwoH { get; }
        bool FourH { get; }
        bool FourL { get; }
        void SetChains();
        void SetDifferentialBlock(bool blockInput);
        void SetFourH(bool fourH);
        void SetFourL(bool fourL);
        void SetTransferInput(TransferState transferInput);
        void SetTwoH(bool twoH);
    }
}
