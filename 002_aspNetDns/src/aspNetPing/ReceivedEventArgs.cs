/*
 * Carries one reply to Received handlers. When a handler sets Cancel to true, Execute stops before
 * it stores this reply or sleeps. It then returns the replies collected so far, after closing its
 * socket.
 */
namespace aspNetPing
{
    [System.Serializable]
    [System.CLSCompliantAttribute(true)]
    public class ReceivedEventArgs : System.EventArgs
    {
        private ReplyPacket packet;

        /// <summary>
        /// Defaults to false, so Execute keeps sending unless a handler sets it.
        /// </summary>
        private bool cancel = false;

        public ReplyPacket Packet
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

        public bool Cancel
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        public ReceivedEventArgs()
        {
        }

        public ReceivedEventArgs(ReplyPacket packet)
        {
            this.packet = packet;
        }
    }
}
