namespace TellaDor.Services
{
    /// <summary>
    /// Generates virtual inputs from the physical ones in real time.
    /// RewiredInputSystem initializes its mappers and has them check the inputs every frame.
    /// </summary>
    public interface IMapper
    {
        /// <summary>
        /// Prepares the mapper to read the physical inputs from the input service
        /// </summary>
        void Initilize(IInputService inputService);

        /// <summary>
        /// Checks the physical inputs and updates the virtual ones
        /// </summary>
        void MapCheck();
    }
}
