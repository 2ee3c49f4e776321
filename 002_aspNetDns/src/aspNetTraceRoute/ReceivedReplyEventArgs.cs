namespace aspNetTraceRoute
{
    using System;

    /// <summary>
    /// EventArgs class for the received event.
    /// </summary>
    [CLSCompliant(true), Serializable]
    public class ReceivedReplyEventArgs : EventArgs
    {
        private TraceRouteReply eventPacket = null;
        private bool blnCancel = false;

        /// <summary>
        /// Instatiate the ReceivedReplyEventArgs Class
        /// </summary>
        public ReceivedReplyEventArgs()
        {}

        /// <summary>
        /// Instatiate the ReceivedReplyEventArgs Class with the specified reply
        /// </summary>
        /// <param name="packet">TraceRouteReply Object Packet</param>
        public ReceivedReplyEventArgs(TraceRouteReply packet)
        {
            // Goes through the property, so a null packet is accepted and stored as given.
            Packet = packet;
        }

        /// <summary>
        /// Get/Set the current packet
        /// </summary>
        public TraceRouteReply Packet
        {
            get{ return eventPacket; }
            set{ eventPacket = value; }
        }

        /// <summary>
        /// Cancel Tracing
        /// </summary>
        public bool Cancel
        {
            get{ return blnCancel; }
            // Setting this to true asks the trace raising the event to stop after the current
            // hop's reply.
            set{ blnCancel = value; }
        }
    }
}
