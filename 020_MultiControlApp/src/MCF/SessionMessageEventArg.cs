using System;
using MultiControlApp.Data;

namespace MultiControlApp.MCF
{
    internal class SessionMessageEventArg : EventArgs
    {
        public MCMessageType Message { get; set; }

        /// <summary>
        /// Receivers must cast Data back to whatever type the sender stored.
        /// </summary>
        public Object Data { get; set; } // object 안에 값을 넣어 같이 넘길 수 있음
    }
}
