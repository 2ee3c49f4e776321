/*
 * Exception IcmpClient throws when a host cannot be resolved. Its message holds the host and the
 * underlying error text; the serialization constructor goes with [Serializable].
 */
namespace aspNetPing
{
    [System.Serializable]
    [System.CLSCompliantAttribute(true)]
    public class IcmpException : System.ApplicationException
    {
        public IcmpException()
        {
        }

        public IcmpException(string errorMessage) : base(errorMessage)
        {
        }

        public IcmpException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
