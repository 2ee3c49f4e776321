/*
 * An ApplicationException subtype with an empty, a message and a serialization constructor. It
 * adds no members of its own beyond them.
 */
namespace aspNetPing
{
    [System.Serializable]
    [System.CLSCompliantAttribute(true)]
    public class IcmpProtocolException : System.ApplicationException
    {
        public IcmpProtocolException()
        {
        }

        public IcmpProtocolException(string errorMessage) : base(errorMessage)
        {
        }

        public IcmpProtocolException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
