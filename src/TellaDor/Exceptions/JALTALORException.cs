namespace TellaDor.Exceptions
{
    /// <summary>
    /// Exception of the product: a common simulator error, or a product error met during an operation.
    /// </summary>
    public class JALTALORException : SimException
    {
        public ProductErrorCode ErrorCode { get; private set; }

        public ProductOperationCode OperationCode { get; private set; }

        public JALTALORException(ErrorComponent component, int code, string message) : base(component, code, message)
        {
        }

        public JALTALORException(ProductErrorCode errorCode, ProductOperationCode operationCode, string message)
            : base(ErrorComponent.Common, (int)errorCode, message)
        {
            ErrorCode = errorCode;
            OperationCode = operationCode;
        }
    }
}
