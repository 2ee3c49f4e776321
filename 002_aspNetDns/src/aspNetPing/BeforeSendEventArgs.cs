/*
 * Carries the echo packet to BeforeSend handlers. IcmpClient passes the same packet it sends, so
 * any change a handler makes is checksummed and sent.
 */
namespace aspNetPing
{
    [System.Serializable]
    [System.CLSCompliantAttribute(true)]
    public class BeforeSendEventArgs : System.EventArgs
    {
        private IcmpPacket packet;

        public IcmpPacket Packet
        {
            get
            {
                return this.packet;
            }
            set
            {
                this.packet = value;
            }
        }

        public BeforeSendEventArgs()
        {
        }

        public BeforeSendEventArgs(IcmpPacket packet)
        {
            this.packet = packet;
        }
    }
}
